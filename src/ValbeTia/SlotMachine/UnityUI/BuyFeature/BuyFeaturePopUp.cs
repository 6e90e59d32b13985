/*
 * Purchase confirmation popup for the buy feature, which offers the feature for coins and, for a
 * fixed set of app keys, also for tickets. Setup stores the costs, controller and confirm
 * callback, hides the popup, and lays out either the ticket or the single-panel variant. Show
 * fills the labels with the current bet and balances and drops the top and jackpot bars below the
 * play bar. Hide restores those canvas sorting orders and plays the hide animation, after which
 * OnHideCompleted deactivates the object. Each purchase button hides the popup and reports either
 * a coin multiplier or a ticket amount through the callback.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Components;
using UnityEngine.UI;
using TMPro;
using System;
using Shell.Data;

namespace ValbeTia.SlotMachine.UnityUI.BuyFeature {
	public class BuyFeaturePopUp : MonoBehaviour {
		[SerializeField] Animation animationComponent;
		[SerializeField] GameObject Title;
		[SerializeField] GameObject ButtonClose;
		[SerializeField] Image PanelTicket;
		[SerializeField] Image PanelSingle;
		
		[SerializeField] Text CoinsBalanceLabel;
		[SerializeField] Text CoinsFreeGamesLabel;
		[SerializeField] Text CoinsCostLabel;
		[SerializeField] Button CoinsInsufficientButton;
		[SerializeField] GameObject Divider;
		
		[SerializeField] GameObject TicketsContent;
		[SerializeField] Text TicketsBalanceLabel;
		[SerializeField] Text TicketsFreeGamesLabel;
		[SerializeField] Text TicketsCostLabel;
		[SerializeField] Button TicketsInsufficientButton;
		
		[SerializeField] Canvas playBarCanvas;
		
		/// <summary>
		/// Bet per spin across all lines, recomputed by UpdateContent. It is also the ticket cost.
		/// </summary>
		private long currentBetSize;
		private int buyCost;
		private int freeSpinCount;

		private Action<int, int> confirmCallback;
		private SlotMachineController smc;

		private int localeInt;
		
		/// <summary>
		/// True only when the lowercased app key matches one of the cases listed in Setup. Any
		/// other key is logged and keeps the single coin panel.
		/// </summary>
		private bool enableTicket;

		private Canvas topBarCanvas;
		private Canvas jackpotBarCanvas;

		public void Setup(int _buyCost, int _freeSpinCount, Action<int, int> _confirmCallback, SlotMachineController _smc) {
			buyCost = _buyCost;
			freeSpinCount = _freeSpinCount;
			
			// The popup starts inactive until Show activates it.
			gameObject.SetActive(false);
			
			smc = _smc;
			confirmCallback = _confirmCallback;

			var appBrand = Configuration.Instance.CurrentAppKeyString;
			switch (appBrand.ToLower()) {
				case "calmebex":
				case "live22cash":
				case "live22global":
				case "live22gbl":
					enableTicket = true;
					break;
				default:
					Debug.Log("Disabled Brand: " + appBrand);
					break;
			}
			
			if (PanelTicket != null) {
				PanelTicket.enabled = enableTicket;
			}

			if (PanelSingle != null) {
				PanelSingle.enabled = !enableTicket;
			}
			
			if (Divider != null) {
				Divider.SetActive(enableTicket);
			}

			if (TicketsContent != null) {
				TicketsContent.SetActive(enableTicket);
			}

			if (Title != null) {
				// The two-panel ticket layout is taller and wider, so the title and close button
				// move up and to the right when tickets are enabled.
				Title.transform.localPosition = new Vector3(0, enableTicket ? 205 : 175, 0);
			}

			if (ButtonClose != null) {
				ButtonClose.transform.localPosition = new Vector3(enableTicket ? 380 : 150, enableTicket ? 175 : 140, 0);
			}
		}

		public void SetLocaleInt(int _localeInt) {
			localeInt = _localeInt;
		}

		public void HandleOnCoinsPurchaseButtonClicked() 
		{
			Hide();

			// Reports buyCost as the first argument with a zero ticket amount.
			confirmCallback?.Invoke(buyCost, 0);
		}

		public void HandleOnTicketsPurchaseButtonClicked() 
		{
			Hide();

			// Reports a ticket cost of one bet size with a zero multiplier.
			confirmCallback?.Invoke(0, (int)currentBetSize);
		}

		public void HandleOnCancelButtonClicked() {
			Hide();
		}

		/// <summary>
		/// The index argument is not read, and the bet is taken from the play bar's current index
		/// instead. Calls made before Setup return early because smc is still null.
		/// </summary>
		public void HandleOnBetSizeChanged(int index) 
		{
			if (smc == null) 
			{
				return;
			}

			UpdateContent();
		}

		private void UpdateContent() {
			// Bet per line times line count, so 5 per line on 20 lines gives 100. With buyCost
			// 100, the coin cost is 10,000 and the ticket cost is 100.
			currentBetSize = (smc.SlotDataHandler.AvailableBetAmounts[smc.GetMainLayoutHandler.NormalPlayBar.GetCurrentBetAmountIndex()] * smc.SlotDataHandler.TotalLines);

			if (CoinsInsufficientButton) {
				// The insufficient button appears only when the cost is strictly greater than the
				// balance, so an equal balance is enough. The ticket check below follows the same
				// rule against TicketBalance.
				CoinsInsufficientButton.gameObject.SetActive(currentBetSize * buyCost > smc.SlotDataHandler.CoinBalance);
			}
			
			// The trailing 0 in this format prints "0" for a zero value rather than an empty
			// string, and digits are grouped in thousands.
			CoinsBalanceLabel.text = smc.SlotDataHandler.CoinBalance.ToString("###,###,###,##0");
			CoinsFreeGamesLabel.text = TicketsFreeGamesLabel.text = freeSpinCount.ToString(); 
			CoinsCostLabel.text = (currentBetSize * buyCost).ToString("###,###,###,##0");

			if (TicketsInsufficientButton) {
				TicketsInsufficientButton.gameObject.SetActive(currentBetSize > smc.SlotDataHandler.TicketBalance);
			}
			
			TicketsBalanceLabel.text = smc.SlotDataHandler.TicketBalance.ToString("###,###,###,##0");
			TicketsFreeGamesLabel.text = TicketsFreeGamesLabel.text = freeSpinCount.ToString();
			TicketsCostLabel.text = currentBetSize.ToString("###,###,###,##0");
		}

		public void Show() {
			gameObject.SetActive(true);

			if (animationComponent == null) {
				return;
			}

			if (topBarCanvas == null) {
				topBarCanvas =  smc.GetTopBarController.GetComponentInParent<Canvas>();
			}

			if (jackpotBarCanvas == null) {
				jackpotBarCanvas =  smc.GetJackpotHandler.GetJackpotController.GetJackpotTopBarController.GetComponentInParent<Canvas>();
			}

			// While the popup is shown, the top and jackpot bars sit at order 3, beneath the play
			// bar at 6. Hide sets them back to 20, 8 and 4.
			if (topBarCanvas != null) {
				topBarCanvas.sortingOrder = 3;
			}

			if (jackpotBarCanvas != null) {
				jackpotBarCanvas.sortingOrder = 3;
			}

			if (playBarCanvas != null) {
				playBarCanvas.sortingOrder = 6;
			}
			
			UpdateContent();
			
			animationComponent.Play("PopUp_Show");
		}

		private void Hide() {
			if (animationComponent == null) {
				return;
			}

			if (topBarCanvas == null) {
				topBarCanvas = smc.GetTopBarController.GetComponentInParent<Canvas>();
			}

			if (jackpotBarCanvas == null) {
				jackpotBarCanvas =  smc.GetJackpotHandler.GetJackpotController.GetJackpotTopBarController.GetComponentInParent<Canvas>();
			}
			
			if (topBarCanvas != null) {
				topBarCanvas.sortingOrder = 20;
			}

			if (jackpotBarCanvas != null) {
				jackpotBarCanvas.sortingOrder = 8;
			}
			
			if (playBarCanvas != null) {
				playBarCanvas.sortingOrder = 4;
			}
			
			animationComponent.Play("PopUp_Hide");
		}

		/// <summary>
		/// Deactivation is kept apart from Hide so the hide animation can play while the object is
		/// still active.
		/// </summary>
		public void OnHideCompleted() {
			gameObject.SetActive(false);
		}

		private string AmmendColor(string oriText, string colorString) {
			return "<color="+colorString+">"+oriText+"</color>";
		}
	}
}
