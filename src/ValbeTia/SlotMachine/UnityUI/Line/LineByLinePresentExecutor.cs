/*
 * Plays back the line renderers produced for each reel set as a timed sequence of steps chosen per
 * present variant. HandleGeneratedLines looks up the step list configured for the variant and
 * starts one sequencing coroutine per reel set. Each sequence runs its steps in order, waiting for
 * each step's own coroutine to finish before starting the next. Every started coroutine is
 * recorded in one shared list so that ClearCoroutines can stop the whole presentation at once.
 * When every reel set's sequence has finished, PresentCompleted is called once and all tracked
 * coroutines are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VM.Utill;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /*
     * Execute present theses result one by one:
     * win line presentation
     * scatter
     */
    public class LineByLinePresentExecutor : LineRendererPresentExecutor
    {
        /// <summary>
        /// Step kinds a variant can list; ExecuteAction maps each one to a single coroutine and
        /// waits for it to end.
        /// </summary>
        public enum ActionIdentifier
        {
            ShowAllLine,
            WaitForInterval, 
            ShowLineOneByOneOnce ,
            /// <summary>
            /// This step loops with no end, so steps after it never run and its reel set never
            /// counts as completed; it stops only through ClearCoroutines.
            /// </summary>
            ShowLineOneByeOneLooping ,
            ShowAllLineCompleteCycle,
            WaitForAliveTime
        }
        
        [Serializable]
        public class ActionGroupVriant
        {
            /// <summary>
            /// GetActionProperties returns the first entry whose key matches, so a later entry with
            /// the same key is ignored.
            /// </summary>
            public LinePresentVariant variantKey;
            public ActionIdentifier[] actionIdentifiers;
        }

        /// <summary>
        /// Seconds a line, or all lines together, stay visible; WaitForAliveTime also waits this
        /// long on its own.
        /// </summary>
        [SerializeField] private float lineAliveTime;
        /// <summary>
        /// Seconds of pause after a line is hidden before the next is shown; WaitForInterval also
        /// waits this long on its own.
        /// </summary>
        [SerializeField] private float showNextLineInterval;
        
        
        private List<LineRenderer>[] generatedLineRenderers;
        [SerializeField] private ActionGroupVriant[] actionPropertieses;
        private List<GenericActionListExecutor.ActionProperties> actionList;
        /// <summary>
        /// Holds both the per-reel-set sequence coroutines and each step's coroutine, so
        /// ClearCoroutines stops all of them.
        /// </summary>
        private List<Coroutine> executingCoroutine;
        
        /// <summary>
        /// Number of reel sets expected to report completion, compared against
        /// reelSetActionCompletedCount.
        /// </summary>
        private int executedReelSetCount;
        private int reelSetActionCompletedCount;
        
        
        protected override void Awake(){
            base.Awake();
            // Created here because ClearCoroutines, which runs at the start of
            // HandleGeneratedLines, iterates this list.
            executingCoroutine = new List<Coroutine>();
        }

        
      
        protected override void HandleGeneratedLines(List<LineRenderer>[] generatedLineRenderers, LinePresentVariant variant)
        {
            this.generatedLineRenderers = generatedLineRenderers;
            
            reelSetActionCompletedCount = 0;
            executedReelSetCount = generatedLineRenderers.Length;

            // Stops any earlier presentation's coroutines before new ones are added, so old
            // sequences cannot reach OnReelSetActionCompleted and skew the new count.
            ClearCoroutines();

            // Null when no entry matches; each sequence then runs no steps and reports completion
            // straight away.
            var variantProp = GetActionProperties(variant);
            
            // With zero reel sets no sequence starts, so OnReelSetActionCompleted is not reached
            // from here.
            for (int i = 0; i < generatedLineRenderers.Length; i++)
            {
                executingCoroutine.Add(StartCoroutine(ExecuteAction(i, variantProp)));
            }

        }

        protected override void StopExecutePresentResult()
        {
            base.StopExecutePresentResult();
            ClearCoroutines();
        }

        private void SetIndividualLineActiveAction(int reelSetIndex, int targetedIndex, bool toActive)
        {
            SetLineActive(reelSetIndex, targetedIndex, toActive);
        }

        private void SetAllLineActiveAction(int reelSetIndex, bool toActive)
        {
            SetAllGeneratedLinesActive(reelSetIndex, toActive);
        }
        
        
        
        
        private ActionGroupVriant GetActionProperties(LinePresentVariant targetVariant)
        {
            for (var i = 0; i < actionPropertieses.Length; i++)
            {
                if (actionPropertieses[i].variantKey == targetVariant)
                {
                    return actionPropertieses[i];
                }
            }

            return null;
        }
 

        private IEnumerator ExecuteAction(int reelSetIndex, ActionGroupVriant variantProp)
        {
            // The null check lets a missing variant entry fall through to completion instead of
            // throwing.
            for (int i = 0; variantProp != null && i < variantProp.actionIdentifiers.Length; i++)
            {
                
                Coroutine targetCoroutine = null;
                
                if (variantProp.actionIdentifiers[i] == ActionIdentifier.ShowAllLine)
                {
                    targetCoroutine = StartCoroutine(ShowAllLineCo(reelSetIndex));
                }
                else if (variantProp.actionIdentifiers[i] == ActionIdentifier.ShowAllLineCompleteCycle)
                {
                    targetCoroutine = StartCoroutine(ShowAllLineCompleteCycleCo(reelSetIndex));
                }
                else if (variantProp.actionIdentifiers[i] == ActionIdentifier.ShowLineOneByeOneLooping)
                {
                    targetCoroutine = StartCoroutine(ShowLineOneByOneLoopingCo(reelSetIndex));
                }
                else if (variantProp.actionIdentifiers[i] == ActionIdentifier.ShowLineOneByOneOnce)
                {
                    targetCoroutine = StartCoroutine(ShowLineOneByOneOnceCo(reelSetIndex));
                }
                else if (variantProp.actionIdentifiers[i] == ActionIdentifier.WaitForAliveTime)
                {
                    targetCoroutine = StartCoroutine(WaitForAliveTimeCo());
                }
                else if (variantProp.actionIdentifiers[i] == ActionIdentifier.WaitForInterval)
                {
                    targetCoroutine = StartCoroutine(WaitForIntervalCo());
                }
                
               

                
                // An unmatched identifier leaves targetCoroutine null; it is still added,
                // ClearCoroutines skips nulls, and yielding null waits a single frame.
                executingCoroutine.Add(targetCoroutine);
                // Yielding a Coroutine suspends this sequence until that step ends, which keeps
                // the steps strictly in order.
                yield return targetCoroutine;
            }
            
            OnReelSetActionCompleted();
        }

     

        private void OnReelSetActionCompleted()
        {
            reelSetActionCompletedCount++;

            // For example, with three reel sets the third completion reaches 3 >= 3 and triggers
            // PresentCompleted once.
            if (reelSetActionCompletedCount >= executedReelSetCount)
            {
                PresentCompleted();
                // Runs after PresentCompleted and stops any step coroutines still tracked.
                ClearCoroutines();
            }
        }


        private void ClearCoroutines()
        {
            for (int i = 0; i < executingCoroutine.Count; i++)
            {
                if (executingCoroutine[i] != null)
                {
                    StopCoroutine(executingCoroutine[i]);
                }
            }
            
            // Emptying the list keeps already stopped coroutines from being stopped again on the
            // next clear.
            executingCoroutine.Clear();
        }
        

        private IEnumerator WaitForIntervalCo()
        {
            yield return new WaitForSeconds(showNextLineInterval);
        }

        private IEnumerator WaitForAliveTimeCo()
        {
            yield return new WaitForSeconds(lineAliveTime);
        }


        private IEnumerator ShowLineOneByOneOnceCo(int reelSetIndex)
        {
            SetAllWiningScatterHighlight(reelSetIndex,false);

            // Each line is shown for lineAliveTime, hidden, then followed by showNextLineInterval.
            // With 3 lines, lineAliveTime 1 and an interval of 0.5, the step lasts 3 × 1.5 = 4.5
            // seconds, including a pause after the last line. An empty list ends the step at once.
            for (int i = 0; i < generatedLineRenderers[reelSetIndex].Count; i++)
            {
                SetIndividualLineActiveAction(reelSetIndex, i, true);
                yield return new WaitForSeconds(lineAliveTime);
                
                SetIndividualLineActiveAction(reelSetIndex, i, false);
                yield return new WaitForSeconds(showNextLineInterval);
                
            }
        }
        
        private IEnumerator ShowLineOneByOneLoopingCo(int reelSetIndex)
        {
            SetAllWiningScatterHighlight(reelSetIndex,false);

            // Ends the step immediately when there is nothing to cycle, because with an empty list
            // the loop below would spin forever without yielding.
            if (generatedLineRenderers == null || generatedLineRenderers.Length == 0 
                                               || generatedLineRenderers[reelSetIndex].Count == 0)
            {
                yield break;
            }

             while (true)
             {
                 for (int i = 0; i < generatedLineRenderers[reelSetIndex].Count; i++)
                 {
                     SetIndividualLineActiveAction(reelSetIndex, i, true);
                     yield return new WaitForSeconds(lineAliveTime);
                     SetIndividualLineActiveAction(reelSetIndex, i, false);
                     yield return new WaitForSeconds(showNextLineInterval);
                 }
             }

        }
        
        /// <summary>
        /// Unlike ShowAllLineCo, this turns the lines and the scatter highlight back off after
        /// lineAliveTime.
        /// </summary>
        private IEnumerator ShowAllLineCompleteCycleCo(int reelSetIndex)
        {
            SetAllLineActiveAction(reelSetIndex,true);
            SetAllWiningScatterHighlight(reelSetIndex,true);
            
            yield return new WaitForSeconds(lineAliveTime);
            
            SetAllLineActiveAction(reelSetIndex,false);
            SetAllWiningScatterHighlight(reelSetIndex,false);
        }

        private IEnumerator ShowAllLineCo(int reelSetIndex)
        {
            SetAllLineActiveAction(reelSetIndex,true);
            SetAllWiningScatterHighlight(reelSetIndex,true);
            // Leaves the lines and the highlight on and ends after one frame; a later step must
            // hide them.
            yield return null;
        }
        
       
        
    }
}
