/*
 * Base class for the handlers that react to play-bar events. Setup stores the PlayBarInterface and
 * registers one private handler per event type on a GenericEventHandler, then calls DoSetup.
 * ExecuteEvent passes an event and its object[] parameters to that handler. Each private On method
 * casts the parameters to typed values and calls a protected virtual Do method. Most Do methods
 * are empty hooks, but a few update the interface in the base class: the win-amount presentation
 * duration changes when auto spin starts and ends, the stop spin button is enabled or disabled,
 * and a coroutine clears the win text after a spin request. Setup must run before ExecuteEvent,
 * because eventHandler is created there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    public abstract class PlayBarEventExecutor : MonoBehaviour
    {
        /// <summary>
        /// Duration restored through UpdateBetInfoPanelWinAmountPresentDuration when auto spin
        /// ends.
        /// </summary>
        [SerializeField]
        private float normalSpinBetInfoWinAmountPresentDuration = 4.0f;
        /// <summary>
        /// Shorter duration applied when auto spin starts, so wins are shown for 2 seconds instead
        /// of 4 by default.
        /// </summary>
        [SerializeField]
        private float autoSpinBetInfoWinAmountPresentDuration = 2.0f;
        /// <summary>
        /// Seconds that ExecuteResetAmountWinText waits after a spin request before it clears the
        /// win amount text.
        /// </summary>
        [SerializeField]
        private float postSpinWinAmountAliveDuration = 1.5f;

        private GenericEventHandler eventHandler;
        private PlayBarInterface uiInterface;

        /// <summary>
        /// Handle of the pending win-text reset coroutine; DoSpinRequestSent stops any earlier one
        /// before starting another, and the coroutine sets this to null when it finishes.
        /// </summary>
        private Coroutine winAmountKillCR;

        protected PlayBarEventExecutor()
        {

        }

        public void Setup(PlayBarInterface playBarInterface)
        {
            this.uiInterface = playBarInterface;
            // A new handler is created on every Setup call, so registrations from an earlier call
            // are dropped with the old instance.
            eventHandler = new GenericEventHandler();
            eventHandler.RegisterEvent(EventType.LoginSucced, OnLoginSucced);
            eventHandler.RegisterEvent(EventType.ApplyDefaultSpec, OnApplyDefaultSpec);
            eventHandler.RegisterEvent(EventType.LayoutSwitched, OnLayoutSwitched);

            eventHandler.RegisterEvent(EventType.SpinRequestSent, OnSpinRequestSent);
            eventHandler.RegisterEvent(EventType.AutoSpinStarted, OnAutoSpinStarted);
            eventHandler.RegisterEvent(EventType.AutoSpinCountUpdated, OnAutoSpinCountUpdated);
            eventHandler.RegisterEvent(EventType.AutoSpinStopRequested, OnAutoSpinStopRequested);
            eventHandler.RegisterEvent(EventType.AutoSpinEnded, OnAutoSpinEnded);
            eventHandler.RegisterEvent(EventType.ReceivedSpinResult, OnReceivedSpinResult);

            eventHandler.RegisterEvent(EventType.ReelReusltDisplayFinished, OnReelResultDisplayFinish);
            eventHandler.RegisterEvent(EventType.ReelResultDisplayMatured, OnReelResultDisplayMatured);

            eventHandler.RegisterEvent(EventType.LineStartedShowing, OnLineStartedShowing);

            eventHandler.RegisterEvent(EventType.PopOutConfirmedToTrigger, OnPopOutConfirmedToTrigger);
            eventHandler.RegisterEvent(EventType.PopOutCompleted, OnPopOutCompleted);

            eventHandler.RegisterEvent(EventType.SpecialSpinSpinSetup, OnSpecialSpinSpinSetup);
            eventHandler.RegisterEvent(EventType.SpecialSpinCleanUp, OnSpecialSpinCleanUp);
            eventHandler.RegisterEvent(EventType.CrucialEventDetected, OnCrucialEventDetected);
            eventHandler.RegisterEvent(EventType.ReelResultSkipRequested, OnReelResultSkipRequested);
            eventHandler.RegisterEvent(EventType.BetAmountUpdated, OnBetAmountUpdated);
            eventHandler.RegisterEvent(EventType.ReelSpinStarted, OnReelSpinStarted);
            eventHandler.RegisterEvent(EventType.ReelStartedToPresentResult, OnReelStartedToPresentResult);

            eventHandler.RegisterEvent(EventType.SwitchLayoutRequested, OnSwitchLayoutRequested);
            eventHandler.RegisterEvent(EventType.SpecialSpinRetrigger, OnSpecialSpinRetrigger);
            eventHandler.RegisterEvent(EventType.ReelResultDisplayStateChanged, OnReelResultDisplayStateChanged);
            eventHandler.RegisterEvent(EventType.ResultPresentationSkipEnabilitySetted, OnResultPresentationSkipEnabilitySetted);

            // Called last so an override already sees uiInterface set and every event registered.
            DoSetup(playBarInterface);
        }

        public void ExecuteEvent(EventType eventType, params object[] parameters)
        {
            eventHandler.FireEvent(eventType, parameters);
        }

        #region Event Callbacks

        private void OnLoginSucced(object[] parameters)
        {
            // Each On method reads its parameters by position and casts them, so a missing entry
            // throws IndexOutOfRangeException and a value of the wrong type throws
            // InvalidCastException.
            SlotDataController slotData = (SlotDataController)parameters[0];
            DoLoginSuccess(slotData);
        }

        private void OnApplyDefaultSpec(object[] parameters)
        {
            DoApplyDefaultSpec((DefaultSpec)parameters[0]);
        }

        private void OnSwitchLayoutRequested(object[] parameters)
        {
            // Expects the layout first and the stop-presentation flag second.
            DoSwitchLayoutRequested((SlotMachineController.MainLayoutHandler.Layout)parameters[0], (bool)parameters[1]);
        }
        private void OnLayoutSwitched(object[] parameters)
        {
            DoLayoutSwitched();
        }

        private void OnSpinRequestSent(object[] parameters)
        {
            DoSpinRequestSent();
        }

        private void OnAutoSpinStarted(object[] parameters)
        {
            DoAutoSpinStarted();
        }

        private void OnAutoSpinCountUpdated(object[] parameters)
        {
            DoAutoSpinCountUpdated((int)parameters[0]);
        }

        private void OnAutoSpinStopRequested(object[] parameters)
        {
            DoAutoSpinStopRequested();
        }

        private void OnAutoSpinEnded(object[] parameters)
        {
            DoAutoSpinEnded();
        }

        private void OnReceivedSpinResult(object[] parameters)
        {
            SlotDataController slotData = (SlotDataController)parameters[0];
            DoReceivedSpinResult(slotData);
        }

        private void OnReelStartedToPresentResult(object[] parameters)
        {
            DoReelStartedToPresentResult((bool)parameters[0]);
        }

        private void OnReelResultDisplayFinish(object[] parameters)
        {
            // Expects winAmount, totalWin and the accumulated bet amount, in that order; unboxing
            // needs the exact type, so an int boxed into the array fails here even though it would
            // convert to long.
            DoReelResultDisplayFinish((long)parameters[0], (long)parameters[1], (long)parameters[2]);
        }

        private void OnReelResultDisplayMatured(object[] parameters)
        {
            DoReelResultDisplayMatured();
        }

        private void OnLineStartedShowing(object[] parameters)
        {
            // Expects the line index first and the coins won second.
            DoLineStartedShowing((int)parameters[0], (int)parameters[1]);
        }

        private void OnPopOutConfirmedToTrigger(object[] parameters)
        {
            DoPopOutConfirmedToTrigger((PopOutController.PopOutType)parameters[0]);
        }

        private void OnPopOutCompleted(object[] parameters)
        {
            DoPopOutCompleted((PopOutController.PopOutType)parameters[0]);
        }

        private void OnSpecialSpinSpinSetup(object[] parameters)
        {
            DoSpecialSpinSetup((SlotDataController)parameters[0]);
        }
        private void OnSpecialSpinCleanUp(object[] parameters)
        {
            DoSpecialSpinCleanUp((SlotDataController)parameters[0]);
        }

        private void OnCrucialEventDetected(object[] parameters)
        {
            DoCrucialEventDetected();
        }

        private void OnReelResultSkipRequested(object[] parameters)
        {
            DoReelResultSkipRequested();
        }

        private void OnBetAmountUpdated(object[] parameter)
        {
            DoBetAmountUpdated((long)parameter[0]);
        }

        private void OnReelSpinStarted(object[] parameter)
        {
            DoReelSpinStarted();
        }

        private void OnSpecialSpinRetrigger(object[] parameter)
        {
            DoSpecialSpinRetrigger((SlotDataController)parameter[0]);
        }

        private void OnReelResultDisplayStateChanged(object[] parameter)
        {
            // Expects the target executor state first and the skippable flag second.
            DoReelResultDisplayStateChanged((ReelResultPresentExecutor.ExecutorState)parameter[0], (bool)parameter[1]);
        }

        private void OnResultPresentationSkipEnabilitySetted(object[] parameter)
        {
            DoResultPresentationSkipEnabilitySetted((bool)parameter[0]);
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Override this to add custom behaviour when setup.
        /// </summary>
        protected virtual void DoSetup(PlayBarInterface playBarInterface)
        {
        }

        protected virtual void DoLoginSuccess(SlotDataController slotData)
        {
        }

        protected virtual void DoApplyDefaultSpec(DefaultSpec defaultSpec)
        {
        }

        protected virtual void DoSwitchLayoutRequested(SlotMachineController.MainLayoutHandler.Layout layOut, bool stopPresentation) {
        }
        protected virtual void DoLayoutSwitched()
        {
        }

        protected virtual void DoSpinRequestSent()
        {
            // Any running win presentation is skipped before the pre-spin message is shown, so the
            // message is not overwritten by the old win.
            uiInterface.SkipBetInfoWinAmountPresentation();
            uiInterface.ShowBetInfoPanelPreSpinMessage();
            // The reset is scheduled only when IsBetAmountTextEmpty returns false; restarting the
            // coroutine makes the delay count from the latest spin request.
            if (!uiInterface.IsBetAmountTextEmpty())
            {
                if (winAmountKillCR != null)
                {
                    StopCoroutine(winAmountKillCR);
                }
                winAmountKillCR = StartCoroutine(ExecuteResetAmountWinText());
            }
        }

        protected virtual void DoAutoSpinStarted()
        {
            uiInterface.UpdateBetInfoPanelWinAmountPresentDuration(autoSpinBetInfoWinAmountPresentDuration);
        }

        protected virtual void DoAutoSpinCountUpdated(int remainingCount)
        {
        }

        protected virtual void DoAutoSpinStopRequested()
        {
        }

        protected virtual void DoAutoSpinEnded()
        {
            uiInterface.UpdateBetInfoPanelWinAmountPresentDuration(normalSpinBetInfoWinAmountPresentDuration);
        }

        protected virtual void DoReceivedSpinResult(SlotDataController slotData)
        {
            // A nonzero total win cancels the pending reset so the new win text survives; with
            // TotalWin 0 the coroutine keeps running and clears the text about 1.5 s after the
            // request by default.
            if (slotData.TotalWin != 0)
            {
                if (winAmountKillCR != null)
                {
                    StopCoroutine(winAmountKillCR);
                }
            }
        }

        protected virtual void DoReelStartedToPresentResult(bool skipable)
        {
        }

        protected virtual void DoReelResultDisplayFinish(long winAmount, long totalWin, long accummulatedBetAmount)
        {
            // The stop spin button is disabled once the reel result display has finished.
            uiInterface.SetStopSpinButtonEnable(false);
        }

        protected virtual void DoReelResultDisplayMatured()
        {
        }

        protected virtual void DoLineStartedShowing(int lineIndex, int coinsWin)
        {
        }

        protected virtual void DoPopOutConfirmedToTrigger(PopOutController.PopOutType popOutType)
        {
        }

        protected virtual void DoPopOutCompleted(PopOutController.PopOutType popOutType)
        {
        }

        protected virtual void DoSpecialSpinSetup(SlotDataController slotData)
        {
        }

        protected virtual void DoSpecialSpinCleanUp(SlotDataController slotData)
        {
        }

        protected virtual void DoCrucialEventDetected()
        {
        }

        protected virtual void DoReelResultSkipRequested()
        {
        }

        protected virtual void DoBetAmountUpdated(long amount)
        {
        }

        protected virtual void DoReelSpinStarted()
        {
        }

        protected virtual void DoSpecialSpinRetrigger(SlotDataController slotData)
        {
        }

        protected virtual void DoReelResultDisplayStateChanged(ReelResultPresentExecutor.ExecutorState targetState, bool skippable)
        {
            // The win text is reset only when the target state is Stopped; other states leave it
            // as it is.
            if (targetState == ReelResultPresentExecutor.ExecutorState.Stopped)
            {
                uiInterface.ResetWinAmountText();
            }
        }

        protected virtual void DoResultPresentationSkipEnabilitySetted(bool toEnable)
        {
            // The button is activated only when enabling; disabling leaves it active but not
            // interactable.
            if (toEnable)
            {
                uiInterface.ActivateStopSpinButton();
            }
            uiInterface.SetStopSpinButtonEnable(toEnable);
        }

        private IEnumerator ExecuteResetAmountWinText()
        {
            // WaitForSeconds uses scaled time, so a changed Time.timeScale stretches or shortens
            // this delay.
            yield return new WaitForSeconds(postSpinWinAmountAliveDuration);
            // The reset is skipped while the bet amount text is still sliding, so an animated
            // amount is not cut off.
            if (!uiInterface.IsBetAmountTextSliding())
            {
                uiInterface.ResetWinAmountText();
            }
            // Cleared so later code does not call StopCoroutine on a coroutine that has already
            // finished.
            winAmountKillCR = null;
        }
        #endregion
    }
}
