/*
 * Runs this room's free-spin pop-ups. On entry it shows the remaining spin count and plays the
 * panel sounds, then runs a transition and calls ToggleLockSymbol(true) on the scene's
 * Room3300SpinManager. It then hides everything and presses the free-spin button itself. On exit
 * it shows the total coins won, and on hide it plays "Hide" and deactivates the pop-up 3 seconds
 * later. The collect button triggers PressFreeSpinButton only while this component is enabled.
 */
using UnityEngine;
using System.Collections;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
	public class Room3300PopUp : PopUpManagerV1 
	{
		[Header("Room 3300")]
		public GameObject featurePopUpHolder;

        public GameObject enterFreeSpinObject;
        public GameObject exitFreeSpinObject;

        [Space(10f)]
		public tk2dTextMesh totalFreeSpinNumber;
        public tk2dTextMesh freeSpinWinAmountNumber;
		
		public AudioClip freespinPopUpSfx;
        public GameObject popUpCollectBtn;
		public GameObject freeSpinTransition;

		protected override void OnEnable () 
		{
			base.OnEnable ();
            // OnDisable removes the same handler, so repeated enable/disable cycles never stack
            // duplicate click subscriptions.
            if(popUpCollectBtn != null)
            {
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick += PressFreeSpinButton;
            }
		}
		
		protected override void OnDisable () 
		{
			base.OnDisable ();
            if (popUpCollectBtn != null)
			{
                popUpCollectBtn.GetComponent<tk2dUIItem>().OnClick -= PressFreeSpinButton;
            }
		}

		protected override void Awake()
		{
			// The holder is recentred and all three pop-up objects start hidden before the base
			// Awake runs.
			featurePopUpHolder.transform.localPosition = Vector3.zero;

            enterFreeSpinObject.SetActive(false);
            exitFreeSpinObject.SetActive(false);
			freeSpinTransition.SetActive (false);
			base.Awake();
		}

        protected override void ShowFreeSpinPopup(bool isShow = true, float delay = 0f, bool exitMode = false)
        {
            if (isShow)
            {
                if (exitMode)
                {
                    // The trailing 0 keeps zero as "0", and groups are comma-separated, e.g.
                    // 1234567 becomes "1,234,567".
                    freeSpinWinAmountNumber.text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
                    // Deactivating first makes the activation fire again even when the pop-up is
                    // already showing.
                    exitFreeSpinObject.SetActive(false);
                    exitFreeSpinObject.SetActive(true);
                    PlayPopUpSound();
				}
                else
                {
					StartCoroutine(EnterFreeSpinEnumerator());
                }
            }
            else
            {
                // Hiding only acts on an active exit pop-up; the enter pop-up hides itself at the
                // end of EnterFreeSpinEnumerator.
                if (exitFreeSpinObject.activeSelf)
                {
                    exitFreeSpinObject.GetComponent<Animator>().Play("Hide");
                    CommonFunction.DelayCall(this, 3f, () => {
                        exitFreeSpinObject.SetActive(false);
                    });
                }
            }
        }

		void PlayPopUpSound ()
		{
			// The panel-up sound plays at once and the panel-down sound 2.2 seconds later.
			audioMixerManager.PlaySfx (((Room3300AudioManager)audioMixerManager).freespinPanelUpSfx, null, false);

			CommonFunction.DelayCall (this, 2.2f, () => {
				audioMixerManager.PlaySfx (((Room3300AudioManager)audioMixerManager).freespinPanelDownSfx, null, false);
			});
		}

		/// <summary>
		/// Timeline: 3 s pop-up, 3.5 s transition, symbol lock, about 0.67 s (0.5 × 4 / 3), hide
		/// both objects, then 0.5 s before the button press, about 7.67 s in all.
		/// </summary>
		IEnumerator EnterFreeSpinEnumerator ()
		{
			if (freespinPopUpSfx != null)
            {
				audioMixerManager.PlayMultiSfx(freespinPopUpSfx, audioMixerManager.asMultiSource, false);
			}

			totalFreeSpinNumber.text = spinManager.slotdata.FreeSpinRemains.ToString();
			freeSpinTransition.SetActive (false);
			enterFreeSpinObject.SetActive (false);
			enterFreeSpinObject.SetActive (true);

			PlayPopUpSound ();

			//wait for popup to close, b4 continuing
			yield return new WaitForSeconds (3f);

            //-------transition-------
			freeSpinTransition.SetActive(true);
			audioMixerManager.PlaySfx(audioMixerManager.clip.FreeSpinTransitionSfx, null, false);

			//wait for transition to finish, b4 continuing
			yield return new WaitForSeconds(3.5f);
			FindObjectOfType<Room3300SpinManager>().ToggleLockSymbol(true);
			yield return new WaitForSeconds(0.5f * 4f / 3f);

			enterFreeSpinObject.SetActive(false);
			freeSpinTransition.SetActive (false);

			yield return new WaitForSeconds(0.5f);
			PressFreeSpinButton ();
		}

		protected override void ShowBonusPopup(bool isShow = true, float delay = 0f, bool exitMode = false){}

		protected override void HandleLanguage(LanguageData data){}

		protected override void PlayEnterFeaturesSFX ()
		{
			audioMixerManager.PlaySfx(audioMixerManager.clip.enterFreeSpinSfx, null, true);
		}

		public override void PressFreeSpinButton()
		{
			base.PressFreeSpinButton();
		}

		IEnumerator delayfunc(float time, System.Action oncomplete)
		{
			yield return new WaitForSeconds(time);
			oncomplete();
		}

		public override void ChangeLanguage(LanguageData data)
		{
			// Only EN and CN change the collect sprite; any other locale keeps the current one.
			switch (data.localeCode)
			{
				case LocaleCode.EN:
                    popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect");
					break;
				case LocaleCode.CN:
                    popUpCollectBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
					break;
			}
		}
	}
}
