/*
 * Runs the fish game's bottom option bar and its settings panel. Awake wires each option button to
 * a handler. The bar slides in when the arrow is toggled, and its sound and music buttons are
 * synced to GameImpl's volumes. All volume changes go through GameImpl, after which the sfx and
 * music controllers are told to recheck their status. The auto-shoot and change-weapon buttons
 * pass on to this player's gun view from PoolView, and other code can set those buttons' sprites
 * through UpdateAutoImage and UpdateLockImage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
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
        [SerializeField] private GameObject changeWeaponObj;
        public Sprite[] lockImage;
        public Sprite[] autoSprite;
        public PoolView pv;

        /// <summary>
        /// Id of the slide-in tween, cancelled whenever the bar is shown or hidden.
        /// </summary>
        private int tweenId;

        /// <summary>
        /// True while the option bar is open; each arrow click flips it.
        /// </summary>
        private bool optionCondition;
        [SerializeField] Fish_PaytableView paytableView;

        public GameObject settingPanel;
        public Slider soundSlider;
        public Slider musicSlider;
        public Image[] speakerObj;
        public Sprite[] speakerOnOffSprite;
        public FishSfxController sfxController;
        public FishMusicController musicController;
        public GameImpl gameImpl;
        private void Awake()
        {
            // Falls back to a scene search when no GameImpl was assigned in the inspector; the
            // settings methods use this field.
            if (gameImpl == null)
            {
                gameImpl = FindObjectOfType<GameImpl>();
            }
            arrowObj.GetComponent<Button>().onClick.AddListener(ArrowCondition);
            homeObj.GetComponent<Button>().onClick.AddListener(LeaveRoom);
            // Each on/off pair swaps: clicking the visible "on" object turns that channel off and
            // shows its "off" object.
            soundOnObj.GetComponent<Button>().onClick.AddListener(SoundOff);
            soundOffObj.GetComponent<Button>().onClick.AddListener(SoundOn);
            bgmOnObj.GetComponent<Button>().onClick.AddListener(BgmOff);
            bgmOffObj.GetComponent<Button>().onClick.AddListener(BgmOn);
            infoObj.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);
            autoObj.GetComponent<Button>().onClick.AddListener(AutoShoot);
            changeWeaponObj.GetComponent<Button>().onClick.AddListener(ChangeWeapon);
        }

        private void SoundOn()
        {
            // Looks up GameImpl and FishSfxController again here instead of using the fields.
            GameImpl impl = FindObjectOfType<GameImpl>();
            impl.SetSfxValume(1);
            soundOnObj.SetActive(true);
            soundOffObj.SetActive(false);

            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
        }

        private void SoundOff()
        {
            GameImpl impl = FindObjectOfType<GameImpl>();
            impl.SetSfxValume(0);
            soundOnObj.SetActive(false);
            soundOffObj.SetActive(true);

            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }
        }

        private void BgmOn()
        {
            GameImpl impl = FindObjectOfType<GameImpl>();
            impl.SetMusicValume(1);
            bgmOnObj.SetActive(true);
            bgmOffObj.SetActive(false);

            FishMusicController musicController = FindObjectOfType<FishMusicController>();
            if (musicController != null)
            {
                musicController.CheckMusicStatus();
            }
        }

        private void BgmOff()
        {
            GameImpl impl = FindObjectOfType<GameImpl>();
            impl.SetMusicValume(0);
            bgmOnObj.SetActive(false);
            bgmOffObj.SetActive(true);

            FishMusicController musicController = FindObjectOfType<FishMusicController>();
            if (musicController != null)
            {
                musicController.CheckMusicStatus();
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
            // Always restarts from x = 60 and slides to x = -60 over 0.5 s. The arrow's x scale of
            // 1 or -1 marks the open or closed state.
            optionContent.transform.localPosition = new Vector3(60, 0, 0);
            tweenId = LeanTween.moveLocalX(optionContent, -60, 0.5f).id;

            GameImpl impl = FindObjectOfType<GameImpl>();

            // Volumes are cut to int, so only a volume of at least 1 shows the "on" object; a
            // volume of 0.7 shows "off".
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

        }

        private void HideOptionContent()
        {
            LeanTween.cancel(tweenId);
            arrowObj.transform.localScale = new Vector3(-1, 1, 1);
            // Snaps back to x = 60 with no tween.
            optionContent.transform.localPosition = new Vector3(60, 0, 0);
        }

        private void LeaveRoom()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            FishDataManager manager = FindObjectOfType<FishDataManager>();
            // The data manager is cleared before GameImpl.BackToOneS leaves the room.
            manager.CleanUp();
            GameImpl impl = FindObjectOfType<GameImpl>();
            impl.BackToOneS();
        }

        private void AutoShoot()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            // Stays false when this player has no gun view, so the button then shows
            // autoSprite[1].
            bool isAuto = false;
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                isAuto = pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }

            if (isAuto)
            {
                // autoSprite[0] marks auto shooting as on and autoSprite[1] as off;
                // UpdateAutoImage uses the same mapping.
                autoObj.GetComponent<Image>().sprite = autoSprite[0];
            }
            else
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[1];
            }
        }

        public void UpdateAutoImage(bool _isAuto)
        {
            if (_isAuto)
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[0];
            }
            else
            {
                autoObj.GetComponent<Image>().sprite = autoSprite[1];
            }
        }

        private void ChangeWeapon()
        {
            // Without a gun view for this player the click does nothing, not even the button
            // sound.
            if (pv.GetGunView(pv.ThisPlayerId) != null)
            {
                sfxController = FindObjectOfType<FishSfxController>();
                if (sfxController != null)
                {
                    sfxController.PlayButton();
                }
                pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
            }
        }

        public void UpdateLockImage(bool isLock)
        {
            if (isLock)
            {
                // lockImage[1] shows the locked state and lockImage[0] the unlocked one.
                changeWeaponObj.GetComponent<Image>().sprite = lockImage[1];
            }
            else
            {
                changeWeaponObj.GetComponent<Image>().sprite = lockImage[0];
            }
        }

        #region Setting
        public void SettingActive()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            // Toggles on activeInHierarchy, so a panel hidden by an inactive parent counts as
            // closed and is set active.
            settingPanel.SetActive(!settingPanel.activeInHierarchy);
            CheckSpeakerStatus();
        }

        public void SetMusic()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            // Any positive volume mutes, and a volume of zero or below restores full volume 1.
            if (gameImpl.musicVolume <= 0)
            {
                gameImpl.SetMusicValume(1);
            }
            else
            {
                gameImpl.SetMusicValume(0);
            }
            CheckSpeakerStatus();
        }

        public void SetMusicSlider()
        {
            // The slider value goes straight to GameImpl; CheckSpeakerStatus then sets the slider
            // back to the stored volume.
            gameImpl.SetMusicValume(musicSlider.value);
            CheckSpeakerStatus();

        }

        public void SetSound()
        {
            sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            if (gameImpl.sfxVolume <= 0)
            {
                gameImpl.SetSfxValume(1);
            }
            else
            {
                gameImpl.SetSfxValume(0);
            }
            CheckSpeakerStatus();

        }

        public void SetSoundSlider()
        {
            gameImpl.SetSfxValume(soundSlider.value);
            CheckSpeakerStatus();
        }

        public void SetSoundPlusMinus(int i)
        {
            float volume = gameImpl.sfxVolume;
            // i == 0 raises the volume by 0.1 and any other value lowers it. The result is clamped
            // to 0..1, so raising 0.95 gives 1 and lowering 0.05 gives 0.
            if (i == 0)
            {
                volume += 0.1f;
            }
            else
            {
                volume -= 0.1f;
            }

            if (volume >= 1)
            {
                volume = 1;
            }
            if (volume <= 0)
            {
                volume = 0;
            }
            gameImpl.SetSfxValume(volume);
            CheckSpeakerStatus();
        }


        public void SetMusicPlusMinus(int i)
        {
            // Uses the same step and clamping as SetSoundPlusMinus, applied to music volume.
            float volume = gameImpl.musicVolume;
            if (i == 0)
            {
                volume += 0.1f;
            }
            else
            {
                volume -= 0.1f;
            }

            if (volume >= 1)
            {
                volume = 1;
            }
            if (volume <= 0)
            {
                volume = 0;
            }
            gameImpl.SetMusicValume(volume);
            CheckSpeakerStatus();
        }

        /// <summary>
        /// Refreshes the controllers, then copies GameImpl's volumes into the sliders and speaker
        /// icons. Index 0 of speakerObj is music and index 1 is sound; speakerOnOffSprite[1] is the
        /// muted icon.
        /// </summary>
        public void CheckSpeakerStatus()
        {
            // sfxController holds whatever the last button handler found, or else the inspector
            // value; musicController here is only ever the inspector value.
            if (sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }

            if (musicController != null)
            {
                musicController.CheckMusicStatus();
            }

            // A volume at or below zero is written back as exactly 0 before the slider is set.
            if (gameImpl.sfxVolume <= 0)
            {
                gameImpl.SetSfxValume(0);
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
                gameImpl.SetMusicValume(0);
                musicSlider.value = 0;
                speakerObj[0].sprite = speakerOnOffSprite[1];
            }
            else
            {
                musicSlider.value = gameImpl.musicVolume;
                speakerObj[0].sprite = speakerOnOffSprite[0];
            }
        }

        #endregion
    }
}
