/*
 * Lists play bar events: login, default spec, layout switching, spin requests and auto-spin;
 * result display, lines, pop-outs and special spins; then crucial events, bet changes and display
 * state changes.
 */
using SimpleJSON;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    public enum EventType
    {
        LoginSucced,
        ApplyDefaultSpec,
        SwitchLayoutRequested,
        LayoutSwitched,
        SpinRequestSent,
        AutoSpinStarted,
        AutoSpinCountUpdated,
        AutoSpinStopRequested,
        AutoSpinEnded,

        /// <summary>
        /// ReceivedSpinResult is 9, since members number implicitly from LoginSucced 0.
        /// </summary>
        ReceivedSpinResult,
        ReelReusltDisplayFinished,
        ReelResultDisplayMatured,
        ReelResultSkipRequested,
        LineStartedShowing,
        PopOutConfirmedToTrigger,
        PopOutCompleted,
        SpecialSpinSpinSetup,
        SpecialSpinCleanUp,

        CrucialEventDetected,
        BetAmountUpdated,

        ReelSpinStarted,
        ReelStartedToPresentResult,

        SpecialSpinRetrigger,
        ReelResultDisplayStateChanged,
        ResultPresentationSkipEnabilitySetted,
    }
}
