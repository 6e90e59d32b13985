/*
 * Decides whether a scatter presentation runs: before presenting it sums the scatter symbol counts
 * of the first win scatter set, capped at 9, and presents only for 5 or more, passing the count to
 * PresentEvent. Completion is left to whoever calls NotifyComplete. It also relays bet amounts
 * received by OnBetAmountUpdated to the static OnBetAmountUpdatedEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;


namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
	public class Room4600CustomScatterPresenter : CustomResultPresentCandidate
	{
		[SerializeField]
		private SlotMachineController m_SlotMachineController;
	
		[VisibleOnly]
		[SerializeField]
		private int m_AmountOfScatterSymbols = 0;
		[Serializable]
		public class IntEvent : UnityEngine.Events.UnityEvent<int> {}
		/// <summary>
		/// Static, so shared by every instance; OnDestroy nulls it, which drops all subscribers at
		/// once.
		/// </summary>
		public static Action<long> OnBetAmountUpdatedEvent;
		public IntEvent PresentEvent;

		void Awake ()
		{
			if (m_SlotMachineController == null) {
				m_SlotMachineController = FindObjectOfType<SlotMachineController> ();	
			}
		}

		void OnDestroy ()
		{
			OnBetAmountUpdatedEvent = null;
		}

		public void NotifyComplete()
		{
			NotifyPresentationCompleted ();
		}


		protected override void ExecutePrePresentation ()
		{
			//default
			m_AmountOfScatterSymbols = 0;

			// Range 0 to 9: e.g. 12 counted scatters store 9, and a missing controller or win data
			// stores 0.
			m_AmountOfScatterSymbols = Math.Min(GetCurrentTotalScatterCount (),9);
		}

		protected override bool IsPresentationAvailable ()
		{
			return m_AmountOfScatterSymbols >= 5;
		}

		protected override void ExecutePresentation ()
		{
			if (m_AmountOfScatterSymbols >= 5) {
				if (PresentEvent != null) {
					PresentEvent.Invoke (m_AmountOfScatterSymbols);
				}
			} 
		}

		int GetCurrentTotalScatterCount ()
		{
			if (m_SlotMachineController == null || 
				m_SlotMachineController.SlotDataHandler==null ||
				m_SlotMachineController.SlotDataHandler.GetWinDataClone==null ||
				m_SlotMachineController.SlotDataHandler.GetWinDataClone.WinScatterFormats == null
			) {
				return 0;
			}

			NetworkRequestHandler.RequestHandler.RequestExecutor.WinScatterSetFormat[] winScatterSetFormats =
				m_SlotMachineController.SlotDataHandler.GetWinDataClone.WinScatterFormats;

			int countedScatter = 0;
		    // Only set 0 is summed, so WinScatterFormats must hold at least one set.
		    for (int i = 0; i < winScatterSetFormats[0].winScatterFormat.Length; i++)
		    {
		        countedScatter += winScatterSetFormats[0].winScatterFormat[i].symbolCount;
		    }
			return countedScatter;
		}

		public void OnBetAmountUpdated(object[] Amount)
		{
			// Amount[0] must be a boxed long; unboxing a boxed int throws InvalidCastException.
			long currentBetAmount = (long)Amount [0];
			if (OnBetAmountUpdatedEvent != null) {
				OnBetAmountUpdatedEvent.Invoke (currentBetAmount);
			}
		}
	}
}
