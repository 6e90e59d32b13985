using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	/// <summary>
	/// Controll all unit inside the pay table.
	/// Including it's animation and pay table content.
	/// </summary>
	public class PaytableController : MonoBehaviour 
	{
		/// <summary>
		/// The pay table panel transition.
		/// </summary>
		[SerializeField] private UITransitionHandler panelTransitionHandler;
		/// <summary>
		/// Executing the action sequence.
		/// </summary>
		[SerializeField] private GenericActionListExecutor actionExecutor;
		/// <summary>
		/// The exit mask object.
		/// </summary>
		[SerializeField] private GameObject exitMask;
		/// <summary>
		/// The content page transition.
		/// </summary>
		[SerializeField] private UITransitionHandler contentTransitionHandler;
		/// <summary>
		/// Diffrient pay table content.
		/// </summary>
		[SerializeField] private GameObject[] contents;
		/// <summary>
		/// Content pages for each describe which spot (refered by <see cref="contents"/>) it's at.
		/// </summary>
		[SerializeField] private SpecificContentProperties[] specificContentProperties;


		[SerializeField] private DynamicPayController dynamicPayHandler;
		[SerializeField] private PaytableLineIndicator payLineIndicator;
		[SerializeField] private JackpotProgressController jackpotProgressController;

		[SerializeField] private GameObject extendedDisableObject;
		[SerializeField] private GameObject extendedPart;
		[SerializeField] private GameObject nextButton;
		[SerializeField] private GameObject previousButton;

		[SerializeField] private GenericUnityEventTriggerHandler stateHandler;

		[SerializeField] private IntEvent onSpecificContentPopEvent = new IntEvent();
		[SerializeField] private IntEvent onPageSettedEvent;

		/// <summary>
		/// Handle the activation only once transition through <see cref="ChangeItem(int)"/>
		/// </summary>
		[SerializeField] private bool handleContentObjectActivation = true;
		[SerializeField] private bool useDefaultTransition = true;
		int currentIndex = 0;
		bool panelShowed = false;
		bool blockAttemptHide = false;
		bool transiting = false;

		int[] wildIds;

		public PaytableLineIndicator PayLineIndicator
		{
			set
			{
				this.payLineIndicator = value;
			}
		}

		void Awake()
		{
			this.exitMask.SetActive (false);
		}

		/// <summary>
		/// Setup the systme with the given data.
		/// </summary>
		/// <param name="linesCount">Lines count.</param>
		/// <param name="totalBet">Total bet.</param>
		/// <param name="symbolsSetupProperties">Symbols setup properties.</param>
		/// <param name="wildIds">Wild identifiers.</param>
		public void Setup(int linesCount, long totalBet, DynamicPayController.SymbolSetupProperties[] symbolsSetupProperties, int[] wildIds)
		{
			// wildIds has to be set before any win line update, because IsWildId reads it without
			// a null check.
			this.wildIds = wildIds;
			currentIndex = 0;
			onPageSettedEvent.Invoke (0);
			dynamicPayHandler.Setup (linesCount, totalBet, symbolsSetupProperties);
			// Leaves the panel inactive and resets the shown state, so a later Show opens it again.
			panelShowed = false;
			transiting = false;
			gameObject.SetActive (false);
		}

		/// <summary>
		/// Changes the item.
		/// </summary>
		/// <param name="toRight">If set to <c>true</c> to right.</param>
		public void ChangeItem(bool toRight)
		{
			if (toRight) 
			{
				currentIndex++;
			} 
			else 
			{
				currentIndex--;
			}

			//Ensure bound
			if (currentIndex >= contents.Length) 
			{
				currentIndex = 0;
			}
			else if (currentIndex < 0) 
			{
				currentIndex = contents.Length - 1;
			}

			ChangeItem (currentIndex);
		}

		/// <summary>
		/// Changes the item.
		/// </summary>
		/// <param name="targetIndex">Target index.</param>
		public void ChangeItem(int targetIndex)
		{
			currentIndex = targetIndex;

			if (this.useDefaultTransition) 
			{
				List<GenericActionListExecutor.ActionProperties> actionSequence = new List<GenericActionListExecutor.ActionProperties> ();
				// Hide, then swap the page, then show. Each step waits while the transition
				// handler reports it is still transiting, so the swap happens while the content is
				// hidden.
				actionSequence.Add (new GenericActionListExecutor.ActionProperties (this.contentTransitionHandler.Hide, this.contentTransitionHandler.IsInTransiting));
				actionSequence.Add (new GenericActionListExecutor.ActionProperties (this.SetCurrentItemActive));
				actionSequence.Add (new GenericActionListExecutor.ActionProperties (this.contentTransitionHandler.Show, this.contentTransitionHandler.IsInTransiting));
				actionExecutor.ExecuteAction (actionSequence,false);
			} 
			else 
			{
				ExecuteSetCurrentItemActive ();
			}

			if (stateHandler != null) 
			{
				stateHandler.TriggerEvent ("ChangeItem");
			}
		}

		/// <summary>
		/// Show this instance.
		/// </summary>
		public void Show()
		{
			SetPanelActive (true);
		}

		/// <summary>
		/// Toggle the panel display state.
		/// </summary>
		public void Toggle()
		{
			this.SetPanelActive (!panelShowed);
		}

		/// <summary>
		/// Hides the pay table panel.
		/// </summary>
		public void Hide()
		{
			this.SetPanelActive (false);
		}

		/// <summary>
		/// Request to popout a dedicated page by <see cref="ContentType"/> type key.
		/// </summary>
		/// <param name="contentTypeKey">Content type key.</param>
		public void RequestPopoutContent(string contentTypeKey)
		{
			// Enum.Parse throws when the key is not an exact ContentType name.
			ContentType cType = (ContentType)Enum.Parse (typeof(ContentType), contentTypeKey);
			this.RequestPopoutContent (cType);
		}

		/// <summary>
		/// Request to popout a dedicated page by <see cref="ContentType"/> type.
		/// </summary>
		/// <param name="contentType">Content type.</param>
		public void RequestPopoutContent(ContentType contentType)
		{
			int targetIndex = -1;;

			for(int propertiesIter=0; propertiesIter < specificContentProperties.Length;propertiesIter++)
			{
				if(specificContentProperties[propertiesIter].contentType==contentType)
				{
					for (int contentIter = 0; contentIter < this.contents.Length; contentIter++) 
					{
						if (specificContentProperties [propertiesIter].objectReference == contents [contentIter]) 
						{
							targetIndex = contentIter;
							break;
						}
					}

					// Only the first properties entry for a type is used. If its object is not in
					// contents, nothing pops up, even when a later entry would have matched.
					break;
				}
			}

			if (targetIndex != -1) 
			{
				if (handleContentObjectActivation) {
					this.SetItemActive (targetIndex);
				}
				currentIndex = targetIndex;
				// Clears transiting so Show is not swallowed by a panel transition that is still
				// running.
				this.transiting = false;
				Show ();

				// A popped-out page is shown by itself, so paging is turned off and the extended
				// part is shown instead.
				nextButton.SetActive (false);
				previousButton.SetActive (false);

				SetExtendedActive (true);
				// Briefly ignores AttemptHide, so the same input that opened the page does not
				// close it right away.
				TempBlockAttemptHide ();

				this.onSpecificContentPopEvent.Invoke (targetIndex);
			}
		}

		/// <summary>
		/// Deactive all dynamic display. This includes pay table display and pay line and symbol pattern highlight.
		/// </summary>
		public void ResetDynamicContents()
		{
			dynamicPayHandler.DisableWinIndicators();
			if (payLineIndicator != null) 
			{
				payLineIndicator.DeactiveWinIndicator ();
			}
		}

		/// <summary>
		/// Attempt to hide when not in block mode.
		/// </summary>
		public void AttemptHide()
		{
			if (blockAttemptHide) 
			{
				return;
			}

			// Forces transiting off, so a hide request works even during a show transition.
			transiting = false;
			this.SetPanelActive (false);
		}

		/// <summary>
		/// Update the jackpot progress amount to display.
		/// </summary>
		/// <param name="availableBetAmounts">All avaliable bet amount.</param>
		/// <param name="lineBet">Line bet.</param>
		public void UpdateJackpotProgressAmount(long[] availableBetAmounts, int lineBet)
		{
			this.jackpotProgressController.SetProgressText (availableBetAmounts, lineBet);
		}

		/// <summary>
		/// Receives the bet amount changed event.
		/// </summary>
		/// <param name="parameters">Parameters.</param>
		public void ReceivedBetAmountChanged(object[] parameters)
		{
			//[0] : Total bet amount.
			//[1] : Single bet amount.
			this.dynamicPayHandler.Recalculate((long)parameters[0]);
		}

		/// <summary>
		/// Receives the win line updated event.
		/// </summary>
		/// <param name="parameters">Parameters.</param>
		public void ReceivedWinLineUpdated(object[] parameters)
		{
			if (payLineIndicator == null) 
			{
				return;
			}

			ValbeTia.SlotMachine.UnityUI.Line.WinPresentController.WinShowPropertiesSet.Properties[] properties = (ValbeTia.SlotMachine.UnityUI.Line.WinPresentController.WinShowPropertiesSet.Properties[])parameters [0];

			ValbeTia.SlotMachine.UnityUI.Line.WinPresentController.WinSymbolProperties[][] additionalWinHints = (ValbeTia.SlotMachine.UnityUI.Line.WinPresentController.WinSymbolProperties[][])parameters [1];

			DynamicPayController.SymbolAppearProperties[] symbolAppearProperties = new DynamicPayController.SymbolAppearProperties[properties.Length];

			for (int symbolIter = 0; symbolIter < properties.Length; symbolIter++) {
				int[] symbolIds;

				// Per-win hints are used only when there is one entry per win; otherwise each win
				// falls back to its single winning symbol id.
				if (additionalWinHints.Length > 0 && additionalWinHints.Length == properties.Length) {
					symbolIds = TrimWinsymbolPropertiesesToIds (additionalWinHints [symbolIter]);
				} else {
					symbolIds = new int[]{ properties [symbolIter].winSymbolId };
				}

				symbolAppearProperties [symbolIter] = new DynamicPayController.SymbolAppearProperties (
					symbolIds, 
					properties [symbolIter].winSymbolCount
				);
			}

			dynamicPayHandler.DisplayWinIndicator (symbolAppearProperties);

			int[] lineIndexes = new int[properties.Length];

			for (int lineIndexIter = 0; lineIndexIter < lineIndexes.Length; lineIndexIter++) {
				lineIndexes [lineIndexIter] = properties [lineIndexIter].lineIndex;
			}


			payLineIndicator.ActivateWinLinePattern (lineIndexes);
		}

		/// <summary>
		/// Receives the spin started event.
		/// </summary>
		/// <param name="parameters">Parameters.</param>
		public void ReceivedSpinStarted(object[] parameters)
		{
			ResetDynamicContents ();
		}

		/// <summary>
		/// Sets the panel active state.
		/// </summary>
		/// <param name="toActive">If set to <c>true</c> to active.</param>
		void SetPanelActive(bool toActive)
		{
			// Calls made during a transition, or that ask for the current state, are ignored.
			// transiting is cleared only by the transition callbacks or the forced resets above.
			if (transiting == false && toActive != panelShowed) 
			{
				transiting = true;

				// Updated before the animation, so Toggle sees the new state even while the
				// transition is still running.
				panelShowed = toActive;

				if(toActive)
				{
					this.gameObject.SetActive(true);

					//Handle Panel display.
					panelTransitionHandler.Show(()=>{
						transiting = false;
					});

					if (stateHandler != null) 
					{
						stateHandler.TriggerEvent ("Show");
					}

					exitMask.SetActive (true);
					nextButton.SetActive (true);
					previousButton.SetActive (true);
					SetExtendedActive (false);
				}
				else
				{
					//Panel NOT display.
					panelTransitionHandler.Hide(()=>{
						transiting = false;
						// Deactivated only after the hide animation ends, so the animation can
						// finish playing.
						this.gameObject.SetActive(false);
					});

					if (stateHandler != null) 
					{
						stateHandler.TriggerEvent ("Hide");
					}
				}

				// Runs for both directions, making the mask follow the panel state. On show this
				// repeats the earlier SetActive.
				exitMask.SetActive(toActive);
			}
		}

		/// <summary>
		/// Sets one content item's active state.
		/// </summary>
		/// <param name="index">Index.</param>
		void SetItemActive(int index)
		{
			for (int contentIter = 0; contentIter < this.contents.Length; contentIter++) 
			{
				if (contentIter == index) 
				{
					contents [contentIter].SetActive (true);
				} 
				else 
				{
					contents [contentIter].SetActive (false);
				}
			}
		}

		/// <summary>
		/// Sets the current item active.
		/// </summary>
		IEnumerator SetCurrentItemActive()
		{
			ExecuteSetCurrentItemActive ();

			yield return null;
		}

		/// <summary>
		/// Executes the set current item active.
		/// </summary>
		void ExecuteSetCurrentItemActive()
		{
			if (handleContentObjectActivation) 
			{
				SetItemActive (currentIndex);
			}
			this.onPageSettedEvent.Invoke (currentIndex);
		}

		/// <summary>
		/// Temporaryies the block attempt hide.
		/// </summary>
		void TempBlockAttemptHide()
		{
			blockAttemptHide = true;
			CancelInvoke ("UnblockAttempHide");
			// The unblock is restarted, so repeated pop-ups keep the block in place for 0.1 s
			// after the last one.
			Invoke ("UnblockAttempHide", 0.1f);
		}

		void UnblockAttempHide()
		{
			blockAttemptHide = false;
		}

		/// <summary>
		/// Sets the extended active.
		/// </summary>
		/// <param name="toActive">If set to <c>true</c> to active.</param>
		void SetExtendedActive(bool toActive)
		{
			extendedPart.SetActive (toActive);	
			extendedDisableObject.SetActive (!toActive);	
		}

		int[] TrimWinsymbolPropertiesesToIds(ValbeTia.SlotMachine.UnityUI.Line.WinPresentController.WinSymbolProperties[] winSymbolPropertieses)
		{
			List<int> symbolIds = new List<int> ();

			for (int wSymbolIter = 0; wSymbolIter < winSymbolPropertieses.Length; wSymbolIter++) {
				// Wild ids are skipped and duplicates dropped, so the pay table highlights the
				// real symbol that formed the win.
				if (!IsWildId(winSymbolPropertieses[wSymbolIter].symbolId) && !symbolIds.Contains (winSymbolPropertieses[wSymbolIter].symbolId)) {
					symbolIds.Add (winSymbolPropertieses [wSymbolIter].symbolId);
				}
			}

			//If all is wild...
			//Highlight the pattern (used to be all highlight) ASAP.
			if (symbolIds.Count == 0) {
				// When every symbol was wild, the wild ids themselves are used, so the result is
				// never empty for a non-empty input.
				for (int wSymbolIter = 0; wSymbolIter < winSymbolPropertieses.Length; wSymbolIter++) {
					if (!symbolIds.Contains (winSymbolPropertieses [wSymbolIter].symbolId)) {
						symbolIds.Add (winSymbolPropertieses [wSymbolIter].symbolId);
					}
				}
			}

			return symbolIds.ToArray ();
		}

		bool IsWildId(int targetId)
		{
			for (int iter = 0; iter < wildIds.Length; iter++) {
				if (wildIds [iter] == targetId) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Represent a specific page for targeted content.
		/// </summary>
		[System.Serializable]
		public class SpecificContentProperties
		{
			/// <summary>
			/// Content type.
			/// </summary>
			public ContentType contentType;
			/// <summary>
			/// The object to display when representing this content.
			/// </summary>
			public GameObject objectReference;
		}

		/// <summary>
		/// Describe the content page type.
		/// </summary>
		public enum ContentType
		{
			/// <summary>
			/// RequestPopoutContent(string) parses these names, so renaming a value breaks any
			/// caller that passes the old name.
			/// </summary>
			HighPaySymbolInfo
			,FreeSpinInfo
			,JackpotPlayInfo
			,PayLineInfo
			,GamingTerm
			,JackpotProgression
		}
	}
}
