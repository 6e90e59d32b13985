/*
 * Runs the bottom option bar. Awake finds the PoolView and wires each button. The arrow slides the
 * option panel in or out, and the other buttons switch sound effects and music, open the paytable,
 * leave the room, toggle auto-fire or change the weapon on this player's gun. Volumes are stored
 * on GameImpl, and the on/off icons are synced from them only when the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
        [Header("Option Content")]
        [SerializeField] GameObject optionContent;
        [SerializeField] GameObject arrowObj;
        [SerializeField] GameObject homeObj, soundOnObj, soundOffObj, bgmOnObj, bgmOffObj, infoObj, autoObj, changeWeaponObj;

        PoolView pv;
        int tweenId;
        bool optionCondition;

        [SerializeField] Fish_PaytableView paytableView;
        public GameObject loadingObj;
        void Awake()
        {
            // pv is looked up only once here; AutoShoot and ChangeWeapon rely on it.
            pv = FindObjectOfType<PoolView>();
            arrowObj.GetComponent<Button>().onClick.AddListener(ArrowCondition);
            homeObj.GetComponent<Button>().onClick.AddListener(LeaveRoom);
            // Each pair swaps its handlers: clicking the on icon turns the setting off, and
            // clicking the off icon turns it on.
            soundOnObj.GetComponent<Button>().onClick.AddListener(SoundOff);
            soundOffObj.GetComponent<Button>().onClick.AddListener(SoundOn);
            bgmOnObj.GetComponent<Button>().onClick.AddListener(BgmOff);
            bgmOffObj.GetComponent<Button>().onClick.AddListener(BgmOn);
            infoObj.GetComponent<Button>().onClick.AddListener(ShowPaytable);
            autoObj.GetComponent<Button>().onClick.AddListener(AutoShoot);
            changeWeaponObj.GetComponent<Button>().onClick.AddListener(ChangeWeapon);
        }

        void ShowPaytable()
        {
            // ArrowCondition toggles, so the panel closes if it was open before the paytable is
            // shown.
            ArrowCondition();
            paytableView.ShowPaytable();
        }
        void SoundOn()
        {
            var impl = FindObjectOfType<GameImpl>();
            impl.SetSfxValume(1f);
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);

            var sfxC = FindObjectOfType<FishSfxController>();
            if (sfxC != null)
            {
                sfxC.CheckSfxStatus();
                sfxC.PlayButton();
            }
        }
        void SoundOff()
        {
            var impl = FindObjectOfType<GameImpl>();
            impl.SetSfxValume(0f);
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);
            var sfxC = FindObjectOfType<FishSfxController>();
            if (sfxC != null)
            {
                sfxC.CheckSfxStatus();
                sfxC.PlayButton();
            }
        }
        void BgmOn()
        {
            var impl = FindObjectOfType<GameImpl>();
            // The music switch also sets the sound-effect volume, so muting music mutes effects
            // too, and turning music on restores both.
            impl.SetMusicValume(1f);
            impl.SetSfxValume(1f);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);

            var musicC = FindObjectOfType<FishMusicController>();
            var sfxC = FindObjectOfType<FishSfxController>();
            if (musicC != null)
            {
                musicC.CheckMusicStatus();
                sfxC.CheckSfxStatus();
                sfxC.PlayButton();
            }
        }
        void BgmOff()
        {
            var impl = FindObjectOfType<GameImpl>();
            impl.SetMusicValume(0f);
            impl.SetSfxValume(0f);
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);

            var musicC = FindObjectOfType<FishMusicController>();
            var sfxC = FindObjectOfType<FishSfxController>();
            if (musicC != null)
            {
                musicC.CheckMusicStatus();
                sfxC.CheckSfxStatus();
                sfxC.PlayButton();
            }
        }
        void ArrowCondition()
        {
            if (!optionCondition)
            {
                ShowOptionContent();
            }
            else
            {
                HideOptionContent();
            }

        }
        void ShowOptionContent()
        {
            optionCondition = true;
            // An x scale of 1 or -1 mirrors the arrow for the open and closed states.
            arrowObj.transform.localScale = new Vector3(1, 1, 1);
            LeanTween.cancel(tweenId);
            // The panel is put back at x 20 before sliding to x -85 over 0.5 seconds, so each
            // opening starts from the same place even if a slide was cancelled.
            optionContent.transform.localPosition = new Vector3(20f, 0, 0);
            tweenId = LeanTween.moveLocalX(optionContent, -85.0f, 0.5f).id;

            var impl = FindObjectOfType<GameImpl>();
            // The volume is truncated to an int, so only values from 1 up to just below 2 show the
            // on icon; 0.5 shows as off.
            if ((int)impl.sfxVolume == 1)
            {
                soundOnObj.SetActive(true);
                soundOffObj.SetActive(false);
            }
            else
            {
                soundOnObj.SetActive(false);
                soundOffObj.SetActive(true);
            }
            if ((int)impl.musicVolume == 1)
            {
                Debug.Log((int)impl.musicVolume);
                bgmOnObj.SetActive(true);
                bgmOffObj.SetActive(false);
            }
            else
            {
                bgmOnObj.SetActive(false);
                bgmOffObj.SetActive(true);
            }

            var sfxC = FindObjectOfType<FishSfxController>();
            if (sfxC != null)
            {
                sfxC.PlayButton();
            }
        }
        public void HideOptionContent()
        {
            optionCondition = false;
            LeanTween.cancel(tweenId);
            arrowObj.transform.localScale = new Vector3(-1, 1, 1);
            // Closing has no slide: the panel snaps back to x 20 at once.
            optionContent.transform.localPosition = new Vector3(20f, 0, 0);

            var sfxC = FindObjectOfType<FishSfxController>();
            if (sfxC != null)
            {
                sfxC.PlayButton();
            }
        }
        void LeaveRoom()
        {
            if (loadingObj != null)
            {
                loadingObj.SetActive(true);
            }
            // Data is cleaned up before BackToOneS is called on GameImpl.
            var dataManager = FindObjectOfType<FishDataManager>();
            dataManager.CleanUp();
            var implC = FindObjectOfType<GameImpl>();
            implC.BackToOneS();
        }

        void AutoShoot()
        {
            // Does nothing when this player has no gun yet; sprite 0 is the active auto-fire look, sprite 1 the idle one.
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot() ? 0 : 1];
            }
        }
        public Sprite[] autoSprite;
        void ChangeWeapon()
        {
            // Like AutoShoot, this does nothing until this player has a gun view, so the click
            // sound plays only when a weapon change is sent.
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                var sfxC = FindObjectOfType<FishSfxController>();
                if (sfxC != null)
                {
                    sfxC.PlayButton();
                }
                pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
            }
        }
    }
}
