/*
 * Runs the bottom option bar. Awake finds the PoolView and wires each button: the arrow toggles a
 * sliding options panel, and paired on/off icons switch sound effects and music. Other buttons
 * open the paytable, leave the room or toggle auto-shooting. Volume is stored on GameImpl as 0 or
 * 1, and the audio controllers are asked to re-check it. Each time the panel opens, its icons are
 * re-synced from GameImpl.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
        //option button
        [Header("Option Content")]
        [SerializeField] private GameObject optionContent;
        [SerializeField] private GameObject arrowObj;
        [SerializeField] private GameObject homeObj;

        [SerializeField] private GameObject soundOnObj;

        [SerializeField] private GameObject soundOffObj;

        [SerializeField] private GameObject bgmOnObj;

        [SerializeField] private GameObject bgmOffObj;

        [SerializeField] private GameObject infoObj;

        [SerializeField] private GameObject autoObj;


        private PoolView pv;
        /// <summary>
        /// Id of the panel slide tween, so that a toggle can cancel a slide still in progress.
        /// </summary>
        private int tweenId;
        /// <summary>
        /// True while the options panel is open. ArrowCondition flips it on every click.
        /// </summary>
        private bool optionCondition;

        [SerializeField]
        private Fish_PaytableView paytableView;

        private void Awake()
        {
            pv = FindObjectOfType<PoolView>();
            arrowObj.GetComponent<Button>().onClick.AddListener(ArrowCondition);
            homeObj.GetComponent<Button>().onClick.AddListener(LeaveRoom);

            // Each icon's click switches to the opposite state: pressing the visible "on" icon
            // turns the setting off, and the "off" icon turns it back on.
            soundOnObj.GetComponent<Button>().onClick.AddListener(SoundOff);
            soundOffObj.GetComponent<Button>().onClick.AddListener(SoundOn);

            bgmOnObj.GetComponent<Button>().onClick.AddListener(BgmOff);
            bgmOffObj.GetComponent<Button>().onClick.AddListener(BgmOn);

            infoObj.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);

            autoObj.GetComponent<Button>().onClick.AddListener(AutoShoot);
        }


        /// <summary>
        /// The volume is written first, then the icons are swapped. The sound-effect controller, if
        /// present, is then told to re-read the setting.
        /// </summary>
        private void SoundOn()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();
            gi.SetSfxValume(1);
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);

            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if (fsc != null)
            {
                fsc.CheckSfxStatus();
            }
        }
        private void SoundOff()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();
            gi.SetSfxValume(0);
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);

            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if (fsc != null)
            {
                fsc.CheckSfxStatus();
            }
        }

        /// <summary>
        /// Same order as for sound effects, but applied to music and the music controller.
        /// </summary>
        private void BgmOn()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();
            gi.SetMusicValume(1);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);

            FishMusicController fmc = FindObjectOfType<FishMusicController>();
            if (fmc != null)
            {
                fmc.CheckMusicStatus();
            }
        }
        private void BgmOff()
        {
            GameImpl gi = FindObjectOfType<GameImpl>();
            gi.SetMusicValume(0);
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);

            FishMusicController fmc = FindObjectOfType<FishMusicController>();
            if (fmc != null)
            {
                fmc.CheckMusicStatus();
            }
        }


        private void ArrowCondition()
        {
            if (!optionCondition)
            {
                optionCondition = true;
                ShowOptionContent();
            }
            else
            {
                optionCondition = false;
                HideOptionContent();
            }
        }

        private void ShowOptionContent()
        {
            arrowObj.transform.localScale = new Vector3(1, 1, 1);
            LeanTween.cancel(tweenId);
            // Snaps the panel to local x 60 and then slides it to -60 over 0.5 s. Every open
            // therefore starts from the same place.
            optionContent.transform.localPosition = new Vector3(60, 0, 0);
            tweenId = LeanTween.moveLocalX(optionContent, -60, 0.5f).id;

            GameImpl gi = FindObjectOfType<GameImpl>();

            // The cast truncates, so only a volume of exactly 1 or more shows the "on" icon. For
            // example, 0.5 becomes 0 and shows "off".
            if ((int)gi.sfxVolume == 1)
            {
                soundOnObj.SetActive(true);
                soundOffObj.SetActive(false);
            }
            else
            {
                soundOnObj.SetActive(false);
                soundOffObj.SetActive(true);
            }
            if ((int)gi.musicVolume == 1)
            {
                Debug.Log((int)gi.musicVolume);
                bgmOnObj.SetActive(true);
                bgmOffObj.SetActive(false);
            }
            else
            {
                bgmOnObj.SetActive(false);
                bgmOffObj.SetActive(true);
            }
        }

        private void HideOptionContent()
        {
            LeanTween.cancel(tweenId);
            // Mirrors the arrow horizontally and snaps the panel back to x 60 without animation.
            arrowObj.transform.localScale  = new Vector3(-1, 1, 1);
            optionContent.transform.localPosition = new Vector3(60, 0, 0);

        }


        private void LeaveRoom()
        {
            // The data manager is cleaned up before GameImpl navigates away.
            FishDataManager dataManager = FindObjectOfType<FishDataManager>();
            dataManager.CleanUp();
            GameImpl gi = FindObjectOfType<GameImpl>();
            gi.BackToOneS();
        }

        private void AutoShoot()
        {
            // Toggles auto-shot on this player's gun view only when one exists.
            if(pv.GetGunView(pv.ThisPlayerId)!= null)
            {
                pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }
        }
    }
}
