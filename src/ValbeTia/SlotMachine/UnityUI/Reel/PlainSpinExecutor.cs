/*
 * Starts every reel at its current speed and reports the spin as complete at the end of the frame.
 * It reports no reel maturity.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class PlainSpinExecutor : ReelSpinExecutor
    {
        protected override void ExecuteSpinReels(SpinVariant variant, ReelObject[] reelObjects)
        {
            for (int i = 0; i < reelObjects.Length; i++)
            {
                reelObjects[i].StartSpin();
            }

            SpinCompleted();
        }

        protected override void ExecuteSkipExecution()
        {
        }

        public override float GetSpinSpeed()
        {
            // Needs a prior spin with at least one reel, since reelObjects is set by SpinReel.
            return reelObjects[0].spinSpeed;
        }

        public override void ForceMaturizeReelExecution(ReelObject reelObject)
        {

        }
    }
}
