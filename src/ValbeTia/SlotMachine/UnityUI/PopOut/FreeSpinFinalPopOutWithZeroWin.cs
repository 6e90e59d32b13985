/*
 * Shows one of two child panels at the end of free spins, chosen by whether the win amount passed
 * as the first parameter is zero. Setup wires both panels to forward custom messages and to call
 * PopOutCompleted when their event trigger completes, then hides both. PreActiveSetup stores the
 * amount and prepares only the matching panel, and Active shows that same panel. Because winAmount
 * is the shared state, PreActiveSetup must run before Active.
 */
using ValbeTia.SlotMachine.UnityUI.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class FreeSpinFinalPopOutWithZeroWin : PopOutBase
    {
        [SerializeField]
        private PopOutPanel normalWinPopOutPanel;

        [SerializeField]
        private PopOutPanel zeroWinPopOutPanel;

        private long winAmount;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            normalWinPopOutPanel.Setup(FireCustomMessage, () => { }, parameters);
            normalWinPopOutPanel.EventTriggerReference.completed.AddListener(PopOutCompleted);
            zeroWinPopOutPanel.Setup(FireCustomMessage, () => { }, parameters);
            zeroWinPopOutPanel.EventTriggerReference.completed.AddListener(PopOutCompleted);

            zeroWinPopOutPanel.gameObject.SetActive(false);
            normalWinPopOutPanel.gameObject.SetActive(false);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // parameters[0] must hold a boxed long; a boxed int would throw InvalidCastException
            // when unboxed here.
            winAmount = (long)parameters[0];

            if (winAmount == 0)
            {
                zeroWinPopOutPanel.PreActiveSetup(parameters);
            }
            else
            {
                normalWinPopOutPanel.PreActiveSetup(parameters);
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            if (winAmount == 0)
            {
                zeroWinPopOutPanel.gameObject.SetActive(true);
                zeroWinPopOutPanel.Active();
            }
            else
            {
                normalWinPopOutPanel.gameObject.SetActive(true);
                normalWinPopOutPanel.Active();
            }
        }

        private void PopOutCompleted()
        {
            Completed();
            // Both panels are hidden, whichever one was shown, so the next showing starts with
            // neither visible.
            zeroWinPopOutPanel.gameObject.SetActive(false);
            normalWinPopOutPanel.gameObject.SetActive(false);
        }
    }
}
