/*
 * Drives this room's free-spin and bonus pop-ups. Hiding a pop-up scales it to zero and parks the
 * shared container, the grandparent of popOutObject, at local x 10. Showing scales it to one and
 * brings the container back to x 0 through SetParentPosition. Awake puts everything in that hidden
 * state first, and HandleLanguage swaps locale sprites and fills counts or amounts according to
 * which mode flag spinManager has set. The collect button is wired to PressFreeSpinButton while
 * the component is enabled.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.Game
{

	public class Room2800PopUp : PopUpManagerV1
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
		public GameObject freespinTranstionObj;
		public AudioClip freespinPopUpSfx;
		public GameObject englishObject, chineseObject;
		public GameObject popUpCollectBtn;
		public GameObject bonusYouWin, bonusCongratz, bonusMask;

		protected override void OnEnable()
		{
			base.OnEnable();
			if (popUpCollectBtn != null) 
			{
				// Paired with the removal in OnDisable, so repeated enable/disable cycles leave
				// exactly one handler attached.
				popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += this.PressFreeSpinButton;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (popUpCollectBtn != null) 
			{
				popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= this.PressFreeSpinButton;
			}
		}

		protected override void Awake()
		{
			// Sets the starting state before base.Awake runs: background fully transparent,
			// container at x 10 and pop-ups at zero scale.
			freeSpinPopUp.transform.localPosition = new Vector3(0f, 0f, -2.5f);
			popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
			popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);

			if (freeSpinPopUp != null) 
			{
				freeSpinPopUp.transform.localScale = Vector3.zero;
			}

			if (bonusPopUp != null) 
			{
				bonusPopUp.transform.localScale = Vector3.zero;
			}
			base.Awake ();
		}
			

		protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
		{
			freeSpinPopUp.SetActive(true);
			if (isShow) 
			{
				audioMixerManager.StopAudioSourceBGM ();
				if (freespinPopUpSfx != null) 
				{
					audioMixerManager.PlayMultiSfx (freespinPopUpSfx, audioMixerManager.asMultiSource);
				}
				// The background alpha fades from 0 to 0.5 over 0.5 s while the pop-up scales up
				// over the same time.
				LeanTween.value (popUpBackground, 0, 0.5f, 0.5f)
						.setOnUpdate((float t)=>{
							popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,t);
					});

				LeanTween.scale (freeSpinPopUp, Vector3.one, 0.5f);


			} 
			else 
			{
				// Hiding clears the background at once instead of fading it, and the pop-up stays
				// active but shrinks to zero scale.
				popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
				LeanTween.scale (freeSpinPopUp, Vector3.zero, 0.5f);
			}
			SetParentPosition (isShow);

		}

		protected override void ShowBonusPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
		{
			bonusPopUp.SetActive(true);
			// The mask is shown in both cases and turned off again only when hiding.
			bonusMask.SetActive (true);
			if (isShow) 
			{
				LeanTween.scale (bonusPopUp, Vector3.one, 0.5f);
			} 
			else 
			{
				bonusMask.SetActive (false);
				LeanTween.scale (bonusPopUp, Vector3.zero, 0.5f);
				// Closing the bonus pop-up also shows the play controller again.
				SM_PlayControllerManager.Show (true);
			}
			SetParentPosition (isShow);
		}

		/// <summary>
		/// x 10 is the parked position also used in Awake and PressFreeSpinButton, and x 0 is the
		/// shown position. Scaling the pop-up itself is left to the callers.
		/// </summary>
		protected void SetParentPosition(bool isShow)
		{
			if (isShow) 
			{
				popOutObject.transform.parent.parent.localPosition = new Vector3(0f, 0f, 0f);
			} 
			else
			{
				popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
			}

		}


		protected override void HandleLanguage (ValbeTia.Utils.LanguageData data)
		{
			if (data.localeCode == LocaleCode.CN) 
			{
				youWinGO.GetComponent<tk2dSprite> ().SetSprite ("youwin_CN");
				popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
				freeSpinGO.GetComponent<tk2dSprite> ().SetSprite ("freespin_CN");
				congratzGO.GetComponent<tk2dSprite> ().SetSprite ("congratulation_CN");
				popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue_CN");
				popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
				popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("collect_CN");
			} 
			else 
			{
				youWinGO.GetComponent<tk2dSprite> ().SetSprite ("youwin");
				popUpFreeSpinButton.GetComponent<tk2dSprite>().SetSprite("continue");
				freeSpinGO.GetComponent<tk2dSprite> ().SetSprite ("freespin");
				congratzGO.GetComponent<tk2dSprite> ().SetSprite ("congratulation");
				popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("continue");
				popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
				popUpBonusButton.GetComponent<tk2dSprite>().SetSprite("collect");
			}

			// Only the first flag that is set gets used, in this order: entering free spins,
			// leaving free spins, leaving bonus.
			if (spinManager.enterFreeSpinMode) 
			{
				cloudListEnter.transform.localScale = Vector3.one;
				cloudListExit.transform.localScale = Vector3.zero;
				// On entry the enter clouds show and You Win shifts left to x -0.3. On exit it
				// sits at x 0 with the exit clouds.
				youWinGO.transform.localPosition = new Vector3 (-0.3f, 0.1f, youWinGO.transform.localPosition.z);
				if (titleFreeSpinNumber != null) 
				{
					titleFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
				}
				if (titleFreeSpinCount != null) 
				{
					titleFreeSpinCount.Text = data.room600FreeSpinCountWon;
				}
			}
			else if(spinManager.exitFreeSpinMode)
			{
				cloudListExit.transform.localScale = Vector3.one;
				cloudListEnter.transform.localScale = Vector3.zero;
				youWinGO.transform.localPosition = new Vector3 (0f, 0.1f, youWinGO.transform.localPosition.z);
				if (freeSpinWinAmount != null) 
				{
					freeSpinWinAmount.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString ("###,###,###,##0");
				}
			}
			else if (spinManager.exitBonusMode) 
			{
				long amount = spinManager.slotdata.totalWin;
				if (textBonus != null) 
				{
					textBonus.GetComponent<tk2dTextMesh> ().text = amount.ToString ("###,###,###,##0");
				}
			}
			for (int i = 0; i < titleContinue.Length; i++) 
			{
				if (titleContinue [i] != null) 
				{
					titleContinue [i].GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
				}
			}

		}

		/// <summary>
		/// Empty override, so this call does nothing in this room.
		/// </summary>
		protected override void PlayEnterFeaturesSFX()
		{
		}

		public override void PressFreeSpinButton()
		{
			// On entry the background and container are hidden at once and the transition sprite
			// fades in over 0.5 s before the base handler runs. Otherwise the transition sprite is
			// made transparent first.
			if (spinManager.enterFreeSpinMode) 
			{
				popUpBackground.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
				popOutObject.transform.parent.parent.localPosition = new Vector3(10f, 0f, 0f);
				if (freespinTranstionObj != null) 
				{
					LeanTween.value(freespinTranstionObj , 0 , 1f , 0.5f)
					.setOnUpdate((float a)=>{
							freespinTranstionObj.GetComponent<SpriteRenderer>().color = new Color(255,255,255,a);
						});
					};

				audioMixerManager.StopAudioSourceSFX ();
						base.PressFreeSpinButton ();
			} 
			else 
			{
				if (freespinTranstionObj != null) 
				{
					freespinTranstionObj.GetComponent<SpriteRenderer>().color = new Color(255,255,255,0);
				};
				base.PressFreeSpinButton ();	
			}
		}

		/// <summary>
		/// Waits the given number of seconds, then runs oncomplete, which must not be null.
		/// </summary>
		IEnumerator delayfunc(float time, System.Action oncomplete)
		{
			yield return new WaitForSeconds (time);
			oncomplete ();
		}

	}

}
