/*
 * Switches the reel layout between normal and free-spin modes by activating one reel object and
 * handing its ReelController set to reelflowHandler. OnLayoutSwitched ignores its first call and
 * otherwise acts on the layout passed in. For free spins, the controller set is chosen from the
 * wild stage stored in the game's custom data. involvedReelControllers records how many
 * controllers the last switch installed, and GetNumberOfInvolvedReelControllers returns that
 * count.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7600
{
	public class Room7600LayoutSwitcher : MonoBehaviour
	{
		[SerializeField] private ReelFlowHandler reelflowHandler;
		[SerializeField] private Room7600LockReelController lockController;
		[SerializeField] private SlotMachineController smc;
		private int involvedReelControllers;
		/// <summary>
		/// True only while OnLayoutSwitched runs, which lets ReplaceFreeSpinReelControllers tell a
		/// layout switch apart from a direct call.
		/// </summary>
		private bool executeLayoutSwitch;
		private bool skipFirst = true;

		[Header("Normal Mode")]
		[SerializeField] private NormalSpinMode normalSpinMode;

		[Header("Free Mode")]
		[SerializeField] private FreeSpinMode freeSpinMode;

		public void OnLayoutSwitched(object[] parameters)
		{
			if (skipFirst)
			{
				skipFirst = false;
				return;
			}
			executeLayoutSwitch = true;

			// parameters[0] must hold a boxed Layout value; a layout other than FreeSpin or Normal
			// matches no case, and only the flag changes.
			switch ((SlotMachineController.MainLayoutHandler.Layout)parameters[0])
			{
				case SlotMachineController.MainLayoutHandler.Layout.FreeSpin:
					lockController.RefreshLLockReelSetup();
					normalSpinMode.reelObject.SetActive(false);
					freeSpinMode.reelObject.SetActive(true);
					ReplaceFreeSpinReelControllers();
					break;
				case SlotMachineController.MainLayoutHandler.Layout.Normal:
					// Normal mode runs the single controller from normalSpinMode.
					involvedReelControllers = 1;
					freeSpinMode.reelObject.SetActive(false);
					normalSpinMode.reelObject.SetActive(true);
					reelflowHandler.ReplaceReelControllers(new[] { normalSpinMode.reelController });
					reelflowHandler.RefreshSetupForegroundSymbols(true);
					break;
			}

			executeLayoutSwitch = false;

		}

		public void ReplaceFreeSpinReelControllers()
		{
			// Stages 0–1 use set 0 with count 2, stage 2 uses set 1 with count 3, and stages 3–4
			// use set 2 with count 4. Any other stage matches no case, so the controllers and the
			// count stay as they were.
			switch (GetWildStage())
			{
				case 0:
				case 1:
					involvedReelControllers = 2;
					reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[0].reelControllers);
					reelflowHandler.RefreshSetupForegroundSymbols(true);
					break;
				case 2:
					involvedReelControllers = 3;
					if (executeLayoutSwitch)
					{//onlayout execute, 
						reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[1].reelControllers);
						reelflowHandler.RefreshSetupForegroundSymbols(true);
					}
					else
                    {//onloginstop execute, one more reel is last not stop flag will be false
						reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[1].reelControllers,new int[] {2});
						reelflowHandler.RefreshSetupForegroundSymbols(true,new int[] {2});
					}
					break;
				case 3:
				case 4:
					involvedReelControllers = 4;
					if (executeLayoutSwitch)
					{//onlayout execute, 
						reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[2].reelControllers);
						reelflowHandler.RefreshSetupForegroundSymbols(true);
					}
					else
					{//onloginstop execute, one more reel is last not stop flag will be false
						reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[2].reelControllers, new int[] { 3 });
						reelflowHandler.RefreshSetupForegroundSymbols(true, new int[] { 3 });
					}
					break;
			}
		}

		public int GetNumberOfInvolvedReelControllers()
		{
			return involvedReelControllers;
		}

		public int GetWildStage()
		{
			// No custom data counts as stage 0; otherwise the WildState text is read with
			// Int32.Parse, which throws FormatException on non-numeric text.
			if (smc.SlotDataHandler.GetGameData.customData == null)
			{
				return 0;
			}
			return Int32.Parse(smc.SlotDataHandler.GetGameData.customData["WildState"]);
		}
	}

	[Serializable]
	public class NormalSpinMode
	{
		public GameObject reelObject;
		public ReelController reelController;

		public NormalSpinMode(GameObject _reelObject, ReelController _reelController)
		{
			this.reelObject = _reelObject;
			this.reelController = _reelController;
		}
	}

	[Serializable]
	public class FreeSpinMode
	{
		public GameObject reelObject;
		public ReelControllerProperty[] reelControllerProperties;

		public FreeSpinMode(GameObject go, ReelControllerProperty[] _reelControllerProperties)
		{
			this.reelObject = go;
			this.reelControllerProperties = _reelControllerProperties;
		}
	}

	[Serializable]
	public class ReelControllerProperty
	{
		public ReelController[] reelControllers;

		public ReelControllerProperty(ReelController[] _reelController)
		{
			reelControllers = _reelController;
		}
	}
}
