/*
 * Picks at most one god per spin from the result board and plays its appear or disappear events
 * when the reels start spinning. ExecuteResult saves the previous god, then scans for the first
 * cell whose symbol matches a GodProperties trigger id. On Spinning, ExecuteStateChange hides the
 * previous god and shows the new one. The new god's reel presenter gets a pre-present delay equal
 * to the previous god's disappear duration, so its reel feature waits for the hide. Spinning is
 * reported complete either at once or by the appear coroutine after godAppearPresentDuration, and
 * ClearPresentation lets outside code hide the current god and forget both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Reel.SubFeature; 
using ValbeTia.SlotMachine.UnityUI.Service.Room4501;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4501
{
    public class Room4501GodsReelPresenter : ReelResultPresentExecutor
    {
        public enum GodType
        {
            None,

            Zeus,
            Poseidon,
            Hades
        }

        /// <summary>
        /// Per-god settings. GetGodProperties finds the entry by godType, so every god that can be
        /// presented or hidden needs an entry.
        /// </summary>
        [System.Serializable]
        public class GodProperties
        {
            public GodType godType;
            public int triggerSymbolId;
            public float godAppearPresentDuration;
            public float godDisapearPresentDuration;
            public float reelFeaturePresentDuration;

            [HideInInspector]
            public bool presentStarted;
            [HideInInspector]
            public IEnumerator presentationFunction;
        }
        /// <summary>
        /// This class invokes only the Appear and Disapear events of each god.
        /// </summary>
        [System.Serializable]
        public class TriggerEvent
        {
            public UnityEvent onZeusAppear;
            public UnityEvent onZeusReelPresentStarted;
            public UnityEvent onZeusReelPresentEnded;
            public UnityEvent onZeusDisapear;
            
            public UnityEvent onPoseidonAppear;
            public UnityEvent onPoseidonReelPresentStarted;
            public UnityEvent onPoseidonReelPresentEnded;
            public UnityEvent onPoseidonDisapear;
             
            public UnityEvent onHadesAppear;
            public UnityEvent onHadesReelPresentStarted;
            public UnityEvent onHadesReelPresentEnded;
            public UnityEvent onHadesDisapear;
        }

        [SerializeField]
        private List<GodProperties> godPropertieses;
        [SerializeField]
        private TriggerEvent triggerEvent;

        /// <summary>
        /// Per-god reel presenters whose pre-present delays are reset and set on every Spinning
        /// change.
        /// </summary>
        [SerializeField]
        private ExtraWildReelPresentor zeusPresenter;
        [SerializeField]
        private ExtraWildReelPresentor poseidonPresenter;
        [SerializeField]
        private SymbolSwitcherReelPresentor hadesPresenter;

        /// <summary>
        /// True when the latest result contains any god trigger symbol.
        /// </summary>
        private bool hasGodPresentation;
        private GodType presentingGodType;
        /// <summary>
        /// Value of presentingGodType from before the latest scan; when not None, a hide runs on
        /// the next Spinning change.
        /// </summary>
        private GodType previousPresentedGodType;
        private List<int> godIds;
        private bool isFreeSpinExit; 

        /// <summary>
        /// Plays a disappear only while a god is presented. Resetting previousPresentedGodType to
        /// None keeps the next Spinning change from playing a second hide of the same god.
        /// </summary>
        public void ClearPresentation()
        {
            if (hasGodPresentation)
            {
                PerformGodDisapearPresentation(presentingGodType);
                hasGodPresentation = false;
                previousPresentedGodType = GodType.None;
                presentingGodType = GodType.None;
            }
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            godIds = new List<int>();
            for (int i = 0; i < godPropertieses.Count; ++i)
            {
                godIds.Add(godPropertieses[i].triggerSymbolId);
            }
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            
        }
        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Must be copied before the scan, because the out argument overwrites
            // presentingGodType on every checked cell.
            previousPresentedGodType = presentingGodType;
            int[][] Board = presentProperties.resultData[0].symbolIds;
            hasGodPresentation = false;
            // The outer condition stops after the reel holding the first match, and break leaves
            // that reel. With triggers on reel 1 row 2 and reel 3 row 0, only reel 1's god is
            // chosen. With no match, presentingGodType ends as None.
            for (int i = 0; i < Board.Length && !hasGodPresentation; ++i)
            {
                for (int j = 0; j < Board[i].Length; ++j)
                {
                    if (HasGodFeatureInvolved(Board[i][j], out presentingGodType))
                    {
                        hasGodPresentation = true;
                        break;
                    }
                }
            }
        }

        protected override bool IsPresentationValid()
        {
            return hasGodPresentation;
        }

        /// <summary>
        /// Example: previous god Zeus with disappear 1.0 s, new god Hades with appear 2.0 s. Hades'
        /// presenter is delayed 1.0 s, Zeus hides now, onHadesAppear fires at 1.0 s and Spinning
        /// completes at 3.0 s. The same god on two results in a row is hidden and shown again.
        /// </summary>
        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState != ExecutorState.Spinning)
            {
                StateExecuteCompleted(targetState);
                return;
            }
            // Zeroing all three delays first means only this spin's new god carries a delay.
            ResetAllPrePresentDuration();
            float apearDuration = 0;

            if (previousPresentedGodType != GodType.None)
            {
                if (hasGodPresentation)
                {
                    apearDuration = GetGodProperties(previousPresentedGodType).godDisapearPresentDuration;
                    SetPrePresentDuration(presentingGodType, apearDuration);
                    StartCoroutine(PreviousGodHidePresentation(previousPresentedGodType));
                }
                else
                {
                    // With no new god the hide still plays, but completion does not wait for it.
                    PerformGodDisapearPresentation(previousPresentedGodType);
                    // Completion is reported here once, and the method returns before the else
                    // branch below.
                    StateExecuteCompleted(ExecutorState.Spinning);
                    return;
                }
            }
            if (hasGodPresentation)
            {
                StartCoroutine(PerformGodPresentation(presentingGodType, apearDuration));
            }
            else
            {
                StateExecuteCompleted(ExecutorState.Spinning);
            }
        }

        protected override void ExecuteSkip()
        {

        }
        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Spinning };
        }

        #region Helper
        /// <summary>
        /// Linear search by trigger id; when two entries share an id, the first wins. Gives None
        /// and false when nothing matches.
        /// </summary>
        bool HasGodFeatureInvolved(int symbolIds, out GodType godType)
        {
            for (int i = 0; i < godPropertieses.Count; ++i)
            {
                if (godPropertieses[i].triggerSymbolId == symbolIds)
                {
                    godType = godPropertieses[i].godType;
                    return true;
                }
            }
            godType = GodType.None;
            return false;
        }  
        void SpiningPresentationCompleted()
        {
            StateExecuteCompleted(ExecutorState.Spinning);
        }

        GodProperties GetGodProperties(GodType targetGodType)
        {
            return godPropertieses.Find(x => x.godType == targetGodType);
        }

        /// <summary>
        /// Waits preDelay, then starts the chosen god's appear coroutine. GodType.None starts
        /// nothing.
        /// </summary>
        IEnumerator PerformGodPresentation(GodType targetGodType, float preDelay)
        {
            yield return new WaitForSeconds(preDelay);
            if (targetGodType == GodType.Zeus)
            {
                StartCoroutine(ZeusPresentation());
            }
            else if (targetGodType == GodType.Poseidon)
            {
                StartCoroutine(PoseidonPresentation());
            }
            else if (targetGodType == GodType.Hades)
            {
                StartCoroutine(HadesPresentation());
            }
        }
        void PerformGodDisapearPresentation(GodType targetGodType)
        {
            if (targetGodType == GodType.Zeus)
            {
                StartCoroutine(ZeusDisapearPresentation());
            }
            else if (targetGodType == GodType.Poseidon)
            {
                StartCoroutine(PoseidonDisapearPresentation());
            }
            else if (targetGodType == GodType.Hades)
            {
                StartCoroutine(HadesDisapearPresentation());
            }
        }

        /// <summary>
        /// Each appear coroutine reports Spinning complete after its appear duration; the disappear
        /// coroutines report nothing.
        /// </summary>
        IEnumerator ZeusPresentation()
        {
            var targetProp = GetGodProperties(GodType.Zeus);
            triggerEvent.onZeusAppear.Invoke();
            yield return new WaitForSeconds(targetProp.godAppearPresentDuration);
            SpiningPresentationCompleted();
        }

        IEnumerator ZeusDisapearPresentation()
        {
            var targetProp = GetGodProperties(GodType.Zeus);

            triggerEvent.onZeusDisapear.Invoke();
            yield return new WaitForSeconds(targetProp.godDisapearPresentDuration);
        }

        IEnumerator PoseidonPresentation()
        {
            var targetProp = GetGodProperties(GodType.Poseidon);
            triggerEvent.onPoseidonAppear.Invoke();
            yield return new WaitForSeconds(targetProp.godAppearPresentDuration);
            SpiningPresentationCompleted();
        }

        IEnumerator PoseidonDisapearPresentation()
        {
            var targetProp = GetGodProperties(GodType.Poseidon);

            triggerEvent.onPoseidonDisapear.Invoke();
            yield return new WaitForSeconds(targetProp.godDisapearPresentDuration);
        }

        IEnumerator HadesPresentation()
        {
            var targetProp = GetGodProperties(GodType.Hades);
            triggerEvent.onHadesAppear.Invoke();
            yield return new WaitForSeconds(targetProp.godAppearPresentDuration);
            SpiningPresentationCompleted();
        }

        IEnumerator HadesDisapearPresentation()
        {
            var targetProp = GetGodProperties(GodType.Hades);

            triggerEvent.onHadesDisapear.Invoke();
            yield return new WaitForSeconds(targetProp.godDisapearPresentDuration);
        }

        /// <summary>
        /// Starts the god's disappear coroutine. The new god's wait comes from preDelay in
        /// PerformGodPresentation, not from this coroutine.
        /// </summary>
        IEnumerator PreviousGodHidePresentation(GodType targetGodType)
        {
            var godProp = GetGodProperties(targetGodType);
            PerformGodDisapearPresentation(targetGodType);
            yield return new WaitForSeconds(godProp.godDisapearPresentDuration); 
        }

        void ResetAllPrePresentDuration()
        {
            zeusPresenter.SetPrePresentDelay(0);
            poseidonPresenter.SetPrePresentDelay(0);
            hadesPresenter.SetPrePresentDelay(0);
        }

        void SetPrePresentDuration(GodType targetGodType, float duration)
        {
            if (targetGodType == GodType.Zeus)
            {
                zeusPresenter.SetPrePresentDelay(duration);
            }
            else if (targetGodType == GodType.Poseidon)
            {
                poseidonPresenter.SetPrePresentDelay(duration);
            }
            else if (targetGodType == GodType.Hades)
            {
                hadesPresenter.SetPrePresentDelay(duration);
            }
        }
        #endregion //Helper
    }
}
