/*
 * Names slot machine events grouped by prefix: Generic for game-wide changes, Spin for spin
 * requests, reel and win line presentation, plus single settings, jackpot, free spin and bet info
 * events.
 */
namespace ValbeTia.SlotMachine.UnityUI
{
    public enum SlotMachineEvent
    {
        Generic_Awaked,
        Generic_LoggedIn,
        Generic_AppliedDefaultSepcs,
        Generic_SwitchLayout,

        /// <summary>
        /// Spin members start at 4, after the four Generic ones above.
        /// </summary>
        Spin_SpinRequested,
        Spin_SpinResultRetrieved,
        Spin_Generic_AutoSpinStarted,
        Spin_Generic_AutoSpinCountUpdated,
        Spin_Generic_AutoSpinStopped,
        Spin_Reel_StartedSpin,
        Spin_Reel_ResultPresentStarted,
        Spin_Reel_ResultPresentEnded,
        Spin_ResultPresentMatured,
        Spin_WinLine_ResultPresentStarted,
        Spin_WinLine_ResultPresentEnded,

        /// <summary>
        /// Generic_TotalBetAmountUpdated is 15, as members number implicitly from Generic_Awaked 0;
        /// inserting a member anywhere above shifts every later number.
        /// </summary>
        Generic_TotalBetAmountUpdated,
        Generic_EnterCrucialMode,
        Generic_ExitCrucialMode,
        SettingPanel_FastSpinUpdated,
        Jackpot_JackpotStatusUpdated,
        Generic_CoinsBalanceUpdated,
        Spin_WinLine_LineShown,
        Generic_PopOutPanelShowed,
        Generic_PopOutPanelHided,
        Generic_AvailableBetAmountsSetted,
        Generic_TopBarButtonClicked,
        Generic_FreeSpinStarted,
        Generic_FreeSpinEnded,
        Spin_WinLine_ShowAllWinLine,
        Generic_CoinsLoopDurationUpdated,
        Generic_ExitGameRequested,
        Generic_CrucialEventTriggered,
        Generic_SkipReelPresentationRequested,
        Generic_CrucialEventDetected,
        Generic_CleanUpCalled,
        Generic_MDataUpdated,
        Generic_ReSpin_Started,
        Generic_ReSpin_Ended,
        Generic_Respin_PostLastRespin,
        FreeSpin_FreeSpinBetIdentifierUpdated,
        Generic_PlayerUpdatedTotalLineBet,
        BetInfoPanel_SingleWinLineShown,

        /// <summary>
        /// Generic_LoadingCompleted is 42, the highest value.
        /// </summary>
        Generic_LoadingCompleted
    }
}
