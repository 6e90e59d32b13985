/*
 * Runs the bottom option panel. Awake wires each button to a handler. The arrow slides the panel
 * in or out. Other buttons toggle sound effects and music through GameImpl, switch the language,
 * open the paytable, leave the room and toggle auto-shoot on this player's gun. Each on/off pair
 * of objects works as a single toggle: the visible object shows the current state, and clicking it
 * switches to the other state.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
        [Header("Option Content")]
        [SerializeField] private GameObject optionContent;
        [SerializeField] private GameObject[] arrowObj;
        [SerializeField] private GameObject homeObj;
        [SerializeField] private GameObject soundOnObj;
        [SerializeField] private GameObject soundOffObj;
        [SerializeField] private GameObject bgmOnObj;
        [SerializeField] private GameObject bgmOffObj;
        [SerializeField] private GameObject infoObj;
        [SerializeField] private GameObject autoObj ;
        [SerializeField] private GameObject enObj;
        [SerializeField] private GameObject cnObj;

        private PoolView pv;
        private int tweenId;
        private bool optionCondition;
        [SerializeField] private Fish_PaytableView paytableView;

        /// <summary>
        /// Both entries of arrowObj and every serialized object must be assigned and carry a
        /// Button, or wiring fails here.
        /// </summary>
        private void Awake()
        {
            pv = FindObjectOfType<PoolView>();
            arrowObj[0].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ArrowCondition);
            arrowObj[1].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ArrowCondition);
            homeObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(LeaveRoom);
            soundOnObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(SoundOff);
            soundOffObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(SoundOn);
            bgmOnObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(BgmOff);
            bgmOffObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(BgmOn);
            infoObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(paytableView.ShowPaytable);
            autoObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(AutoShoot);
            // The English button switches to Chinese and the Chinese button switches to English,
            // because only the current language's button is visible.
            enObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ChineseOn);
            cnObj.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(EnglishOn);
        }

        private void EnglishOn()
        {
            // The static code is set first, so components that read it later, for example when
            // they are enabled, see the new language.
            GameImpl.LANGUAGECODE = 0;
            GameImpl c = FindObjectOfType<GameImpl>();
            c.SetLanguage(0);
            UpdateLanguage(0);
            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
        }

        private void UpdateLanguage(int code)
        {
            // Any code other than 1 shows the English state.
            if (code == 1)
            {
                enObj.SetActive(false);
                cnObj.SetActive(true);
            }
            else
            {
                cnObj.SetActive(false);
                enObj.SetActive(true);
            }
        }

        private void ChineseOn()
        {
            GameImpl.LANGUAGECODE = 1;
            GameImpl c = FindObjectOfType<GameImpl>();
            c.SetLanguage(1);
            UpdateLanguage(1);

            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
        }

        private void SoundOn()
        {
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);
            GameImpl c = FindObjectOfType<GameImpl>();
            // Volumes are set to exactly 1 or 0. ShowOptionContent truncates them to int, so a
            // volume of 0.5 would display as off.
            c.SetSfxValume(1f);
            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                sfx.CheckSfxStatus();
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
        }

        private void SoundOff()
        {

            GameImpl c = FindObjectOfType<GameImpl>();
            c.SetSfxValume(0f);

            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);
            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                sfx.CheckSfxStatus();
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
                // Turning sound off also stops the super-weapon loop sound.
                sfx.StopSuperWeaponLoop();
            }
        }

        private void BgmOn()
        {
            GameImpl c = FindObjectOfType<GameImpl>();
            c.SetMusicValume(1f);

            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);
            var bgm = FindObjectOfType<FishMusicController>();
            if (bgm != null)
            {
                bgm.CheckMusicStatus();
            }
        }

        private void BgmOff()
        {
            GameImpl c = FindObjectOfType<GameImpl>();
            c.SetMusicValume(0f);

            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);
            var bgm = FindObjectOfType<FishMusicController>();
            if (bgm != null)
            {
                bgm.CheckMusicStatus();
            }
            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
        }

        /// <summary>
        /// optionCondition is true while the panel is open. The two arrow objects swap visibility
        /// to show the direction of the next click.
        /// </summary>
        private void ArrowCondition()
        {
            if (!optionCondition)
            {
                optionCondition = true;
                arrowObj[0].SetActive(true);
                arrowObj[1].SetActive(false);
                ShowOptionContent();
            }
            else
            {
                optionCondition = false;
                arrowObj[1].SetActive(true);
                arrowObj[0].SetActive(false);
                HideOptionContent();
            }

            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
        }

        /// <summary>
        /// The panel snaps to x -1328.6 and slides 100 units right to -1228.6 in 0.5 s. The
        /// previous slide tween is cancelled first, so rapid clicks do not leave two tweens
        /// fighting.
        /// </summary>
        private void ShowOptionContent()
        {
            LeanTween.cancel(tweenId);
            optionContent.transform.localPosition = new Vector3(-1328.6f, 0f, 0f);
            tweenId = LeanTween.moveLocalX(optionContent, -1228.6f, 0.5f).id;

            GameImpl c = FindObjectOfType<GameImpl>();
            // The toggle visuals are refreshed from GameImpl's stored volumes and the language
            // code each time the panel opens.
            if ((int)c.sfxVolume == 1)
            {
                soundOnObj.SetActive(true);
                soundOffObj.SetActive(false);
            }
            else
            {
                soundOnObj.SetActive(false);
                soundOffObj.SetActive(true);
            }
            if ((int)c.musicVolume == 1)
            {
                Debug.Log((int)c.musicVolume);
                bgmOnObj.SetActive(true);
                bgmOffObj.SetActive(false);
            }
            else
            {
                bgmOnObj.SetActive(false);
                bgmOffObj.SetActive(true);
            }

            UpdateLanguage(GameImpl.LANGUAGECODE);

            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
        }

        /// <summary>
        /// Mirror of the opening slide: it snaps to -1228.6 and slides back to -1328.6 in 0.5 s.
        /// </summary>
        private void HideOptionContent()
        {
            LeanTween.cancel(tweenId);
            optionContent.transform.localPosition = new Vector3(-1228.6f, 0f, 0f);
            tweenId = LeanTween.moveLocalX(optionContent, -1328.6f, 0.5f).id;
        }

        /// <summary>
        /// The data manager is cleaned up before GameImpl leaves the room.
        /// </summary>
        private void LeaveRoom()
        {
            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
            var dm = FindObjectOfType<FishDataManager>();
            dm.CleanUp();
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.BackToOneS();
        }

        /// <summary>
        /// Auto-shoot is toggled only when this player has a gun view.
        /// </summary>
        private void AutoShoot()
        {            
            var sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
            {
                StartCoroutine(sfx.PlaySfx(sfx.buttonClickSfx));
            }
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }
        }
    }
}
