/*
 * Runs a configurable sequence of steps that present a slot spin result, such as popouts, line
 * displays, delays and custom presentations. ExecutePresentation turns a Variant into a string
 * key, picks the matching ActionPropertiesSet, and GenerateActionList converts each configured
 * step into a coroutine for GenericActionListExecutor, recording which steps are active according
 * to the injected checks. Popout and line coroutines block on completion flags that the host sets
 * through CurrentPopOutCompleted, CurrentLinePresentCompleted or SkipCurrentPresentation. The
 * executor's start and progress callbacks track the running step, notify the host and decide when
 * the result matures, no sooner than minPresentMatureTime after start. Setup must run before
 * anything else, because it stores every callback the other methods call.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using OneSDK;
using OneSDK.Slot;
using ValbeTia.Components;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        /// <summary>
        /// Serializable so the whole step configuration is edited in the Unity inspector as part of
        /// SlotMachineController.
        /// </summary>
        [System.Serializable]
        public class ResultPresentHandler
        {
            /// <summary>
            /// Step sets, one per variant key; ExecutePresentation uses the first set whose
            /// variantKey equals the requested key.
            /// </summary>
            [UnityEngine.SerializeField] private ActionPropertiesSet[] actionPropertieses;
            /// <summary>
            /// Maps a Variant to the key used to find a step set; unmapped variants get its
            /// fallback key.
            /// </summary>
            [UnityEngine.SerializeField] private VariantKeyBindingHandler keyBindingHandler = new VariantKeyBindingHandler();
            /// <summary>
            /// Runs the generated coroutine list in order; Setup connects its start and progress
            /// callbacks to this handler.
            /// </summary>
            [UnityEngine.SerializeField] private GenericActionListExecutor actionListExecutor;
            /// <summary>
            /// Candidates are filtered by PresentGroupKey against the customParameter of the
            /// running CustomPresentation step, and an empty group key matches every step.
            /// </summary>
            [UnityEngine.SerializeField] private CustomResultPresentCandidate[] customPresentCandidates;
            /// <summary>
            /// When true, the first call to ExecutePresentation only selects the Initialize set,
            /// and the host has to call ExecuteCurrentPresentation later to run it.
            /// </summary>
            [UnityEngine.SerializeField] private bool holdFirstPresentation;
            /// <summary>
            /// Read by EnterFreeSpinPresentationHandler to decide whether the running sequence is
            /// stopped.
            /// </summary>
            [UnityEngine.SerializeField] private bool stopPresentationWhenEnterFreespin = true;

            //Action connect to game
            public bool StopPresentationWhenEnterFreeSpin => stopPresentationWhenEnterFreespin;
            /// <summary>
            /// Answers whether a crucial event happened on this result and outputs a modifier that
            /// is handed back to triggerCrucialEventHandlerAction.
            /// </summary>
            private TriggerCrucialEventDelegate checkCrucialEventTriggeredAction;
            private System.Action<CrucialEventConditionChecker.CrucialEventType, int> triggerCrucialEventHandlerAction;
            private System.Action<LinePresentVariant> triggerShowLineAction;
            private System.Action completedCallback;
            private System.Action resultMaturedCallback;
            /// <summary>
            /// Called when a step that was marked active starts, with its identifier and its
            /// skipable flag.
            /// </summary>
            private System.Action<ActionIdentifier, bool> OnResultPresentActionTriggered;
            /// <summary>
            /// Gates all three line steps, both when the list is built and again when each line
            /// coroutine starts.
            /// </summary>
            private System.Func<bool> checkLinePresentationAvailableAction;
            
            /// <summary>
            /// Host for the maturity delay coroutine.
            /// </summary>
            private MonoBehaviour monoAuthority;
            /// <summary>
            /// Seconds, compared against Time.time elapsed since startPresentTime.
            /// </summary>
            private float minPresentMatureTime;
            private float startPresentTime;
            /// <summary>
            /// Keeps its previous value when ExecutePresentation finds no set with the requested
            /// key.
            /// </summary>
            private ActionPropertiesSet currentProperties;
            private int currentExecutionActionIndex;                        //For get running parameter (delay time)
            public int CurrentExecutionActionIndex => currentExecutionActionIndex;
            private bool currentPopoutCompleted;                            //Completed flag for super pop event
            private bool currentLinePresentCompleted;                       //Completed flag for line bonus presentation event
            private PopOutController.PopOutType listenedPopoutType;         //what popout to listen for presenting super events
            /// <summary>
            /// Handle of the pending delayed maturity call, stopped by ExecuteCurrentPresentation
            /// and CancelMatureCoroutine.
            /// </summary>
            private Coroutine delayCr;
            private Variant currentVariant;
            private string currentVariantKey;
            /// <summary>
            /// True from Setup until the first ExecutePresentation call, which is forced to the
            /// Initialize variant.
            /// </summary>
            private bool firstPresentChecker;
            /// <summary>
            /// Reset for each presentation so resultMaturedCallback is scheduled at most once per
            /// run.
            /// </summary>
            private bool presentationMatured;

            /// <summary>
            /// When set, every crucial event fires without waiting for its configured delay.
            /// </summary>
            private bool skipCrucialEventTriggerDelay;
            /// <summary>
            /// Per-event wait before the popout is triggered; GetCrucialEventTriggerDelay indexes
            /// it directly.
            /// </summary>
            private Dictionary<CrucialEventConditionChecker.CrucialEventType, float> crucialEventTriggerDelayDictionary;
            
            /// <summary>
            /// Stores the host callbacks and timing settings and arms the first-presentation path;
            /// must be called once before any presentation runs.
            /// </summary>
            public void Setup(MonoBehaviour monoAuthority, float minPresentMatureTime, Dictionary<CrucialEventConditionChecker.CrucialEventType, float> crucialEventTriggerDelayDictionary,TriggerCrucialEventDelegate checkCrucialEventTriggeredAction, System.Action<CrucialEventConditionChecker.CrucialEventType, int> triggerCrucialEventHandlerAction, System.Action<LinePresentVariant> triggerShowLineAction ,System.Action completedCallback,System.Action resultMaturedCallback, System.Action<ActionIdentifier,bool> OnResultPresentActionTriggered, System.Func<bool> checkLinePresentationAvailableAction)
            {
                this.crucialEventTriggerDelayDictionary = crucialEventTriggerDelayDictionary;
                this.monoAuthority = monoAuthority;
                this.minPresentMatureTime = minPresentMatureTime;
                this.checkCrucialEventTriggeredAction = checkCrucialEventTriggeredAction;
                this.triggerCrucialEventHandlerAction = triggerCrucialEventHandlerAction;
                this.triggerShowLineAction = triggerShowLineAction;
                this.completedCallback = completedCallback;
                this.resultMaturedCallback = resultMaturedCallback;
                this.OnResultPresentActionTriggered = OnResultPresentActionTriggered;
                this.checkLinePresentationAvailableAction = checkLinePresentationAvailableAction;
                // The executor reports each step index as it starts and finishes, which drives the
                // action-triggered notification and the maturity check.
                actionListExecutor.progreeStartingCallback = CurrentActionProgressStarted;
                actionListExecutor.progressReportingCallback = CurrentActionProgressComplete;

                firstPresentChecker = true;

                for (int i = 0; i < actionPropertieses.Length; i++)
                {
                    actionPropertieses[i].Setup();
                }
            }

            /// <summary>
            /// Builds a fresh step list from currentProperties and starts it, with
            /// PresentationCompleted as the end callback.
            /// </summary>
            public void ExecuteCurrentPresentation()
            {
                // A maturity delay still pending from an earlier run is stopped so it cannot
                // report maturity during this run.
                if (delayCr != null)
                {
                    monoAuthority.StopCoroutine(delayCr);
                }
                actionListExecutor.ExecuteAction(GenerateActionList(), false, PresentationCompleted);
                // Maturity timing is measured from this timestamp.
                startPresentTime = UnityEngine.Time.time;
            }
            /// <summary>
            /// Selects the step set for targetKey and runs it, except that the first call ever is
            /// redirected to the Initialize key and may be held.
            /// </summary>
            public void ExecutePresentation(string targetKey, Variant targetVariant = Variant.Custom)
            {
                if (firstPresentChecker)
                {
                    // The first call ignores its arguments, so the caller's key and variant take
                    // effect only from the second call on.
                    targetKey = keyBindingHandler.GetKey(Variant.Initialize);
                    targetVariant = Variant.Initialize;
                }

                // The variant and key are recorded before the lookup, so they change even if no
                // set matches.
                presentationMatured = false;
                currentVariant = targetVariant;
                currentVariantKey = targetKey;
                for (int i = 0; i < actionPropertieses.Length; i++)
                {
                    if (actionPropertieses[i].variantKey == targetKey)
                    {
                        currentProperties = actionPropertieses[i];
                        break;
                    }
                }
                // The flag is cleared even when the run is held, so only one presentation is ever
                // redirected to Initialize.
                if (firstPresentChecker)
                {
                    firstPresentChecker = false;
                    if (holdFirstPresentation)
                    {
                        return;
                    }
                }
                ExecuteCurrentPresentation(); 
            }

            /// <summary>
            /// Example: with the default bindings, Variant.FreeSpin_NonCrucial_Win resolves to
            /// "Normal" and runs the set keyed "Normal".
            /// </summary>
            public void ExecutePresentation(Variant variant)
            {
                ExecutePresentation(keyBindingHandler.GetKey(variant), variant);
            }

            /// <summary>
            /// Only the popout type the running coroutine set in listenedPopoutType ends its wait;
            /// completions of other types are ignored.
            /// </summary>
            public void CurrentPopOutCompleted(PopOutController.PopOutType popOutType)
            {
                if (listenedPopoutType == popOutType) currentPopoutCompleted = true;
            }

            /// <summary>
            /// Sets both completion flags, so whichever popout or line wait is running ends; the
            /// executor itself keeps going on to later steps.
            /// </summary>
            public void SkipCurrentPresentation()
            {
                currentPopoutCompleted = true;
                currentLinePresentCompleted = true;
            }

            public void SetSkipCrucialEventTriggerDelay(bool isOn)
            {
                skipCrucialEventTriggerDelay = isOn;
            }

            /// <summary>
            /// Unless the skip switch is on, the delay comes from the dictionary given to Setup,
            /// and a type missing there raises KeyNotFoundException.
            /// </summary>
            private float GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType crucialEventType)
            {
                if (skipCrucialEventTriggerDelay) return 0;
                return crucialEventTriggerDelayDictionary[crucialEventType];
            }

            /// <summary>
            /// Stops a pending delayed maturity call so resultMaturedCallback is not raised for the
            /// current run.
            /// </summary>
            public void CancelMatureCoroutine()
            {
                if (delayCr != null)
                {
                    monoAuthority.StopCoroutine(delayCr);
                }
            }

            public void CurrentLinePresentCompleted()
            {
                currentLinePresentCompleted = true;
            }
            
            /// <summary>
            /// Stops the executor; the completion flags and maturity state are left as they are.
            /// </summary>
            public void StopPresentation()
            {
                actionListExecutor.StopExecution();
            }

            /// <summary>
            /// True only for the two crucial variants; Initialize is not counted, even though it
            /// binds to the "Crucial" key by default.
            /// </summary>
            public bool IsCurrentVariantCrucial()
            {
                return currentVariant == Variant.Normal_Crucial || currentVariant == Variant.FreeSpin_Crucial;
            }
            /// <summary>
            /// True when any step in the selected set is configured as not blockable.
            /// </summary>
            public bool IsCurrentVariantHasCustomPresentationBlockState()
            {
                return currentProperties.HasCustomBlockableProperties();
            }
            bool IsCurrentPopOutCompleted()
            {
                return currentPopoutCompleted;
            }

            /// <summary>
            /// Uses the index of the step that started most recently, so before any step starts it
            /// reads index 0 or a value left from the previous run.
            /// </summary>
            public ActionIdentifier CurrentPresentationAction()
            {
                return currentProperties.propertieses[currentExecutionActionIndex].actionIdentifier;
            }

            public void EnterFreeSpinPresentationHandler()
            {
                if (stopPresentationWhenEnterFreespin)
                {
                    StopPresentation();
                }
            }
            
            /// <summary>
            /// Returns the first index of that identifier in the selected set, or -1 when the set
            /// has no such step.
            /// </summary>
            public int GetBelongIndexInCurrentPresentation(ActionIdentifier actionIdentifier)
            {
                for (int i = 0; i < currentProperties.propertieses.Length; i++)
                {
                    if (currentProperties.propertieses[i].actionIdentifier == actionIdentifier)
                    {
                        return i;
                    }
                }
                return -1;
            }

            private bool IsCurrentLinePresentCompleted()
            {
                return currentLinePresentCompleted;
            }

            /// <summary>
            /// Notifies the host only when GenerateActionList marked this step active, so steps
            /// whose event did not occur start silently.
            /// </summary>
            private void CurrentActionProgressStarted(int indexStarted)
            {
                currentExecutionActionIndex = indexStarted;
                if (currentProperties.presentationActivatedQueue[indexStarted])
                {
                    OnResultPresentActionTriggered(currentProperties.propertieses[indexStarted].actionIdentifier,
                        currentProperties.propertieses[indexStarted].skipable);
                }
            }

            /// <summary>
            /// Once a completed step satisfies the set's maturity rule, maturity is reported at
            /// once or delayed until minPresentMatureTime has passed. Example: with a minimum of 2
            /// seconds and 0.5 seconds elapsed, OnResultMatured runs through a 1.5 second delayed
            /// call.
            /// </summary>
            private void CurrentActionProgressComplete(int indexCompleted)
            {
                if (!presentationMatured && currentProperties.PresentationMaturedChecking(indexCompleted))
                {
                    presentationMatured = true;
                    var elapsedTime = Time.time - startPresentTime;
                    if (elapsedTime >= minPresentMatureTime)
                    {
                        OnResultMatured();
                    }
                    else
                    {
                        delayCr = ValbeTia.Utils.CommonFunction.DelayCall(monoAuthority, minPresentMatureTime - elapsedTime, OnResultMatured);
                    }
                }
            }

            private void OnResultMatured()
            {
                if (resultMaturedCallback != null) resultMaturedCallback();
            }

            #region Generate Action Functions
            /// <summary>
            /// Maps each configured step, in order, to its coroutine and computes whether it is
            /// active now; the executor is told to skip inactive steps.
            /// </summary>
            private List<GenericActionListExecutor.ActionProperties> GenerateActionList()
            {
                List<GenericActionListExecutor.ActionProperties> list = new List<GenericActionListExecutor.ActionProperties>();
                GenericActionListExecutor.ActionProperties actionProperties;
                bool[] presentationActivatedQueue = new bool[currentProperties.propertieses.Length];

                for (int i = 0; i < currentProperties.propertieses.Length; i++)
                {
                    actionProperties = null;
                    // The modifier from these checks is discarded; each coroutine queries the
                    // check again when it runs and passes that value on.
                    int modifier;
                    switch (currentProperties.propertieses[i].actionIdentifier)
                    {
                        case ActionIdentifier.PreFreeSpin:
                            actionProperties = new GenericActionListExecutor.ActionProperties(PreFreeSpinCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.PreFreespin, out modifier);
                            break;
                        case ActionIdentifier.FreeSpin:
                            actionProperties = new GenericActionListExecutor.ActionProperties(FreeSpinCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpin, out modifier);
                            break;
                        case ActionIdentifier.FreeSpinFinish:
                            actionProperties = new GenericActionListExecutor.ActionProperties(FreeSpinFinishCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish, out modifier);
                            break;
                        case ActionIdentifier.Jackpot:
                            actionProperties = new GenericActionListExecutor.ActionProperties(JackpotCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.Jackpot, out modifier);
                            break;
                        case ActionIdentifier.BigWin:
                            actionProperties = new GenericActionListExecutor.ActionProperties(BigWinCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BigWin, out modifier);
                            break;
                        case ActionIdentifier.FiveOfKind:
                            actionProperties = new GenericActionListExecutor.ActionProperties(FiveOfAKindCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind, out modifier);
                            break;
                        case ActionIdentifier.PresentLineShowAll:
                            actionProperties = new GenericActionListExecutor.ActionProperties(ShowAllLinePresentCr);
                            presentationActivatedQueue[i] = checkLinePresentationAvailableAction();
                            break;
                        case ActionIdentifier.PresentLineNormal:
                            actionProperties = new GenericActionListExecutor.ActionProperties(NormalLinePresentCr);
                            presentationActivatedQueue[i] = checkLinePresentationAvailableAction();
                            break;
                        case ActionIdentifier.PresentLineFullFlow:
                            actionProperties = new GenericActionListExecutor.ActionProperties(FullFlowLinePresentCr);
                            presentationActivatedQueue[i] = checkLinePresentationAvailableAction();
                            break;
                        case ActionIdentifier.Delay:
                            actionProperties = new GenericActionListExecutor.ActionProperties(DelayCr);
                            // Delay and CustomPresentation steps are always active, since they do
                            // not depend on an event check.
                            presentationActivatedQueue[i] = true;
                            break;
                        case ActionIdentifier.FreeSpinRetrigger:
                            actionProperties = new GenericActionListExecutor.ActionProperties(FreeSpinRetriggerPresentCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger, out modifier);
                            break;
                        case ActionIdentifier.ReSpin:
                            actionProperties = new GenericActionListExecutor.ActionProperties(ReSpinCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.ReSpin, out modifier);
                            break;
                        case ActionIdentifier.CustomPresentation:
                            actionProperties = new GenericActionListExecutor.ActionProperties(CustomPresentationCr);
                            presentationActivatedQueue[i] = true;
                            break;
                        case ActionIdentifier.BonusGame:
                            actionProperties = new GenericActionListExecutor.ActionProperties(BonusGamePresentCr);
                            presentationActivatedQueue[i] = checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BonusGame, out modifier);
                            break;
                    }

                    // A FreeSpin step is never marked for skipping, even when inactive; FreeSpinCr
                    // then exits immediately if the event did not occur.
                    if (currentProperties.propertieses[i].actionIdentifier == ActionIdentifier.FreeSpin)
                    {
                        actionProperties.SetSkip(false);
                    }
                    else
                    {
                        actionProperties.SetSkip(!presentationActivatedQueue[i]);
                    }
                    if (actionProperties != null) list.Add(actionProperties);
                }

                // Stored on the set so CurrentActionProgressStarted and
                // PresentationMaturedChecking read the same activation flags this run uses.
                currentProperties.presentationActivatedQueue = presentationActivatedQueue;
                return list;
            }

            /// <summary>
            /// The popout steps share one pattern: check the event again, choose the popout type to
            /// listen for, clear the completion flag, wait the configured delay, trigger the event,
            /// then wait for the flag.
            /// </summary>
            private IEnumerator PreFreeSpinCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.PreFreespin, out modifier))
                {
                    yield break;
                }

                // The listened type and flag are set before the trigger, so a completion reported
                // while the popout plays is caught and a leftover true from an earlier popout
                // cannot end this wait.
                listenedPopoutType = PopOutController.PopOutType.PreFreeSpinFinal;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.PreFreespin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.PreFreespin,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }
            /// <summary>
            /// Listens for the FreeSpinStarter popout.
            /// </summary>
            private IEnumerator FreeSpinCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpin, out modifier))
                {
                    yield break;
                }
                listenedPopoutType = PopOutController.PopOutType.FreeSpinStarter;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FreeSpin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FreeSpin,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }
            /// <summary>
            /// Listens for the FreeSpinFinal popout.
            /// </summary>
            private IEnumerator FreeSpinFinishCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish, out modifier))
                {
                    yield break;
                }
                listenedPopoutType = PopOutController.PopOutType.FreeSpinFinal;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }
            /// <summary>
            /// Listens for the BigWin popout.
            /// </summary>
            private IEnumerator BigWinCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BigWin, out modifier))
                {
                    yield break;
                }
                listenedPopoutType = PopOutController.PopOutType.BigWin;

                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.BigWin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.BigWin,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }
            /// <summary>
            /// Listens for the FiveOfAKind popout.
            /// </summary>
            private IEnumerator FiveOfAKindCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind, out modifier))
                {
                    yield break;
                }

                listenedPopoutType = PopOutController.PopOutType.FiveOfAKind;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FiveOfAKind,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            /// <summary>
            /// Listens for the BonusGame popout.
            /// </summary>
            private IEnumerator BonusGamePresentCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.BonusGame, out modifier))
                {
                    yield break;
                }
                
                listenedPopoutType = PopOutController.PopOutType.BonusGame;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.BonusGame));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.BonusGame,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }
            /// <summary>
            /// Listens for the JackpotFinal popout.
            /// </summary>
            private IEnumerator JackpotCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.Jackpot, out modifier))
                {
                    yield break;
                }
               
                listenedPopoutType = PopOutController.PopOutType.JackpotFinal;

                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.Jackpot));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.Jackpot,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }

            /// <summary>
            /// The line steps differ only in the LinePresentVariant passed on; each clears the line
            /// flag before triggering and waits until CurrentLinePresentCompleted or
            /// SkipCurrentPresentation sets it.
            /// </summary>
            private IEnumerator ShowAllLinePresentCr()
            {
                if (!checkLinePresentationAvailableAction()) yield break;
                
                currentLinePresentCompleted = false;
                triggerShowLineAction(LinePresentVariant.ShowAll);
                yield return new WaitUntil(IsCurrentLinePresentCompleted);
            }
            /// <summary>
            /// Same flow as ShowAllLinePresentCr, with the Normal line variant.
            /// </summary>
            private IEnumerator NormalLinePresentCr()
            {
                if (!checkLinePresentationAvailableAction()) yield break;
                
                currentLinePresentCompleted = false;
                triggerShowLineAction(LinePresentVariant.Normal);
                yield return new WaitUntil(IsCurrentLinePresentCompleted );
            }

            /// <summary>
            /// Same flow as ShowAllLinePresentCr, with the Full line variant.
            /// </summary>
            private IEnumerator FullFlowLinePresentCr()
            {
                if (!checkLinePresentationAvailableAction()) yield break;
                
                currentLinePresentCompleted = false;
                triggerShowLineAction(LinePresentVariant.Full);
                yield return new WaitUntil(IsCurrentLinePresentCompleted);
            }

            /// <summary>
            /// The value comes from the first Delay step in the selected set, so every Delay step
            /// in a set waits that same duration; with no Delay step the parameter lookup yields
            /// "0".
            /// </summary>
            private IEnumerator DelayCr()
            {
                // The parameter must be a number of seconds in invariant format (dot as decimal
                // separator). float.Parse throws on anything else.
                yield return new WaitForSeconds(float.Parse(GetActionPropertiesParameter(ActionIdentifier.Delay), System.Globalization.CultureInfo.InvariantCulture));
            }
            /// <summary>
            /// Listens for the FreeSpin_Retrigger popout.
            /// </summary>
            private IEnumerator FreeSpinRetriggerPresentCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger, out modifier))
                {
                    yield break;
                }
           
                listenedPopoutType = PopOutController.PopOutType.FreeSpin_Retrigger;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.FreeSpinRetrigger,modifier);
                yield return new WaitUntil(IsCurrentPopOutCompleted);
            }
            
            /// <summary>
            /// Sets FreeSpinFinal as the listened popout, but the final wait ends on the line
            /// completion flag, which is set through CurrentLinePresentCompleted or
            /// SkipCurrentPresentation.
            /// </summary>
            private IEnumerator ReSpinCr()
            {
                var modifier = 0;
                if (!checkCrucialEventTriggeredAction(CrucialEventConditionChecker.CrucialEventType.ReSpin, out modifier))
                {
                    yield break;
                }
                
                listenedPopoutType = PopOutController.PopOutType.FreeSpinFinal;
                currentPopoutCompleted = false;
                yield return new WaitForSeconds(GetCrucialEventTriggerDelay(CrucialEventConditionChecker.CrucialEventType.ReSpin));
                triggerCrucialEventHandlerAction(CrucialEventConditionChecker.CrucialEventType.ReSpin,modifier);
                yield return new WaitUntil(IsCurrentLinePresentCompleted);
            }

            /// <summary>
            /// Prepares the matching candidates, starts those that are available, and ends at once
            /// when none started.
            /// </summary>
            private IEnumerator CustomPresentationCr()
            {
                SetCustomPresentCandidatePrePresentation();
                if (!CheckAndFireCustomPresentation())
                {
                    yield break;
                }
                yield return new WaitUntil(IsCustomPresentationCompleted);
            }

            /// <summary>
            /// A candidate matches when its group key is empty or equals the customParameter of the
            /// step the executor is running.
            /// </summary>
            private void SetCustomPresentCandidatePrePresentation()
            {
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        var item = customPresentCandidates[i];
                        if (item.PresentGroupKey == string.Empty || item.PresentGroupKey == GetActionPropertiesParameter(actionListExecutor.CurrentExecutingIndex))
                        {
                            customPresentCandidates[i].PrePresentation();
                        }
                    }
                }
            }

            /// <summary>
            /// Starts every matching candidate that is available, not only the first one, and
            /// reports whether any started.
            /// </summary>
            private bool CheckAndFireCustomPresentation()
            {
                bool hasPresent = false;
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        var item = customPresentCandidates[i];
                        if (item.PresentGroupKey == string.Empty || item.PresentGroupKey == GetActionPropertiesParameter(actionListExecutor.CurrentExecutingIndex))
                        {
                            if (item.PresentationAvailable())
                            {
                                item.StartPresentation();
                                hasPresent = true;
                            }
                        }
                    }
                }

                return hasPresent;
            }

            /// <summary>
            /// Unlike the two methods above, checks every candidate regardless of its group key.
            /// </summary>
            private bool IsCustomPresentationAvailable()
            {
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        if (customPresentCandidates[i].PresentationAvailable())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// The wait ends only when every candidate, matched or not, reports its presentation
            /// completed; an empty or null candidate list counts as completed.
            /// </summary>
            bool IsCustomPresentationCompleted()
            {
                if (customPresentCandidates != null)
                {
                    for (int i = 0; i < customPresentCandidates.Length; i++)
                    {
                        if (!customPresentCandidates[i].PresentationCompleted())
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Returns the parameter of the first step with that identifier, or "0" when the
            /// selected set has none.
            /// </summary>
            private string GetActionPropertiesParameter(ActionIdentifier identifier)
            {
                for (int i = 0; i < currentProperties.propertieses.Length; i++)
                {
                    if (currentProperties.propertieses[i].actionIdentifier == identifier)
                    {
                        return currentProperties.propertieses[i].customParameter;
                    }
                }

                return 0.ToString();
            }

            /// <summary>
            /// No bounds check: the index must be valid for the selected set.
            /// </summary>
            public string GetActionPropertiesParameter(int actionIndex)
            {
                return currentProperties.propertieses[actionIndex].customParameter;
            }

            #endregion

            /// <summary>
            /// Raised by the executor when the whole step list finishes.
            /// </summary>
            void PresentationCompleted()
            {
                if (completedCallback != null)
                {
                    completedCallback();
                }
            }
            
            /// <summary>
            /// The out value is the modifier later passed to the crucial-event handler.
            /// </summary>
            public delegate bool TriggerCrucialEventDelegate(CrucialEventConditionChecker.CrucialEventType eventType, out int variant);

            /// <summary>
            /// Custom is the default argument of ExecutePresentation(string, Variant).
            /// </summary>
            public enum Variant
            {
                Custom,
                Normal_Crucial,
                Normal_NonCrucial_Win,
                Normal_NonCrucial_NonWin,
                FreeSpin_Crucial,
                FreeSpin_NonCrucial_Win,
                FreeSpin_NonCrucial_NonWin,
                Initialize,
            }

            /// <summary>
            /// Each value selects one coroutine in GenerateActionList.
            /// </summary>
            public enum ActionIdentifier
            {
                PreFreeSpin,
                FreeSpin,
                FreeSpinFinish,
                Jackpot,
                BigWin,
                FiveOfKind,
                PresentLineShowAll,
                PresentLineNormal,
                PresentLineFullFlow,
                Delay,
                FreeSpinRetrigger,
                ReSpin,
                CustomPresentation,
                BonusGame
            }

            /// <summary>
            /// One configured step sequence, selected by variantKey, plus the indices that decide
            /// when its result counts as matured.
            /// </summary>
            [System.Serializable]
            public class ActionPropertiesSet
            {
                public string variantKey;
                public Properties[] propertieses;
                /// <summary>
                /// Filled by GenerateActionList on each run, one flag per step.
                /// </summary>
                [HideInInspector]public bool[] presentationActivatedQueue;
                /// <summary>
                /// Completing this index or any later one matures the result at once; -1 disables
                /// that rule.
                /// </summary>
                public int maturedOnwardIndex = -1;
                /// <summary>
                /// Completing this index matures the result only if no active blockable step
                /// remains after it.
                /// </summary>
                public int blockableExitIndex = -1;

                [System.Serializable]
                public class Properties
                {
                    public ActionIdentifier actionIdentifier;
                    public string customParameter;
                    public bool skipable;
                    public bool blockable = true;
                }

                public void Setup()
                {
                }

                /// <summary>
                /// True when at least one step is marked not blockable.
                /// </summary>
                public bool HasCustomBlockableProperties()
                {
                    for (int i = 0; i < propertieses.Length; i++)
                    {
                        if (!propertieses[i].blockable) return true;
                    }

                    return false;
                }

                /// <summary>
                /// Example: maturedOnwardIndex -1, blockableExitIndex 1, active flags T,T,F,T and
                /// blockable flags T,T,T,F; completing index 1 skips index 2 as inactive and index
                /// 3 as not blockable, so it returns true. With both indices at -1, no completed
                /// index can mature the result.
                /// </summary>
                public bool PresentationMaturedChecking(int completedIndex)
                {
                    if (maturedOnwardIndex != -1 && completedIndex >= maturedOnwardIndex) return true;

                    // Beyond the onward rule, only the exit index or the onward index itself can
                    // trigger the remaining-step scan.
                    if (completedIndex != blockableExitIndex && completedIndex != maturedOnwardIndex) return false;

                    bool blockableRemain = true;
                    for (int i = completedIndex+1; i < presentationActivatedQueue.Length; i++)
                    {
                        if (propertieses[i].blockable && presentationActivatedQueue[i])
                        {
                            blockableRemain = false;
                            break;
                        }
                    }

                    return blockableRemain;
                }
            }

            /// <summary>
            /// Resolves which step set a Variant uses; several variants may share one key.
            /// </summary>
            [System.Serializable]
            public class VariantKeyBindingHandler
            {
                /// <summary>
                /// Defaults bind crucial variants and Initialize to "Crucial" and every other
                /// listed variant to "Normal".
                /// </summary>
                [UnityEngine.SerializeField] private BindProperties[] propertieses = {
                    new BindProperties(Variant.Normal_Crucial, "Crucial"),
                    new BindProperties(Variant.Normal_NonCrucial_Win, "Normal"),
                    new BindProperties(Variant.Normal_NonCrucial_NonWin, "Normal"),
                    new BindProperties(Variant.FreeSpin_Crucial, "Crucial"),
                    new BindProperties(Variant.FreeSpin_NonCrucial_Win, "Normal"),
                    new BindProperties(Variant.FreeSpin_NonCrucial_NonWin, "Normal"),
                    new BindProperties(Variant.Initialize, "Crucial"),//Final for secure proposal
                };
                /// <summary>
                /// Returned for any variant without a binding, such as Custom under the defaults.
                /// </summary>
                [UnityEngine.SerializeField] private string fallBackKey = "Crucial";

                [System.Serializable]
                public class BindProperties
                {
                    public Variant variant;
                    public string key;

                    public BindProperties()
                    {
                    }
                    public BindProperties(Variant variant, string key)
                    {
                        this.variant = variant;
                        this.key = key;
                    }
                }

                /// <summary>
                /// First matching binding wins. Example: Variant.Custom has no default entry, so it
                /// gets fallBackKey, "Crucial".
                /// </summary>
                public string GetKey(Variant targetVariant)
                {
                    for (int i = 0; i < propertieses.Length; i++)
                    {
                        if (targetVariant == propertieses[i].variant)
                        {
                            return propertieses[i].key;
                        }
                    }

                    return fallBackKey;
                }
            }
        }

    }
}
