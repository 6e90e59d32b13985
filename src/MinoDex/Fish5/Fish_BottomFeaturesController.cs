/*
 * Drives the bottom toolbar of the fish game. Awake binds each toolbar button to a handler. The
 * handlers either act on the local player's gun, fetched from the PoolView by ThisPlayerId, or
 * change audio levels held on GameImpl. Every volume handler writes the new level through
 * GameImpl's setters and then calls CheckSpeakerStatus, which copies the stored levels back into
 * the two sliders and speaker icons. That way the panel follows GameImpl, not whichever control
 * was touched last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class Fish_BottomFeaturesController : MonoBehaviour
    {
        [SerializeField]
        private GameObject lockButton;

        [SerializeField]
        private GameObject unlockButton;

        [SerializeField]
        private GameObject menuButton;

        [SerializeField]
        private GameObject autoShootButton;

        [SerializeField]
        private GameObject stopShootButton;

        [SerializeField]
        private GameObject homeButton;

        [SerializeField]
        private GameObject infoButton;

        [SerializeField]
        private GameObject volumeButton;

        [SerializeField]
        private GameObject menuContent;

        [SerializeField]
        private GameObject changeWeaponObj;

        [SerializeField]
        private GameObject changeWeaponObj2;

        public PoolView pv;

        [SerializeField]
        private Fish_PaytableView paytableView;

        [SerializeField]
        private Fish_VolumeView volumeView;

        [SerializeField]
        private Fish_LeaveView leaveView;

        /// <summary>
        /// Starts false, so the first Menu press plays "On"; it is only ever toggled, never read
        /// back from the Animator.
        /// </summary>
        private bool isOnMenu = false;

        public Sprite[] weaponSprite;

        public GameObject settingPanel;
        public Slider soundSlider, musicSlider;
        public Image[] speakerObj;
        public Sprite[] speakerOnOffSprite;

        public FishSfxController sfxController;
        public FishMusicController musicController;
        public GameImpl gameImpl;

        private void Awake()
        {
            menuButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(Menu));
            homeButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(LeaveRoom));
            infoButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(paytableView.ShowPaytable));
            volumeButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(SettingActive));
            // The auto and stop buttons share AutoShoot, which shows whichever of the two the new
            // state calls for.
            autoShootButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(AutoShoot));
            stopShootButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(AutoShoot));

            changeWeaponObj.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(ChangeWeapon));
        }

        private void LeaveRoom()
        {
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }

            // Clears the fish data before leaving through BackToOneS; GameImpl is looked up in the
            // scene here rather than read from the gameImpl field.
            FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
            fishDataManager.CleanUp();

            GameImpl gameImpl = GameObject.FindObjectOfType<GameImpl>();
            gameImpl.BackToOneS();
        }

        private void ChangeWeapon()
        {
            // When the local player has no gun view, nothing happens, not even the click sound.
            if(pv.GetGunView(pv.ThisPlayerId) != null)
            {
                if(sfxController != null)
                {
                    sfxController.PlayButton();
                }

                pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
            }
        }

        public void UpdateWeaponImage(int i)
        {
            // Expects a weapon number starting at 1; numbers above 3 are ignored, and the number
            // is shifted down by one for the sprite array, so weapon 2 shows weaponSprite[1].
            if(i > 3) return;
            changeWeaponObj.GetComponent<Image>().sprite = weaponSprite[i - 1];

            // Snaps the icon to twice its size, then LeanTween shrinks it back to 1 over 0.5
            // seconds, giving a pop on each change.
            changeWeaponObj.transform.localScale = new Vector3(2, 2, 2);
            LeanTween.scale(changeWeaponObj.gameObject, new Vector3(1, 1, 1), 0.5f);
        }

        public void UpdateAutoImage(bool _isAuto)
        {
            if(_isAuto)
            {
                autoShootButton.SetActive(false);
                stopShootButton.SetActive(true);  
            }
            else
            {
                autoShootButton.SetActive(true);
                stopShootButton.SetActive(false);   
            }
        }

        private void AutoShoot()
        {
            // Stays false when there is no gun view, so the panel falls back to showing the auto
            // button.
            bool isAuto = false;
            if(pv.GetGunView(pv.ThisPlayerId) != null)
            {
                // The value ToggleAutoShot returns is taken as the new auto state.
                isAuto = pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
            }

            if(isAuto)
            {
                autoShootButton.SetActive(false);
                stopShootButton.SetActive(true);  
            }
            else
            {
                autoShootButton.SetActive(true);
                stopShootButton.SetActive(false);   
            }
        }

        private void Menu()
        {
            isOnMenu = !isOnMenu;


            if(isOnMenu)
            {
                menuContent.GetComponent<Animator>().Play("On");
            }
            else
            {
                menuContent.GetComponent<Animator>().Play("Off");
            }
        }

        public void SettingActive()
        {
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }

            // Flips visibility based on activeInHierarchy, then refreshes the sliders and icons so
            // an opened panel shows the current levels.
            settingPanel.SetActive(!settingPanel.activeInHierarchy);
            CheckSpeakerStatus();
        }

        public void SetMusic()
        {
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }

            // Works as a toggle: a level at or below 0 jumps to full volume 1, and any other level
            // goes to 0, so a level such as 0.4 is not restored after unmuting.
            if(gameImpl.musicVolume <= 0)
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
            // Copies the slider straight into GameImpl; CheckSpeakerStatus then writes the same
            // stored value back into the slider.
            gameImpl.SetMusicValume(musicSlider.value);
            CheckSpeakerStatus();
        }

        public void SetSound()
        {
            if(sfxController != null)
            {
                sfxController.PlayButton();
            }

            if(gameImpl.sfxVolume <= 0)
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
            float f = gameImpl.sfxVolume;
            


            // An argument of 0 raises the level by 0.1 and any other value lowers it. The result
            // is clamped to 0..1, so 0.95 becomes 1 and 0.05 becomes 0.
            if(i == 0)
            {
                f += 0.1f;
            }
            else
            {
                f -= 0.1f;
            }

            if(f >= 1)
            {
                f = 1;
            }

            if(f <= 0)
            {
                f = 0;
            }

            gameImpl.SetSfxValume(f);
            CheckSpeakerStatus();
        }

        public void SetMusicPlusMinus(int i)
        {
            // Applies the same step-and-clamp as SetSoundPlusMinus, this time to the music level.
            float f = gameImpl.musicVolume;
            


            if(i == 0)
            {
                f += 0.1f;
            }
            else
            {
                f -= 0.1f;
            }

            if(f >= 1)
            {
                f = 1;
            }

            if(f <= 0)
            {
                f = 0;
            }

            gameImpl.SetMusicValume(f);
            CheckSpeakerStatus();
        }

        public void CheckSpeakerStatus()
        {
            // Lets the audio controllers re-read the levels before the widgets are updated.
            if(sfxController != null)
            {
                sfxController.CheckSfxStatus();
            }

            if(musicController != null)
            {
                musicController.CheckMusicStatus();
            }

            // A level at or below 0 is stored as exactly 0 and shown with the off icon.
            // speakerObj[1] and soundSlider belong to sound effects, speakerObj[0] and musicSlider
            // to music, and speakerOnOffSprite holds the on icon at index 0 and the off icon at
            // index 1.
            if(gameImpl.sfxVolume <= 0)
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

            if(gameImpl.musicVolume <= 0)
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
    }
}
