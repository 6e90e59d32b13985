/*
 * Drives a buy-feature button in the slot machine UI. It slides a localized promo message in and
 * out on a DragonBones armature, opens a purchase popup when clicked, and forwards a confirmed
 * purchase to an action supplied by the caller. Setup must run first, because it stores the
 * controller and action, registers for locale updates, and routes the popup's confirm callback
 * into ExecuteBuy. InitialShow starts the first promo slide at once and schedules a second one 90
 * seconds later. A purchase cancels that pending second slide and raises a pending-enter flag
 * until RemovePendingEnter clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Components;
using DragonBones;
using UnityEngine.UI;
using BriveMex.Language;
using TMPro;
using System;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.BuyFeature 
{
	public class BuyFeatureItem : MonoBehaviour, ILocaleUpdated 
	{
		[SerializeField] private BuyFeaturePopUp popUp;
		[SerializeField] private Animation animation;
		[SerializeField] private Button buttonComponent;
		[SerializeField] private UnityArmatureComponent dbArmature;
		[SerializeField] private UnityUGUIDisplay[] dbSlotsToDisable;
		[SerializeField] private Text descLabel;
		[SerializeField] private UnityEvent onPendingEnter, offPendingEnter;
		[SerializeField] private int buyCostCount = 100;
		[SerializeField] private int freeSpinCount = 10;
		/// <summary>
		/// Row index into the message arrays and localeDBSlots: 0 for EN and any unlisted locale, 1
		/// for CN, 2 for TH, 3 for MM, as set by OnLocaleUpdated.
		/// </summary>
		private int localeInt;

		public int BuyCostCount
		{
			get 
			{
				return buyCostCount;
			}
		}
		
		private string slideInKey = "slide_in";
		private string slideOutKey = "slide_out";
		private string idleKey = "loop";
		
		/// <summary>
		/// Both arrays are ordered by localeInt. The first message has no placeholders, and the
		/// second takes {0} as freeSpinCount and {1} as buyCostCount.
		/// </summary>
		private string[] 
			firstShowSlideMsg = new string[] {
				"Buy free games now! Surprise awaits!", 
				"立即购买免费游戏！惊喜等着您！", 
				"ซื้อเกมฟรีตอนนี้ได้เลย!เซอร์ไพรส์ดีๆรอคุณอยู่!", 
				"အခမဲ့ဂိမ်းများကို ယခုဝယ်ယူလိုက်ပါ!အ့ံဖွယ်များ စောင့်ဆိုင်းနေပါတယ်!" },
			secondShowSlideMsg = new string[] {
				"Buy {0} free games now with only a cost of x{1} of your total bet.", 
				"购买 {0} 个免费游戏，只需您总赌注的 {1} 倍。", 
				"ซื้อ {0} เกมฟรีตอนนี้ด้วยราคาเพียง x{1} ของเงินเดิมพันทั้งหมดของคุณ.", 
				"အခမဲ့ဂိမ္း {0} ဂိမ္းကို သင့္စုစုေပါင္းေလာင္းေၾကး၏ အဆ x{1} ဖြင့်သာ ယခုဝယ်ယူလိုက်ပါ။." };
		
		#region Locale DB Setting
		// Locale Display Setting
		[SerializeField] private BuyFeatureItemDBSlot[] localeDBSlots;

		/// <summary>
		/// Only the slot group at index localeInt stays enabled, and every other group's slots are
		/// disabled, so just the current locale's artwork is visible.
		/// </summary>
		private void ActivateLocaleTypeDB() {
			for (int i = 0; i < localeDBSlots.Length; i++) {
				bool enableFlag = (i == localeInt) ? true : false;

				for (int j = 0; j < localeDBSlots[i].slots.Length; j++) {
					localeDBSlots[i].slots[j].enabled = enableFlag;
				}
			}
		}
		#endregion

		private Coroutine secondSlideCR;
		private bool firstShowFlag;
		private bool pendingEnterFlag;

		private SlotMachineController smc;
		private Action<int, int> executeBuyAction;

		public void Setup(SlotMachineController _smc, Action<int, int> _executeBuyAction) 
		{
			smc = _smc;
			executeBuyAction = _executeBuyAction;
			
			var lm = LocalizationManager.Instance;
			lm.RegisterListener(this);
			
			for (var i = 0; i < dbSlotsToDisable.Length; i++) {
				dbSlotsToDisable[i].enabled = false;
			}
			
			// The popup gets the cost and spin counts and calls back into ExecuteBuy, which
			// applies the pending guard before the caller's action runs.
			popUp.Setup(buyCostCount, freeSpinCount, (_multiplier, _ticket) => {
				ExecuteBuy(_multiplier, _ticket);
			}, smc);
		}

		public bool PendingEnterFeature() {
			return pendingEnterFlag;
		}

		public void OnLocaleUpdated (LocaleDataAdapter _localeData) {
			LocaleType currentLocaleType = _localeData.GetLocaleType();
			
			switch (currentLocaleType) {
				case LocaleType.CN:
					localeInt = 1;
					break;
				case LocaleType.TH:
					localeInt = 2;
					break;
				case LocaleType.MM:
					localeInt = 3;
					break;
				case LocaleType.EN:
				default:
					localeInt = 0;
					break;
			}
			
			// Passed on so the popup uses the same locale index as this item.
			popUp.SetLocaleInt(localeInt);
		}

		public void InitialShow() {
			StartCoroutine(ShowTextCR());
			secondSlideCR = StartCoroutine(ExecuteSecondShow());
		}

		/// <summary>
		/// Clearing secondSlideCR once this finishes lets CancelSecondShow skip a coroutine that
		/// has already ended.
		/// </summary>
		private IEnumerator ExecuteSecondShow() {
			yield return new WaitForSeconds(90f);
			StartCoroutine(ShowTextCR());
			secondSlideCR = null;
		}

		private void CancelSecondShow() {
			if (secondSlideCR != null) {
				StopCoroutine(secondSlideCR);
				
				secondSlideCR = null;
			}
		}

		public void SetInteractable(bool _toOn) {
			buttonComponent.interactable = _toOn;
		}

		public void RemovePendingEnter() {
			pendingEnterFlag = false;
			
			offPendingEnter.Invoke();
		}

		/// <summary>
		/// The first run shows firstShowSlideMsg and later runs show the formatted offer, so
		/// freeSpinCount 10 with buyCostCount 100 gives "Buy 10 free games ... x100". slide_out
		/// plays once, and the locale slots switch after 0.25 s. The text stays up for slide_out's
		/// duration plus 3 s, then slide_in plays once, and finally loop plays with a count of 0,
		/// which repeats it.
		/// </summary>
		private IEnumerator ShowTextCR() {
			if (!firstShowFlag) {
				descLabel.text = string.Format(firstShowSlideMsg[localeInt], freeSpinCount.ToString(), buyCostCount.ToString());
			} else {
				descLabel.text = string.Format(secondShowSlideMsg[localeInt], freeSpinCount.ToString(), buyCostCount.ToString());
			}
			
			firstShowFlag = true;
			
			animation.Play("Item_Slide");
			dbArmature.animation.Play(slideOutKey, 1);

			yield return new WaitForSeconds(0.25f);

			ActivateLocaleTypeDB(); // For corrent locale menu display

			yield return new WaitForSeconds(dbArmature.animation.GetState(slideOutKey)._duration + 3f);

			dbArmature.animation.Play(slideInKey, 1);

			yield return new WaitForSeconds(dbArmature.animation.GetState(slideInKey)._duration);

			dbArmature.animation.Play(idleKey, 0);
		}

		public void HandleOnButtonClicked() {
			// Clicks are ignored unless the main layout is Normal.
			if (smc.GetMainLayoutHandler.CurrentLayout != MainLayoutHandler.LayoutType.Normal) {
				return;
			}

			popUp.Show();
		}

		private void ExecuteBuy(int _multiplier, int _ticket) {
			// A second confirmation while a purchase is pending is dropped, so the caller's action
			// runs at most once until RemovePendingEnter.
			if (pendingEnterFlag) {
				return;
			}
			
			CancelSecondShow();

			pendingEnterFlag = true;

			onPendingEnter.Invoke();

			// The popup sends coin purchases as (buyCost, 0) and ticket purchases as (0, bet
			// size).
			executeBuyAction?.Invoke(_multiplier, _ticket);
		}

		private string AmmendColor(string oriText, string colorString) {
			return "<color="+colorString+">"+oriText+"</color>";
		}
	}
}
