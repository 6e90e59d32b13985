/*
 * Runs the jackpot wheel mini game: each activation resets the result holders, takes the winning
 * type from JackpotData, picks a spin count and builds one wheel target per spin. SpinWheel spins
 * toward the current target; the wheel's finish event highlights that target's result holder and
 * advances the index, and after the last spin OnFinishJackpotGame fires. The winning type lands on
 * exactly three spins, always including the last, and every other spin shows a losing type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
	public class Room4600JackpotPopOut : PopOutPanel 
	{
		[Range(3, 10)]
		[SerializeField]
		private int m_MinAmountOfSpins = 0;

		[Range(3, 10)]
		[SerializeField]
		private int m_MaxAmountOfSpins = 0;

		[VisibleOnly]
		[SerializeField]
		private int[] m_DisplayTargets = null;
		public UnityEngine.Events.UnityEvent OnFinishJackpotGame;
		[SerializeField]
		private JackpotSpinningWheelBody m_SpinningWheel;
		public Button SpinWheelButton;

		/// <summary>
		/// Static, so shared by every instance; ExecutePreActiveSetup sets it back to 0 each time
		/// the popup opens.
		/// </summary>
		private static int s_Index = -1;
		[VisibleOnly]
		[SerializeField]
		private int m_WinningType = -1;
		[VisibleOnly]
		[SerializeField]
		private int m_AmountOfSpins = -1;
		private Dictionary<int, int> m_FakeTargets;

		public Room4600JackpotResultHighlight[] AllResultHolder = new Room4600JackpotResultHighlight[4];

		protected override void ExecuteSetup (object[] parameters)
		{
			base.ExecuteSetup (parameters);

			if (m_SpinningWheel == null) {
				m_SpinningWheel = FindObjectOfType<JackpotSpinningWheelBody> ();
			}
			m_SpinningWheel.EventHolder.OnBeginSpinEvent.AddListener (OnBeginSpin);
			m_SpinningWheel.EventHolder.OnFinishSpinningEvent.AddListener (OnFinishSpin);
		}

		protected override void ExecutePreActiveSetup (object[] parameters)
		{
			s_Index = 0;
			base.ExecutePreActiveSetup (parameters);
			// Reset jackpot target
			ResetPopOut ();

			SlotDataController.JackpotData data = (SlotDataController.JackpotData)parameters [0];
			m_WinningType = data.type;
			// Int Range excludes the upper bound, hence +1 so the maximum spin count can be
			// chosen.
			m_AmountOfSpins = UnityEngine.Random.Range (m_MinAmountOfSpins,m_MaxAmountOfSpins+1);
			// Three losing types, each shown at most twice, leave room for at most six fakes.
			m_AmountOfSpins = Mathf.Min (m_AmountOfSpins, 3 + 3 * 2);
			SetDisplayTarget ();			
		}
		public void ResetPopOut()
		{
			m_DisplayTargets = null;
			m_FakeTargets = null;
			foreach (Room4600JackpotResultHighlight result in AllResultHolder) {
				result.Reset ();
			}
		}
		void SetDisplayTarget ()
		{
			m_DisplayTargets = new int[m_AmountOfSpins];
			// Fakes fill all but three spins: 5 spins give 2 fakes at indices 0 to 3, e.g. winning
			// type 1 with fakes {0:2, 2:0} yields [2, 1, 0, 1, 1]. At 3 spins or fewer no fakes
			// are made.
			int randomMiddlePosition = m_AmountOfSpins - 3;
			if (randomMiddlePosition > 0) { //If not trivial to setup middle result.	
				m_FakeTargets = new Dictionary<int, int>();
				RecursiveChooseFakeTargets (randomMiddlePosition);
			}
			for (int i = 0; i < m_AmountOfSpins; i++) {
				if (m_FakeTargets != null && m_FakeTargets.ContainsKey (i)) {
					m_DisplayTargets [i] = m_FakeTargets [i];
				} 
				else  { 
					m_DisplayTargets [i] = m_WinningType;
				}
			}
		}
		void RecursiveChooseFakeTargets(int AmountOfFakeTargets)
		{
			if (m_FakeTargets.Count >= AmountOfFakeTargets) {
				return;
			}
			// Upper bound excluded, so the last spin is never a fake; each draw, accepted or not,
			// recurses, so call depth grows with the number of draws.
			int RandomIndex = UnityEngine.Random.Range (0, m_AmountOfSpins-1);
			// Types 0 to 3, one per AllResultHolder entry.
			int WinningType = UnityEngine.Random.Range (0, 4);
			int sameResults = 0;
			foreach (KeyValuePair<int,int> kvp in m_FakeTargets) {
				if (kvp.Value == WinningType) 
					sameResults++;
			}
			// Make sure the index is empty, not the same with true winning type and not already used twice. 
			if (!m_FakeTargets.ContainsKey (RandomIndex) && WinningType != m_WinningType && sameResults < 2) {
				m_FakeTargets.Add (RandomIndex, WinningType);
				RecursiveChooseFakeTargets (AmountOfFakeTargets);
			} 
			else {
				RecursiveChooseFakeTargets (AmountOfFakeTargets);
			}
		}
		void OnBeginSpin()
		{
			SpinWheelButton.interactable = false;
		}
		#region OnFinishSpin
		void OnFinishSpin ()
		{
			SpinWheelButton.interactable = true;
			// Holders are indexed by type; a holder receives at most three highlights, one per
			// winning spin, since losing types appear at most twice.
			AllResultHolder[m_DisplayTargets[s_Index]].OnHighLight();
			s_Index++;
			if (s_Index >= m_DisplayTargets.Length) {
				if (OnFinishJackpotGame != null)
					OnFinishJackpotGame.Invoke ();
			}
		}
		#endregion

		public void SpinWheel()
		{
			if (s_Index >= m_DisplayTargets.Length){//DO nothing if has finished
				return;
			}
			m_SpinningWheel.BeginSpin (m_DisplayTargets [s_Index]);		
		}
	}
}
