/*
 * Drives the bottom options bar and the settings panel: buttons wired in Awake open or close an
 * animated options drawer, switch sound effects and music on or off, show the paytable, toggle
 * auto-shooting and leave the room. Volume levels are stored in GameImpl; each handler writes a
 * new level there, then updates the on/off buttons or sliders and asks the sfx and music
 * controllers to re-read the levels. CheckSpeakerStatus is the shared refresh for the settings
 * panel, keeping both sliders and speaker icons in step with the stored volumes. Several handlers
 * look gameImpl up in the scene when it is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {

        [Header("Option Content")]
        [SerializeField]
        GameObject optionContent;
        [SerializeField]
        GameObject arrowObj;
        [SerializeField]
        GameObject homeObj;
        [SerializeField]
        GameObject soundOnObj;
        [SerializeField]
        GameObject soundOffObj;
        [SerializeField]
        GameObject bgmOnObj;
        [SerializeField]
        GameObject bgmOffObj;
        [SerializeField]
        GameObject infoObj;
        [SerializeField]
        GameObject autoObj;
        [SerializeField]
        GameObject autoActiveObj;
        public PoolView pv;
        int tweenId;
        /// <summary>
        /// Whether the options drawer is open; flipped on each arrow click.
        /// </summary>
        bool optionCondition;

        public Sprite[] autoSprite;

        [SerializeField]
        Fish_PaytableView paytableView;

        /// <summary>
        /// gameImpl is resolved before the buttons are wired, because the toggle handlers use it
        /// without looking it up themselves.
        /// </summary>
        void Awake()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }

            arrowObj.GetComponent<Button>().onClick.AddListener(ArrowCondition);
            homeObj.GetComponent<Button>().onClick.AddListener(LeaveRoom);
            // The visible "on" button turns sound off and the "off" button turns it on, so a click
            // swaps which one is shown.
            soundOnObj.GetComponent<Button>().onClick.AddListener(SoundOff);
            soundOffObj.GetComponent<Button>().onClick.AddListener(SoundOn);
            bgmOnObj.GetComponent<Button>().onClick.AddListener(BgmOff);
            bgmOffObj.GetComponent<Button>().onClick.AddListener(BgmOn);
            infoObj.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);
            autoObj.GetComponent<Button>().onClick.AddListener(AutoShoot);
        }

        /// <summary>
        /// Sets effects to full volume, shows the "on" button, then lets the sfx controller pick up
        /// the new level.
        /// </summary>
        void SoundOn()
        {
            gameImpl.SetSfxValume(1f);
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);

            if (sfxController != null)
                sfxController.CheckSfxStatus();
        }

        void SoundOff()
        {
            gameImpl.SetSfxValume(0f);
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);

            if (sfxController != null)
                sfxController.CheckSfxStatus();
        }

        void BgmOn()
        {
            gameImpl.SetMusicValume(1f);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);
            if (musicController != null)
                musicController.CheckMusicStatus();
        }

        void BgmOff()
        {
            gameImpl.SetMusicValume(0f);
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);
            if (musicController != null)
                musicController.CheckMusicStatus();
        }

        /// <summary>
        /// Each arrow click alternates between opening and closing the drawer.
        /// </summary>
        void ArrowCondition()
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

        /// <summary>
        /// Re-syncs the toggle buttons with the stored volumes every time the drawer opens, since
        /// the sliders and plus/minus controls can change them in between.
        /// </summary>
        void ShowOptionContent()
        {
            optionContent.GetComponent<Animator>().Play("open");

            // The int cast truncates, so a level such as 0.8 set from a slider counts as off here
            // and shows the "off" button.
            if ((int)gameImpl.sfxVolume == 1)
            {
                soundOnObj.SetActive(true);
                soundOffObj.SetActive(false);
            }
            else
            {
                soundOnObj.SetActive(false);
                soundOffObj.SetActive(true);
            }

            if ((int)gameImpl.musicVolume == 1)
            {
                Debug.Log((int)gameImpl.musicVolume);
                bgmOnObj.SetActive(true);
                bgmOffObj.SetActive(false);
            }
            else
            {
                bgmOnObj.SetActive(false);
                bgmOffObj.SetActive(true);
            }
        }

        void HideOptionContent()
        {
            optionContent.GetComponent<Animator>().Play("close");
        }

        /// <summary>
        /// Cleans up the fish data manager first, if one exists, and only then hands control back
        /// through gameImpl.
        /// </summary>
        void LeaveRoom()
        {
            var dataManager = FindObjectOfType<FishDataManager>();
            if (dataManager != null)
                dataManager.CleanUp();

            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }

            gameImpl.BackToOneS();
        }

        /// <summary>
        /// Does nothing when the local player has no gun view. ToggleAutoShot returns the new
        /// state: on shows sprite 0 and the active highlight, off shows sprite 1 and hides it.
        /// </summary>
        void AutoShoot()
        {
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                bool autoShotCondition = pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();

                if (autoShotCondition)
                {
                    autoObj.GetComponent<Image>().sprite = autoSprite[0];
                    autoActiveObj.SetActive(true);
                  
                }
                else
                {
                    autoObj.GetComponent<Image>().sprite = autoSprite[1];
                    autoActiveObj.SetActive(false);
                }
            }
        }

        public GameObject settingPanel;

        public Slider soundSlider;
        public Slider musicSlider;

        public Image[] speakerObj;
        public Sprite[] speakerOnOffSprite;

        public FishSfxController sfxController;
        public FishMusicController musicController;

        public GameImpl gameImpl;

        /// <summary>
        /// Flips the panel's visibility and refreshes sliders and icons either way.
        /// </summary>
        public void SettingActive()
        {
            settingPanel.SetActive(!settingPanel.activeInHierarchy);
            CheckSpeakerStatus();
        }

        /// <summary>
        /// Mutes music when it has any level above zero, otherwise restores it to full.
        /// </summary>
        public void SetMusic()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }

            if (gameImpl.musicVolume <= 0)
            {
                gameImpl.SetMusicValume(1f);
            }
            else
            {
                gameImpl.SetMusicValume(0f);
            }

            CheckSpeakerStatus();
        }

        public void SetMusicSlider()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }

            // The slider value is stored as is, so any level between the slider's bounds is kept.
            gameImpl.SetMusicValume(musicSlider.value);

            CheckSpeakerStatus();
        }

        public void SetSound()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }

            if (gameImpl.sfxVolume <= 0)
            {
                gameImpl.SetSfxValume(1f);
            }
            else
            {
                gameImpl.SetSfxValume(0f);
            }

            CheckSpeakerStatus();
        }

        public void SetSoundSlider()
        {
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }

            gameImpl.SetSfxValume(soundSlider.value);

            CheckSpeakerStatus();
        }

        /// <summary>
        /// An argument of 0 raises the effects level by 0.1, any other value lowers it; the result
        /// is clamped to 0..1, e.g. 0.95 + 0.1 = 1.05 is stored as 1.
        /// </summary>
        public void SetSoundPlusMinus(int i)
        {
            float temp = gameImpl.sfxVolume;

            if (i == 0)
            {
                temp = temp + 0.1f;
            }
            else
            {
                temp = temp - 0.1f;
            }

            if (temp >= 1)
                temp = 1;

            if (temp <= 0)
                temp = 0;

            gameImpl.SetSfxValume(temp);

            CheckSpeakerStatus();
		}

        /// <summary>
        /// Same stepping and clamping as SetSoundPlusMinus, applied to music.
        /// </summary>
        public void SetMusicPlusMinus(int i)
        {
            float temp = gameImpl.musicVolume;

            if (i == 0)
            {
                temp = temp + 0.1f;
            }
            else
            {
                temp = temp - 0.1f;
            }

            if (temp >= 1)
                temp = 1;

            if (temp <= 0)
                temp = 0;

            gameImpl.SetMusicValume(temp);

            CheckSpeakerStatus();
		}

        /// <summary>
        /// Notifies the controllers first, then mirrors the levels onto the panel. A level at or
        /// below zero is rewritten as exactly 0. speakerObj[1] is the effects icon and
        /// speakerObj[0] the music icon; sprite 0 marks on and sprite 1 marks muted.
        /// </summary>
        public void CheckSpeakerStatus()
        {
            if (sfxController != null)
                sfxController.CheckSfxStatus();

            if (musicController != null)
                musicController.CheckMusicStatus();

            if (gameImpl.sfxVolume <= 0)
            {
                gameImpl.SetSfxValume(0f);
                soundSlider.value = 0;
                speakerObj[1].sprite = speakerOnOffSprite[1];
            }
            else
            {
                soundSlider.value = gameImpl.sfxVolume;
                speakerObj[1].sprite = speakerOnOffSprite[0];
            }

            if (gameImpl.musicVolume <= 0)
            {
                gameImpl.SetMusicValume(0f);
                musicSlider.value = 0;
                speakerObj[0].sprite = speakerOnOffSprite[1];
            }
            else
            {
                musicSlider.value = gameImpl.musicVolume;
                speakerObj[0].sprite = speakerOnOffSprite[0];
			}
		}
    }
}
