/*
 * Wires the bottom HUD bar of the fish game to game actions and keeps the sound settings panel in
 * step with the volumes stored on gameImpl. Awake attaches the button handlers. The weapon and
 * auto-shoot buttons act on the local player's gun view, reached through pv. The auto-shoot and
 * stop buttons swap visibility according to the result of the toggle. Every volume change goes
 * through gameImpl's setters and then CheckSpeakerStatus, which redraws the sliders and speaker
 * icons from the stored volumes rather than from the control that was touched.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MinoDex.Fish9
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
		private bool isOnMenu = false;

		public Sprite[] weaponSprite;
		public GameObject settingPanel;
		public Slider soundSlider;
		public Slider musicSlider;
		public Image[] speakerObj;
		public Sprite[] speakerOnOffSprite;
		public FishSfxController sfxController;
		public FishMusicController musicController;
		public GameImpl gameImpl;

		void Awake()
        {
			// Listeners are added once, in Awake. The stop button is bound to the same AutoShoot
			// handler as the start button, so both flip the same gun state.
			menuButton.GetComponent<Button>().onClick.AddListener(Menu);
			homeButton.GetComponent<Button>().onClick.AddListener(LeaveRoom);
			infoButton.GetComponent<Button>().onClick.AddListener(paytableView.ShowPaytable);
			volumeButton.GetComponent<Button>().onClick.AddListener(SettingActive);
			autoShootButton.GetComponent<Button>().onClick.AddListener(AutoShoot);
			stopShootButton.GetComponent<Button>().onClick.AddListener(AutoShoot);
			changeWeaponObj.GetComponent<Button>().onClick.AddListener(ChangeWeapon);
		}

		private void LeaveRoom()
        {
			if (sfxController != null) {
				sfxController.PlayButton();
			}

			// FishDataManager and GameImpl are found by a scene search here rather than taken from
			// the gameImpl field. CleanUp runs before BackToOneS.
			FishDataManager fishDataManager = FindObjectOfType<FishDataManager>();
			fishDataManager.CleanUp();
			GameImpl gameImpl = FindObjectOfType<GameImpl>();
			gameImpl.BackToOneS();
		}

		private void ChangeWeapon()
        {
			// When the local player has no gun view, nothing happens, not even the click sound.
			if (pv.GetGunView(pv.ThisPlayerId) != null) {
				if (sfxController != null) {
					sfxController.PlayButton();
				}
				pv.GetGunView(pv.ThisPlayerId).ChangeWeapon();
			}
        }

		public void UpdateWeaponImage(int i)
        {
			// Values above 3 are ignored. Value i selects weaponSprite[i-1], so 1 shows the first
			// sprite and 3 the third.
			if (i > 3) {
				return;
            }

			changeWeaponObj.GetComponent<Image>().sprite = weaponSprite[i-1];
			// The button jumps to double size and is tweened back to normal size over 0.5 s,
			// giving a pop on each weapon change.
			changeWeaponObj.transform.localScale = new Vector3(2f, 2f, 2f);
			LeanTween.scale(changeWeaponObj.gameObject, new Vector3(1f, 1f, 1f), 0.5f);
		}

		/// <summary>
		/// Applies an auto-fire state supplied by the caller, using the same show/hide rule as
		/// AutoShoot, without touching the gun.
		/// </summary>
		public void UpdateAutoImage(bool _isAuto)
        {
			if (_isAuto == true) {
				autoShootButton.SetActive(false);
				stopShootButton.SetActive(true);
			} else {
				autoShootButton.SetActive(true);
				stopShootButton.SetActive(false);
			}
		}

		private void AutoShoot()
        {
			// With no gun view, isAuto stays false and the start button is shown.
			bool isAuto = false;
			if (pv.GetGunView(pv.ThisPlayerId) != null) {
				isAuto = pv.GetGunView(pv.ThisPlayerId).ToggleAutoShot();
			}

			if (isAuto == true) {
				autoShootButton.SetActive(false);
				stopShootButton.SetActive(true);
			} else {
				autoShootButton.SetActive(true);
				stopShootButton.SetActive(false);
			}
		}

		private void Menu()
        {
			// isOnMenu only records which animation was last played. It starts false, so the first
			// click plays "On".
			isOnMenu = !isOnMenu;
			if (isOnMenu) {
				menuContent.GetComponent<Animator>().Play("On");
			} else {
				menuContent.GetComponent<Animator>().Play("Off");
			}
		}

		public void SettingActive()
        {
			if (sfxController != null) {
				sfxController.PlayButton();
			}

			// Flips the panel based on its current activeInHierarchy, then refreshes the sliders
			// and icons so the panel opens showing the current volumes.
			settingPanel.SetActive(!settingPanel.activeInHierarchy);
			CheckSpeakerStatus();
		}

		public void SetMusic()
        {
			if (sfxController != null) {
				sfxController.PlayButton();
			}

			// Acts as a mute toggle. Any volume at or below 0 becomes 1 and any positive volume
			// becomes 0, so an earlier partial level is not restored.
			if (gameImpl.musicVolume <= 0) {
				gameImpl.SetMusicValume(1);
			} else {
				gameImpl.SetMusicValume(0f);
			}
			CheckSpeakerStatus();
		}

		public void SetMusicSlider()
        {
			// The slider value is pushed into gameImpl first. CheckSpeakerStatus then writes the
			// stored value back onto the slider.
			gameImpl.SetMusicValume(musicSlider.value);
			CheckSpeakerStatus();
		}

		public void SetSound()
        {
			if (sfxController != null) {
				sfxController.PlayButton();
			}

			if (gameImpl.sfxVolume <= 0) {
				gameImpl.SetSfxValume(1);
			} else {
				gameImpl.SetSfxValume(0f);
			}
			CheckSpeakerStatus();
		}

		public void SetSoundSlider()
        {
			gameImpl.SetSfxValume(soundSlider.value);
			CheckSpeakerStatus();
		}

		/// <summary>
		/// An i of 0 raises the volume by 0.1 and any other value lowers it, and the result is
		/// clamped to 0..1. For example, 0.95 + 0.1 = 1.05 becomes 1, and 0.05 - 0.1 becomes 0.
		/// </summary>
		public void SetSoundPlusMinus(int i)
        {
			float tempVal = gameImpl.sfxVolume;
			if (i == 0) {
				tempVal += .1f;
			} else {
				tempVal -= .1f;
			}

			if (tempVal >= 1) {
				tempVal = 1f;
			}

			if (tempVal <= 0) {
				tempVal = 0f;
			}

			gameImpl.SetSfxValume(tempVal);
			CheckSpeakerStatus();
		}

		/// <summary>
		/// Uses the same step and clamp as SetSoundPlusMinus, applied to the music volume.
		/// </summary>
		public void SetMusicPlusMinus(int i)
        {
			float tempVal = gameImpl.musicVolume;
			if (i == 0) {
				tempVal += .1f;
			} else {
				tempVal -= .1f;
			}

			if (tempVal >= 1) {
				tempVal = 1f;
			}

			if (tempVal <= 0) {
				tempVal = 0f;
			}
			gameImpl.SetMusicValume(tempVal);
			CheckSpeakerStatus();
		}

		public void CheckSpeakerStatus()
        {
			// Each audio controller, where assigned, reacts to the new volumes before the UI is
			// redrawn.
			if (sfxController != null) {
				sfxController.CheckSfxStatus();
			}

			if (musicController != null) {
				musicController.CheckMusicStatus();
			}

			// speakerObj[1] and soundSlider follow the sfx volume, while speakerObj[0] and
			// musicSlider follow the music volume. speakerOnOffSprite[0] is shown when a volume is
			// above 0, and [1] when it is at or below 0, in which case the volume is written back
			// as exactly 0.
			if (gameImpl.sfxVolume <= 0) {
				gameImpl.SetSfxValume(0f);
				soundSlider.value = 0f;
				speakerObj[1].sprite = speakerOnOffSprite[1];
			} else {
				soundSlider.value = gameImpl.sfxVolume;
				speakerObj[1].sprite = speakerOnOffSprite[0];
			}

			if (gameImpl.musicVolume <= 0) {
				gameImpl.SetMusicValume(0f);
				musicSlider.value = 0f;
				speakerObj[0].sprite = speakerOnOffSprite[1];
			} else {
				musicSlider.value = gameImpl.musicVolume;
				speakerObj[0].sprite = speakerOnOffSprite[0];
			}
		}
	}
}
