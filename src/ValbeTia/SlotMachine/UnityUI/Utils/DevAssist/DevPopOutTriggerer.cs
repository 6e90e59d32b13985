/*
 * Shows a pop-out filled with fixed sample data. Awake sets up the referenced PopOutBase with null
 * arguments. Trigger then activates its GameObject, passes sample data chosen by popOutType to
 * PreActiveSetup, and calls Active. MegaWin passes a float and a long, and the free-spin starter
 * passes a SlotDataController seeded with free-spin counts. The free-spin final passes a long, and
 * each jackpot case passes a JackpotData whose type runs from 3 for Mini down to 0 for Grand.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using System;
using DragonBones;
using static ValbeTia.SlotMachine.UnityUI.CrucialEventConditionChecker;

namespace ValbeTia.SlotMachine.UnityUI.Utils.DevAssist
{
	public class DevPopOutTriggerer : MonoBehaviour
	{
        #region Properties and Member
        static Action<ConditionChecker, float> eoi;
		[SerializeField] PopOutBase itemReference = null;
		[SerializeField] PopOutAction popOutType = PopOutAction.BigWin;
		#endregion

		#region Behaviour One Functions
		void Awake ()
		{
			itemReference.Setup (null, null, null);
		}
		#endregion

		#region Events
		public void Trigger ()
		{
			itemReference.gameObject.SetActive (true);

			// BigWin has no case, so for it Trigger only activates the GameObject, with no
			// PreActiveSetup or Active call.
			switch (popOutType)
			{
				case PopOutAction.MegaWin:
					itemReference.PreActiveSetup (new object[] { 30f, 1234567L });
				itemReference.Active ();
				break;
				case PopOutAction.FreeSpinStarter:
					// Builds a standalone data controller with a no-op condition callback, so the
					// pop-out receives 50 total free spins with 1 already executed.
					var dataController = new SlotDataController ();
				dataController.Setup (false, (ConditionChecker p1, float p2) => { }, this);
				var freeSpinData = new SlotDataController.FreeSpinData ();
				freeSpinData.freeSpinTotalCount = 50;
				freeSpinData.freeSpinExecutedCount = 1;
				dataController.ApplyFreeSpinData (freeSpinData, this);
				itemReference.PreActiveSetup (new object[] { dataController });
				itemReference.Active ();
				break;
				case PopOutAction.FreeSpinFinal:
					itemReference.PreActiveSetup (new object[] { 8003081032L });
				itemReference.Active ();
				break;
				case PopOutAction.JackpotGame_Mini:
					// All four jackpot cases share the same amount and differ only in type.
					var jD = new SlotDataController.JackpotData ();
				jD.amount = 123456789;
				jD.type = 3;
				itemReference.PreActiveSetup (new object[] { jD });
				itemReference.Active ();
				break;
				case PopOutAction.JackpotGame_Minor:
					jD = new SlotDataController.JackpotData ();
				jD.amount = 123456789;
				jD.type = 2;
				itemReference.PreActiveSetup (new object[] { jD });
				itemReference.Active ();
				break;
				case PopOutAction.JackpotGame_Major:
					jD = new SlotDataController.JackpotData ();
				jD.amount = 123456789;
				jD.type = 1;
				itemReference.PreActiveSetup (new object[] { jD });
				itemReference.Active ();
				break;
				case PopOutAction.JackpotGame_Grand:
					jD = new SlotDataController.JackpotData ();
				jD.amount = 123456789;
				jD.type = 0;
				itemReference.PreActiveSetup (new object[] { jD });
				itemReference.Active ();
				break;
			}


		}
		#endregion

		#region Enum
		public enum PopOutAction
		{
			BigWin,
			MegaWin,
			FreeSpinStarter,
			FreeSpinFinal,
			JackpotGame_Mini,
			JackpotGame_Minor,
			JackpotGame_Major,
			JackpotGame_Grand,
		}
		#endregion
	}
}
