/*
 * Drives the top bar: user name, animated coin balance, total jackpot text and a set of typed
 * buttons. A click travels from a TopBarButton to TopBarButtonHandler and then to ButtonClicked.
 * ButtonClicked runs the matching responder's callback, the hide callbacks of the others, and then
 * the external callback given to Setup. The handler keeps a dormant list: a dormant button ignores
 * later enable and disable calls. The event methods take object arrays and cast their items, so
 * callers must pass exactly the boxed types cast here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.TopBar
{
	public class TopBarController : MonoBehaviour
	{
		[SerializeField] private TopBarButtonHandler topBarButtonHandler;

		[SerializeField] private Text userNameText;
		[SerializeField] private UITextNumberSlider coinsBalanceTextSlider;
		[SerializeField] private UITextNumberSlider totalJackpotTextSlider;

		private ButtonCallbackSetupProperties[] buttonResponders;
		private Action<TopBarButtonType> buttonClickedCallback;

		private bool firstJackpotDataEvaluation = true;

		private void Awake()
		{
			if (totalJackpotTextSlider != null)
			{
				totalJackpotTextSlider.SetTextComponentValue(0.ToString());
			}
			// Buttons are wired here, but clicks do nothing until Setup supplies responders.
			topBarButtonHandler.Setup(ButtonClicked);
		}

		public void Setup(ButtonCallbackSetupProperties[] buttonResponders, Action<TopBarButtonType> buttonClickedCallback)
		{
			this.buttonResponders = buttonResponders;
			this.buttonClickedCallback = buttonClickedCallback;
		}

		public void EnterCrucialMode(object[] parameters)
		{
		}

		public void ExitCrucialMode(object[] parameters)
		{
		}

		public void LoggedIn(object[] parameters)
		{
			// The first item must be a string and the second a boxed double. Unboxing straight to
			// long would throw, so the value is unboxed as double and then truncated. The balance
			// is written at once, without sliding.
			TopInfoIntegration((string) parameters[0], (long) (double) parameters[1]);
		}

		public void SetUserName(string text)
		{
			userNameText.text = text;
		}

		public void JackpotDataUpdated(object[] parameters)
		{
			JackpotData jackpotData = (JackpotData) parameters[0];

			totalJackpotTextSlider.SlideNumber((int) jackpotData.TotalJackpot, null);

			// Only the first jackpot data decides the jackpot button's state. Disabling must come
			// before marking the button dormant, because the handler skips dormant buttons and
			// would ignore the disable. Once dormant, later SetButtonsEnable calls leave the
			// button disabled.
			if (firstJackpotDataEvaluation)
			{
				if (!HasSufficientJackpotWinnerData(jackpotData.typeDatas))
				{
					topBarButtonHandler.SetButtonsEnable(false, TopBarButtonType.Jackpot);
					topBarButtonHandler.SetButtonDormant(TopBarButtonType.Jackpot, true);
				}

				firstJackpotDataEvaluation = false;
			}
		}

		public void CoinBalanceUpdated(object[] parameters)
		{
			// The item must be a boxed long; a boxed int or double would throw on unboxing.
			coinsBalanceTextSlider.SlideNumber((long) parameters[0], null);
		}

		public void SetButtonsEnable(bool toEnable)
		{
			topBarButtonHandler.SetButtonsEnable(toEnable);
		}

		public void SetButtonsEnable(bool toEnable, params TopBarButtonType[] buttonIdentifiers)
		{
			topBarButtonHandler.SetButtonsEnable(toEnable, buttonIdentifiers);
		}

		public void SetButtonDormant(bool toDormant, TopBarButtonType targetButton)
		{
			topBarButtonHandler.SetButtonDormant(targetButton, toDormant);
		}

		/// <summary>
		/// This integer overload casts the value to a button type and can only mark a button
		/// dormant, never clear it.
		/// </summary>
		public void SetButtonDormant(int targetButtonType)
		{
			topBarButtonHandler.SetButtonDormant((TopBarButtonType) targetButtonType, true);
		}

		#region TopInfo Region

		private void TopInfoIntegration(string username = null, long totalCoins = -long.MaxValue)
		{
			if (userNameText != null)
				userNameText.text = username;
			UpdateCoinBalance(totalCoins, true);
		}

		/// <summary>
		/// Immediate writes the text directly; otherwise the slider animates to the value.
		/// </summary>
		private void UpdateCoinBalance(long totalCoins, bool immediate = false)
		{
			if (immediate)
				coinsBalanceTextSlider.SetTextComponentValue(totalCoins.ToString());
			else
				coinsBalanceTextSlider.SlideNumber(totalCoins, null);
		}

		#endregion

		#region TopActions Region

		/// <summary>
		/// Every responder with the clicked type runs its callback. Responders of other types get
		/// their hideCallback only when they have one. The external callback runs after all
		/// responders.
		/// </summary>
		private void ButtonClicked(TopBarButtonType buttonType)
		{
			if (buttonResponders != null)
			{
				for (int i = 0; i < buttonResponders.Length; i++)
				{
					if (buttonResponders[i].buttonType == buttonType)
					{
						buttonResponders[i].callback();
					}
					else if (buttonResponders[i].hideCallback != null)
					{
						buttonResponders[i].hideCallback();
					}
				}

				if (buttonClickedCallback != null)
					buttonClickedCallback(buttonType);
			}
		}

		#endregion

		/// <summary>
		/// True only when a Mini entry lists more than three winners. Four winners give true;
		/// three, a null array or no Mini entry give false.
		/// </summary>
		private bool HasSufficientJackpotWinnerData(JackpotData.TypeData[] datas)
		{
			if (datas == null) return false;

			for (int i = 0; i < datas.Length; i++)
			{
				if (datas[i].type == JackpotCategory.Mini && datas[i].winnerData.Count > 3) return true;
			}

			return false;
		}

		[Serializable]
		public class TopBarButtonHandler
		{
			[Serializable]
			public class Properties
			{
				public TopBarButtonType buttonType;
				public TopBarButton buttonControl;
			}

			[SerializeField] private Properties[] propertieses;

			private Action<TopBarButtonType> buttonClickedCallback;
			private List<TopBarButtonType> dormantedButtonList;

			public void Setup(Action<TopBarButtonType> buttonClickedCallback)
			{
				dormantedButtonList = new List<TopBarButtonType>();
				this.buttonClickedCallback = buttonClickedCallback;
				for (int i = 0; i < propertieses.Length; i++)
				{
					propertieses[i].buttonControl.Setup(propertieses[i].buttonType, ButtonClicked);
				}
			}

			/// <summary>
			/// Adding a type twice keeps one entry, and removing an absent type does nothing.
			/// Marking a button dormant does not change whether it is interactable; it only freezes
			/// that state.
			/// </summary>
			public void SetButtonDormant(TopBarButtonType targeType, bool toDormant)
			{
				if (toDormant)
				{
					if (!dormantedButtonList.Contains(targeType))
					{
						dormantedButtonList.Add(targeType);
					}
				}
				else
				{
					if (dormantedButtonList.Contains(targeType))
					{
						dormantedButtonList.Remove(targeType);
					}
				}
			}

			public void SetButtonsEnable(bool toEnable)
			{
				for (int i = 0; i < propertieses.Length; i++)
				{
					ExecuteSetButtonEnable(propertieses[i], toEnable);
				}
			}

			/// <summary>
			/// Every entry with a listed type is updated, and listed types with no entry are
			/// ignored.
			/// </summary>
			public void SetButtonsEnable(bool toEnable, params TopBarButtonType[] buttonIdentifier)
			{
				for (int i = 0; i < buttonIdentifier.Length; i++)
				{
					for (int j = 0; j < propertieses.Length; j++)
					{
						if (propertieses[j].buttonType == buttonIdentifier[i])
						{
							ExecuteSetButtonEnable(propertieses[j], toEnable);
						}
					}
				}
			}

			/// <summary>
			/// Shows or hides the buttons' GameObjects. Unlike enabling, this ignores the dormant
			/// list.
			/// </summary>
			public void SetButtonsActivate(bool toActivate, params TopBarButtonType[] buttonIdentifier)
			{
				for (int i = 0; i < buttonIdentifier.Length; i++)
				{
					for (int j = 0; j < propertieses.Length; j++)
					{
						if (propertieses[j].buttonType == buttonIdentifier[i])
						{
							propertieses[j].buttonControl.gameObject.SetActive(toActivate);
						}
					}
				}
			}

			private void ExecuteSetButtonEnable(Properties targetButton, bool enable)
			{
				if (dormantedButtonList.Contains(targetButton.buttonType))
					return;

				targetButton.buttonControl.ButtonReference.interactable = enable;
			}

			/// <summary>
			/// Forwards to the controller's ButtonClicked, which was passed in Setup.
			/// </summary>
			private void ButtonClicked(TopBarButtonType buttonType)
			{
				if (buttonClickedCallback != null)
					buttonClickedCallback(buttonType);
			}
		}

		public class ButtonCallbackSetupProperties
		{
			public TopBarButtonType buttonType;
			public Action callback;
			public Action hideCallback;

			public ButtonCallbackSetupProperties(TopBarButtonType buttonType, Action callback, Action hideCallback)
			{
				this.buttonType = buttonType;
				this.callback = callback;
				this.hideCallback = hideCallback;
			}
		}
	}
}
