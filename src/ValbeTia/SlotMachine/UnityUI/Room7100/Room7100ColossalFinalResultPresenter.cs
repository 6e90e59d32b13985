/*
 * Decides the closing step of the colossal reel feature after each spin. On its first
 * pre-presentation call, it asks the reel presenter whether the login resumed a colossal state; if
 * so, completion waits until the reel panel's continue button is clicked. Otherwise, when the
 * feature has triggered and no respins remain, it runs the final calculation and reports
 * completion once that finishes.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100ColossalFinalResultPresenter : CustomResultPresentCandidate
    {
        [SerializeField] private SlotMachineController smc;
        [SerializeField] private Room7100ColossalReelPresenter reelPresenter;

        private bool firstCheckBool;
        private bool loginFromExistColossal;

        private void Awake()
        {
            if (smc == null)
            {
                smc = FindObjectOfType<SlotMachineController>();
            }
            
            reelPresenter.eventTrigger.onContinueButtonClicked.AddListener(ReelPresentPanelContinueButtonClicked);
        }

        protected override void ExecutePrePresentation()
        {
            // Only the first call asks, so the login check runs once per component lifetime.
            if (!firstCheckBool)
            {
                loginFromExistColossal = reelPresenter.OnLoggedInChecking();
            }

            firstCheckBool = true;
        }

        protected override void ExecutePresentation()
        {
            if (loginFromExistColossal)
            {
                // Completion comes later, from ReelPresentPanelContinueButtonClicked.
                return;
            }
            if (reelPresenter.Triggered && smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0)
            {
                reelPresenter.DoFinalCalculation(NotifyPresentationCompleted);
            }
            else
            {
                NotifyPresentationCompleted();
            }
        }

        protected override bool IsPresentationAvailable()
        {
            return loginFromExistColossal || reelPresenter.Triggered;
        }

        private void ReelPresentPanelContinueButtonClicked()
        {
            if (!loginFromExistColossal)
            {
                return;
            }

            // Clearing the flag sends later presentations down the normal path; completion is then
            // reported half a second after the click.
            loginFromExistColossal = false;

            this.DelayCall(0.5f, NotifyPresentationCompleted);
        }
    }
}
