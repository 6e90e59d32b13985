/*
 * Drives the free-spin and bonus pop-ups for this room by tweening one shared background sprite's
 * alpha and the pop-out objects' scale. Awake starts everything hidden. When free spin mode is
 * being entered, ShowFreeSpinPopup first waits on checkIsEnterFreeSpin, which plays a sound, shows
 * an animation and shakes the main camera before the pop-up appears. HandleLanguage picks CN or
 * default sprites and fills the pop-up texts from whichever enter-free-spin, exit-free-spin or
 * exit-bonus flag spinManager reports.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
	public class Room1400PopUp : PopUpManagerV1 
	{
		public GameObject cloudListEnter;
		public GameObject cloudListExit;
		public GameObject popUpBackground;
		public GameObject popOutObject;
		public GameObject youWinGO;
		public GameObject freeSpinGO;
		public GameObject congratzGO;
		public tk2dTextMesh freeSpinWinAmount;
		public tk2dTextMesh titleFreeSpinNumber;
		public EasyFontTextMesh titleFreeSpinCount;

		[Header("Bonus Pop Up")]
		public GameObject bonusPopOutObject;

		[Header("FreeSpinAnimationObject")]
		public GameObject animationObj;
		public AudioClip animatesoundsfx;

		protected override void Awake()
		{
			freeSpinPopUp.transform.localPosition = new Vector3 (0f, 0f, -2.5f);
			// The background starts fully transparent and the pop-out at zero scale, so the show
			// tweens always start from a hidden state.
			popUpBackground.GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 0);
			popOutObject.transform.localScale = Vector3.zero;

			// bonusPopOutObject is optional, and every use of it is null-checked.
			if (bonusPopOutObject != null)
			{
				bonusPopOutObject.transform.localScale = Vector3.zero;
			}
			// base.Awake runs only after the hidden state has been set up.
			base.Awake ();
		}

		protected override void ShowFreeSpinPopup (bool isShow = true, float delay = 0, bool exitMode = false)
		{
			if(isShow) {
				checkIsEnterFreeSpin(() =>
				{
					audioMixerManager.StopAudioSourceBGM();;
					// The fade runs from 0 to 0.5 over 0.5 s, so the background ends half
					// transparent rather than opaque.
					LeanTween.value (popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate ((t) => popUpBackground.GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, t));
					LeanTween.scale (popOutObject, Vector3.one, 0.5f);
				});
			} else {
				// Hiding snaps back at once with no tween, unlike the bonus pop-up, which fades
				// out over 0.3 s.
				popUpBackground.GetComponent<tk2dSprite> ().color = new Color (1, 1, 1, 0);
				popOutObject.transform.localScale = Vector3.zero;
			}
		}

		/// <summary>
		/// When entering free spin mode, oncomplete runs after 4 s in total: the sound plays at
		/// once, the animation shows after 1 s, and it is torn down 3 s later. Otherwise oncomplete
		/// runs immediately.
		/// </summary>
		protected virtual void checkIsEnterFreeSpin(System.Action oncomplete = null)
		{
			if (spinManager.enterFreeSpinMode == true) 
			{
				audioMixerManager.PlaySfx (animatesoundsfx);
				LeanTween.delayedCall (gameObject, 1f, () => {
					animationObj.SetActive (true);
					// The camera moves 0.01 left and 0.01 up over 0.2 s. setLoopClamp restarts
					// each loop from the start position, which gives a repeating shake.
					LeanTween.move (Camera.main.gameObject, new Vector3 (Camera.main.gameObject.transform.position.x - 0.01f, Camera.main.gameObject.transform.position.y + 0.01f, Camera.main.gameObject.transform.position.z), 0.2f).setLoopClamp ();
					LeanTween.delayedCall (gameObject, 3f, () => {
						animationObj.SetActive (false);
						// The looping tween is cancelled before the camera is reset, or it would
						// overwrite the reset position. The camera then goes to a fixed (0,0,-10),
						// not to where it was before the shake.
						LeanTween.cancel (Camera.main.gameObject); 
						Camera.main.gameObject.transform.position = new Vector3(0,0,-10);
						oncomplete();
					});
				});
			} 
			else
			{
				oncomplete();
			}
		}

		protected override void ShowBonusPopup (bool isShow = true, float delay = 0, bool exitMode = false)
		{
			if(isShow) {
				LeanTween.value (popUpBackground, 0f, 0.5f, 0.5f).setOnUpdate((t) => popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t));
				if(bonusPopOutObject != null) {
					LeanTween.scale (bonusPopOutObject, Vector3.one, 0.5f);
				}
			} else {

				// This fade starts at alpha 1, while the show tween left the background at 0.5.
				LeanTween.value (popUpBackground, 1f, 0f, 0.3f).setOnUpdate((t) => popUpBackground.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, t));
				SM_PlayControllerManager.Show(true);

				if(bonusPopOutObject != null) {
					LeanTween.scale (bonusPopOutObject, Vector3.zero, 0.3f);
				}
			}
		}

		protected override void HandleLanguage(LanguageData data)
		{	
			// The CN locale uses the _CN sprite names, and every other locale uses the plain
			// names.
			if( data.localeCode == LocaleCode.CN ) {
				youWinGO.GetComponent<tk2dSprite> ().SetSprite ("youwin_CN");
				popUpFreeSpinButton.GetComponent<tk2dSprite> ().SetSprite ("continue_CN");
				freeSpinGO.GetComponent<tk2dSprite> ().SetSprite ("freespin_CN");
				congratzGO.GetComponent<tk2dSprite> ().SetSprite ("congratulation_CN");
				popUpBonusButton.GetComponent<tk2dSprite> ().SetSprite ("continue_CN");
			} else {
				youWinGO.GetComponent<tk2dSprite> ().SetSprite ("youwin");
				popUpFreeSpinButton.GetComponent<tk2dSprite> ().SetSprite ("continue");
				freeSpinGO.GetComponent<tk2dSprite> ().SetSprite ("freespin");
				congratzGO.GetComponent<tk2dSprite> ().SetSprite ("congratulation");
				popUpBonusButton.GetComponent<tk2dSprite> ().SetSprite ("continue");
			}

			// Only the first true flag applies, checked in this order: enter free spin, exit free
			// spin, exit bonus.
			if (spinManager.enterFreeSpinMode)
			{
				cloudListEnter.transform.localScale = Vector3.one; //open cloud enter free spin anim
				cloudListExit.transform.localScale = Vector3.zero; //hide cloud exit free spin anim
				youWinGO.transform.localPosition = new Vector3(-0.355f, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z); //you win text

				if (titleFreeSpinNumber != null)
				{
					titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString (); //total free spin win
				}

				if (titleFreeSpinCount != null) 
				{
					titleFreeSpinCount.Text = data.room600FreeSpinCountWon; //free spin count text
				}
			}
			else if (spinManager.exitFreeSpinMode)
			{
				
				cloudListExit.transform.localScale = Vector3.one; //open cloud exit free spin anim
				cloudListEnter.transform.localScale = Vector3.zero; //hide cloud enter free spin anim
				youWinGO.transform.localPosition = new Vector3(0, youWinGO.transform.localPosition.y, youWinGO.transform.localPosition.z); //you win text

				if (freeSpinWinAmount != null)
				{
					// The trailing 0 keeps zero as "0". With comma grouping, 1234567 formats as
					// "1,234,567".
					freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString ("###,###,###,##0"); //free spin win amounts
				}
			}
			else if (spinManager.exitBonusMode) 
			{
				// The slot data's totalWin is shown as the bonus win amount.
				long BonusWinAmount = spinManager.slotdata.totalWin;

				if (textBonus != null) 
				{
					textBonus.GetComponent<tk2dTextMesh>().text = BonusWinAmount.ToString("###,###,###,##0");
				}
			}

			// Null entries in titleContinue are skipped. Each remaining entry needs an
			// EasyFontTextMesh.
			for (int x = 0; x < titleContinue.Length; x++) 
			{
				if (titleContinue[x] != null) 
				{
					titleContinue[x].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
				}
			}
		}

		protected override void PlayEnterFeaturesSFX()
		{
			//play enter free spin sfx
			audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx);
		}
	}
}
