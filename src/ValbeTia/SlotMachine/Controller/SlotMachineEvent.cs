/*
 * Static event hub for the slot machine: each delegate type fixes a callback signature, each
 * static event holds its subscribers, and each Do method raises one event with the arguments it
 * was given. Publishers go through the Do methods because a C# event can only be invoked from
 * inside the class that declares it. Every Do method checks for null first, so raising an event
 * that has no subscribers does nothing. The events are static, so a subscriber stays attached
 * until it unsubscribes, and handlers run synchronously, in subscription order, on the caller's
 * thread.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.Controller
{
	/// <summary>
	/// Holds only static members, so every subscriber and publisher shares one set of events.
	/// </summary>
	public class SlotMachineEvent
	{
		public delegate void GeneralHandler();
		public delegate void BooleanHandler(bool isShow);
		public delegate void FreeSpinRemains(int count);
		public delegate void UpdateDisplayHandler(SlotData data);
		public delegate void UpdateUserBalanceHandler();
		public delegate void OnSlotMachineReady(SlotMachineCore currentSlotMachine);
		public delegate void OnGameInfoReady(SlotData.Specification specData);
		public delegate void PopUpHandler(int mode);
		public delegate void WinLineHandler(int winLineCount);
		public delegate void UpdateAutoSpinCountHandler(int count);
		public delegate void CalculateIconPayout(double totalBet);
		/// <summary>
		/// Carries both the mode being left and the mode being entered, so a handler can react to
		/// the transition and not only to the new mode.
		/// </summary>
		public delegate void ChangeGameModeHandler(SlotMachineCore.GameMode currentMode, SlotMachineCore.GameMode enterMode);
		public delegate void SingleWinLineHandler(WinningLine winline);
		public delegate void WinSymbolHandler(WinningSymbol winSymbol);
		/// <summary>
		/// One signature covers a reel starting and a reel stopping, told apart by startSpin, with
		/// reelIndex naming the reel.
		/// </summary>
		public delegate void ReelStatusHandler(bool startSpin, int reelIndex);
		public delegate void SetCanvasGroupInteractable(bool interactable);
		public delegate void PayTableWinningLineIndicatorHandler(WinningLine winline, int symbolName);
		public delegate void ResetPayTableIndicatorHandler();
		public delegate void ReelSpinComplete(int reelIndex);
		/// <summary>
		/// Passes the reel index, the symbol code and the reel multiplier together, so one call
		/// describes one reel's assignment.
		/// </summary>
		public delegate void ReelAssignSymbol(int reelIndex, int symbol, int reelMultiplier);

		/// <summary>
		/// Parameterless notifications. Several events share GeneralHandler, so a handler's
		/// signature does not show which of them it is bound to.
		/// </summary>
		public static event GeneralHandler AllowInstantStop;
		public static event GeneralHandler ReadyToSpin;
		public static event GeneralHandler SpinButtonUnavailable;
		public static event GeneralHandler OnResetDisplayEvent;
		public static event GeneralHandler OnQuickSpinEvent;
		public static event GeneralHandler OnReelClimaxEvent;
		public static event GeneralHandler OnAnimateYetiJackpotEvent;
		public static event GeneralHandler OnAllWinLinePlay;
		public static event GeneralHandler OnRandomSymbol;

		/// <summary>
		/// These four events share UpdateDisplayHandler and each passes a SlotData. Which instance
		/// is passed is decided by the caller of the Do method.
		/// </summary>
		public static event UpdateDisplayHandler UpdateDisplay;
		public static event UpdateDisplayHandler UpdateFreeSpinDisplay;
		public static event UpdateDisplayHandler Ready;
		public static event UpdateDisplayHandler OnWinningEvent;

		public static event OnSlotMachineReady OnSlotMachineReadyEvent;
		public static event OnGameInfoReady OnGameInfoReadyEvent;

		public static event UpdateUserBalanceHandler UpdateUserBalance;
		public static event PopUpHandler ShowEnterFeaturePopUp;
		public static event UpdateAutoSpinCountHandler OnAutoSpinCountChanged;

		/// <summary>
		/// Each of these carries one flag, so the same event is raised with true and again with
		/// false to switch a state on and off.
		/// </summary>
		public static event BooleanHandler OnBigWinEvent;
		public static event BooleanHandler OnInputDisabledEvent;
		public static event BooleanHandler OnHotHotReSpinEvent;
		public static event BooleanHandler OnJackpotEvent;

		public static event FreeSpinRemains OnFreeSpinCountChanged;
		public static event WinLineHandler OnWinLineEvent;
		public static event CalculateIconPayout OnTotalBetChange;
		public static event ChangeGameModeHandler OnGameModeChange;
		public static event ReelStatusHandler OnReelStatusChange;
		public static event SingleWinLineHandler OnSingleWinLinePlay;
		public static event WinSymbolHandler OnWinSymbolPlay;

		public static event SetCanvasGroupInteractable OnSetCanvasGroupInteractable;
		public static event PayTableWinningLineIndicatorHandler OnPayTableWinningLineIndicatorHandler;
		public static event ResetPayTableIndicatorHandler OnResetPayTableIndicatorHandler;
		public static event ReelSpinComplete OnReelSpinComplete;
		public static event ReelAssignSymbol OnReelAssignSymbol;

		/// <summary>
		/// Raises OnFreeSpinCountChanged with the count as given. Every Do method below uses the
		/// same check-then-invoke shape. If one handler throws, the handlers after it are skipped
		/// and the exception reaches the caller.
		/// </summary>
		public static void DoFreeSpinCountChanged(int count)
		{
			if (OnFreeSpinCountChanged != null)
			{
				OnFreeSpinCountChanged(count);
			}
		}
		
		public static void DoSlotMachineReady(SlotMachineCore currentSlotMachine)
		{
			if (OnSlotMachineReadyEvent != null)
			{
				OnSlotMachineReadyEvent(currentSlotMachine);
			}
		}

		public static void DoGameInfoReady(SlotData.Specification specData)
		{
			if (OnGameInfoReadyEvent != null)
			{
				OnGameInfoReadyEvent(specData);
			}
		}

		public static void DoResetDisplayEvent ()
		{
			if (OnResetDisplayEvent != null)
			{
				OnResetDisplayEvent ();
			}
		}

		public static void DoWinLineEvent (int winLineCount)
		{
			if (OnWinLineEvent != null)
			{
				OnWinLineEvent (winLineCount);
			}
		}

		public static void DoReelClimaxEvent ()
		{
			if (OnReelClimaxEvent != null)
			{
				OnReelClimaxEvent();
			}
		}

		public static void DoAnimateYetiJackpotEvent ()
		{
			if (OnAnimateYetiJackpotEvent != null) 
			{
				OnAnimateYetiJackpotEvent();
			}
		}

		public static void DoJackpotEvent (bool isShow)
		{
			if(OnJackpotEvent != null)
			{
				OnJackpotEvent(isShow);
			}
		}

		public static void DoOnHotHotReSpinEvent (bool isShow)
		{
			if (OnHotHotReSpinEvent != null)
			{
				OnHotHotReSpinEvent(isShow);
			}
		}

		public static void DoBigWinEvent (bool isShow)
		{
			if (OnBigWinEvent != null) 
			{
				OnBigWinEvent (isShow);
			}
		}

		public static void DoInputDisabled (bool isShow)
		{
			if (OnInputDisabledEvent != null) 
			{
				OnInputDisabledEvent (isShow);
			}
		}

		public static void DoQuickSpinEvent ()
		{
			if (OnQuickSpinEvent != null)
			{
				OnQuickSpinEvent ();
			}
		}

		public static void DoUpdateAutoSpinCount (int count)
		{
			if (OnAutoSpinCountChanged != null)
			{
				OnAutoSpinCountChanged (count);
			}
		}

		public static void DoUpdateDisplay (SlotData data)
		{
			if (UpdateDisplay != null) 
			{
				UpdateDisplay (data);
			}
		}

		public static void DoUpdateFreeSpinDisplay (SlotData data)
		{
			if (UpdateFreeSpinDisplay != null)
			{
				UpdateFreeSpinDisplay (data);
			}
		}

		public static void DoUpdateBalance ()
		{
			if (UpdateUserBalance != null) 
			{
				UpdateUserBalance ();
			}
		}

		/// <summary>
		/// Raises Ready, passing the data unchanged to each subscriber.
		/// </summary>
		public static void DoReady (SlotData data)
		{
			if (Ready != null) 
			{
				Ready (data);
			}
		}

		public static void DoWinning (SlotData data)
		{
			if (OnWinningEvent != null)
			{
				OnWinningEvent (data);
			}
		}

		/// <summary>
		/// Raises ReadyToSpin, so subscribers to ReadyToSpin are the ones notified from this
		/// spin-end call.
		/// </summary>
		public static void DoSpinEnd ()
		{
			if (ReadyToSpin != null) 
			{
				ReadyToSpin ();
			}
		}

		public static void DoAllowInstantStop ()
		{
			if (AllowInstantStop != null) 
			{
				AllowInstantStop ();
			}
		}

		public static void DoSpinButtonUnavailable ()
		{
			if (SpinButtonUnavailable != null)
			{
				SpinButtonUnavailable ();
			}
		}

		/// <summary>
		/// The mode integer is passed straight through; its meaning is left to the subscribers.
		/// </summary>
		public static void DoShowEnterFeaturePopUp (int _mode)
		{
			if (ShowEnterFeaturePopUp != null)
			{
				ShowEnterFeaturePopUp (_mode);
			}
		}

		public static void DoUpdateTotalBet (double totalBet)
		{
			if (OnTotalBetChange != null)
			{
				OnTotalBetChange (totalBet);
			}
		}

		/// <summary>
		/// Passes the current mode first and the entering mode second, matching
		/// ChangeGameModeHandler's parameter order.
		/// </summary>
		public static void DoUpdateGameMode (SlotMachineCore.GameMode curMode, SlotMachineCore.GameMode enteringMode)
		{
			if (OnGameModeChange != null)
			{
				OnGameModeChange (curMode, enteringMode);
			}
		}


		public static void DoUpdateReelStatus (bool startSpin, int reelIndex)
		{
			if (OnReelStatusChange != null) 
			{
				OnReelStatusChange (startSpin, reelIndex);
			}
		}

		public static void DoUpdateSingleWinLine (WinningLine winLine)
		{
			if (OnSingleWinLinePlay != null)
			{
				OnSingleWinLinePlay (winLine);
			}
		}

		public static void DoUpdateWinningSymbol (WinningSymbol winSymbol)
		{
			if (OnWinSymbolPlay != null)
			{
				OnWinSymbolPlay (winSymbol);
			}
		}

		public static void DoUpdateAllWinLine ()
		{
			if (OnAllWinLinePlay != null)
			{
				OnAllWinLinePlay ();
			}
		}

		public static void DoRandomSymbol ()
		{
			if (OnRandomSymbol != null)
			{
				OnRandomSymbol ();
			}
		}

		public static void DoSetCanvasGroupInteractable (bool interactable)
		{
			if (OnSetCanvasGroupInteractable != null)
			{
				OnSetCanvasGroupInteractable (interactable);
			}				
		}

		/// <summary>
		/// symbolName is an integer code and is forwarded as is, together with the winning line.
		/// </summary>
		public static void DoUpdateWinLinePayTableIndicator (WinningLine winLine, int symbolName)
		{
			if (OnPayTableWinningLineIndicatorHandler != null)
			{
				OnPayTableWinningLineIndicatorHandler (winLine, symbolName);
			}
		}

		public static void DoResetPayTable ()
		{
			if (OnResetPayTableIndicatorHandler != null)
			{
				OnResetPayTableIndicatorHandler ();
			}
		}

		/// <summary>
		/// Forwards the index of the reel whose spin has completed.
		/// </summary>
		public static void DoReelSpinComplete (int index)
		{
			if (OnReelSpinComplete != null) 
			{
				OnReelSpinComplete (index);
			}
		}

		/// <summary>
		/// Argument order is index, symbol, reelMultiplier, the same as the ReelAssignSymbol
		/// delegate.
		/// </summary>
		public static void DoReelAssignSymbol (int index, int symbol, int reelMultiplier)
		{
			if (OnReelAssignSymbol != null)
			{
				OnReelAssignSymbol (index, symbol, reelMultiplier);
			}
		}
	}

}
