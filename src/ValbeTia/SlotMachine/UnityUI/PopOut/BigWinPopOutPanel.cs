/*
 * Big-win popout panel that picks a tier from the win ratio and triggers that tier's state.
 * Pre-active setup reads the ratio and win amount from its parameters, picks the tier with the
 * highest configured ratio not above the win ratio, and passes the amount to SetTargetAmount.
 * Activation then fires the "Active_" trigger for that tier, unless manual firing is enabled, in
 * which case FireActiveCurrentBigWinType is left to another caller.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class BigWinPopOutPanel : EventWinPopOutPanel
    {
        [SerializeField]
        private BinWinProperties[] bigWinPropertieses;
        [SerializeField]
        private bool manualFireBigWinPresentation;

        private float winRatio;
        private long winAmount;
        private BigWinType currentBigWinType;

        protected BinWinProperties[] BigWinPropertieses { get { return bigWinPropertieses; } }
        protected bool ManualFireBigWinPresentation { get { return manualFireBigWinPresentation; } }
        protected float WinRatio { get { return winRatio; } }
        protected long WinAmount { get { return winAmount; } }

        protected override void ExecuteSetup(object[] parameters){
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters){
            base.ExecutePreActiveSetup(parameters);

            // Parameter 0 must be a boxed float and parameter 1 a boxed long; unboxing to any
            // other type throws InvalidCastException.
            winRatio = (float)parameters[0];
            currentBigWinType = IdentifyBigWin(winRatio);
            winAmount = (long)parameters[1];
            SetTargetAmount(winAmount);
        }

        protected override void ExecutePreActive(){
            base.ExecutePreActive();
            ReportState("PreActivePanel/Target:" + currentBigWinType.ToString());
        }

        public void FireActiveCurrentBigWinType(){
            FireActiveBigWinType(currentBigWinType);
        }

        public float GetWinTriggerRatio(BigWinType targetType){
            // Returns the ratio of the first matching entry; with no match it logs an error and
            // returns 0.
            for (int i = 0; i < bigWinPropertieses.Length; ++i){
                if (bigWinPropertieses[i].bigWinType == targetType){
                    return bigWinPropertieses[i].ratio;
                }
            }

            Debug.LogError("Returning default value for big win popout");
            return 0;
        }

        protected override void ExecuteActive(){
            base.ExecuteActive();
            ReportState("ActivePanel/Target:" + currentBigWinType.ToString());
            if (!manualFireBigWinPresentation){
                FireActiveCurrentBigWinType();
            }
        }

        private BigWinType IdentifyBigWin(float ratio)
        {
            // Keeps the largest ratio not above the given ratio, with later entries winning ties;
            // ratios 10 and 25 with a ratio of 30 pick the 25 entry. If no entry qualifies, index
            // stays 0 and the first entry is returned.
            float targetRatio = 0;
            int index=0;
            for (int i = 0; i < bigWinPropertieses.Length; ++i)
            {
                if (ratio >= bigWinPropertieses[i].ratio && bigWinPropertieses[i].ratio >= targetRatio){
                    targetRatio = bigWinPropertieses[i].ratio;
                    index = i;
                }
            }

            return bigWinPropertieses[index].bigWinType;
        }

        protected void FireActiveBigWinType(BigWinType targetBigWin)
        {
            // The trigger name is "Active_" plus the enum name, so the state triggers must be
            // named to match each BigWinType value.
            stateTriggerHandler.TriggerEvent("Active_" + targetBigWin.ToString());
        }

        [Serializable]
        public class BinWinProperties{
            public BigWinType bigWinType;
            public float ratio;
            public float duration;
        }
    }    
}
