// Project class (was missing): the scene's play-bar event script (the concrete PlayBarEventExecutor each play bar carries): the bar's
// controls are locked while a spin plays, the auto-spin count and the stop-auto-spin button follow the auto spin, and
// the bet info panel tells the win lines.

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    /// <summary>
    /// Keeps a play bar in step with the spin cycle, and DoSetup must run before the other hooks.
    /// When a spin request goes out, the controls are disabled and the stop button shown. When the
    /// reel result matures they are enabled again, unless an auto spin is running. The bet info
    /// panel moves between the idle, win-line, win and game-over messages. Auto-spin hooks drive
    /// the stop-auto-spin button, fast spin and the remaining count only when the bar is a
    /// NormalPlayBarInterface.
    /// </summary>
    public class StandardPlayBarEventExecutor : PlayBarEventExecutor
    {
        private PlayBarInterface playBar;
        private NormalPlayBarInterface normalPlayBar;
        /// <summary>
        /// Set by DoAutoSpinStarted and cleared by DoAutoSpinEnded. It keeps controls locked
        /// between the spins of a run.
        /// </summary>
        private bool autoSpining;

        protected override void DoSetup(PlayBarInterface playBarInterface)
        {
            playBar = playBarInterface;
            // Null for any other bar type, so the auto-spin hooks leave such bars unchanged.
            normalPlayBar = playBarInterface as NormalPlayBarInterface;
        }

        protected override void DoLoginSuccess(SlotDataController slotData)
        {
            playBar.ShowBetInfoIdleMessage();
        }

        protected override void DoSpinRequestSent()
        {
            base.DoSpinRequestSent();
            playBar.SetAllInteractableEnable(false);
            playBar.ActivateStopSpinButton();
            playBar.SetStopSpinButtonEnable(true);
        }

        protected override void DoReelResultDisplayMatured()
        {
            // During an auto spin the controls stay disabled. DoAutoSpinEnded enables them again.
            if (!autoSpining)
            {
                playBar.SetAllInteractableEnable(true);
            }
            playBar.ActiveStartSpinButton();
        }

        protected override void DoReelResultDisplayFinish(long winAmount, long totalWin, long accummulatedBetAmount)
        {
            base.DoReelResultDisplayFinish(winAmount, totalWin, accummulatedBetAmount);
            // A total of zero or less shows the game-over message.
            if (totalWin > 0)
            {
                playBar.ShowBetInfoWinRemark();
            }
            else
            {
                playBar.ShowBetInfoGameOverMessage();
            }
        }

        protected override void DoLineStartedShowing(int lineIndex, int coinsWin)
        {
            playBar.ShowBetInfoWinLine(lineIndex, coinsWin);
        }

        protected override void DoAutoSpinStarted()
        {
            base.DoAutoSpinStarted();
            // The flag is set here, so results that mature during the run do not unlock the
            // controls.
            autoSpining = true;
            if (normalPlayBar != null)
            {
                normalPlayBar.SetAllInteractableEnable(false);
                normalPlayBar.SetStopAutoSpinButtonActivate(true);
                normalPlayBar.SetStopAutoSpinButtonEnable(true);
                normalPlayBar.SetFastSpinToggle(true);
            }
        }

        protected override void DoAutoSpinCountUpdated(int remainingCount)
        {
            if (normalPlayBar != null)
            {
                normalPlayBar.SetAutoSpinRemainingCountText(remainingCount);
            }
        }

        protected override void DoAutoSpinStopRequested()
        {
            if (normalPlayBar != null)
            {
                // After a stop is requested the button is disabled, so it cannot be pressed again
                // before DoAutoSpinEnded hides it.
                normalPlayBar.SetStopAutoSpinButtonEnable(false);
            }
        }

        protected override void DoAutoSpinEnded()
        {
            base.DoAutoSpinEnded();
            autoSpining = false;
            if (normalPlayBar != null)
            {
                normalPlayBar.SetStopAutoSpinButtonActivate(false);
                // Controls are enabled again when the run ends, after the flag is cleared.
                normalPlayBar.SetAllInteractableEnable(true);
            }
        }
    }
}
