/*
 * Decides which slot-machine events have been triggered by checking conditions set up in the
 * inspector. Each event entry holds conditions that compare two checker entities. Game code feeds
 * values in through UpdateChecker, which writes each value into every matching entity and
 * recomputes a fulfilment flag per condition in progressTracker. The peek and retrieve calls then
 * collect the events whose conditions all hold. They drop temporarily disabled events and, when
 * priority is on, any event sharing a priority value with an earlier accepted one, then sort the
 * rest by descending priority. Setup must run before all of this: it creates the disabled list,
 * assigns entity identifiers and sizes the tracker to the configured conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class CrucialEventConditionChecker : MonoBehaviour
    {
        /// <summary>
        /// Events this checker can report; each CrucialEventProperties entry names one of them.
        /// </summary>
        public enum CrucialEventType
        {
            None,
            PreFreespin,
            FreeSpin,
            FreeSpinFinish,
            Jackpot,
            FiveOfAKind,
            BigWin,
            FreeSpinRetrigger,
            ReSpin,
            BonusGame,
        }

        /// <summary>
        /// Keys naming which game value a CheckerEntity holds; UpdateChecker routes a value only to
        /// entities with the same key (and identifier).
        /// </summary>
        public enum ConditionChecker
        {
            Undefined,
            WinAmountRatio,
            FreeSpinType,
            FreeSpinMode,
            JackpotType,
            NetworkRequestType,
            CurrentFreeSpinCount,
            TotalFreeSpinCount,
            HighestWinSymbolCount,
            PostCrucialEvent,
            JackpotWinAmount,
            AddFreeSpinCount,
            NextRespin,
            BonusWinAmount,
        }

        /// <summary>
        /// Comparison applied as leftChecker value against rightChecker value in ConditionFufiled.
        /// </summary>
        public enum ConditionType
        {
            MoreThan,
            Equals,
            LessThan,
            NotEquals,
            MoreThanOrEquals,
            LessThanOrEquals
        }

        #region Prefab References
        /// <summary>
        /// Event definitions. Array order matters: progressTracker rows follow it, and with
        /// priority on, earlier entries win over later ones with the same priorityIdentifier.
        /// </summary>
        [SerializeField]
        private CrucialEventProperties[] crucialEventPropertieses;

        /// <summary>
        /// Declares which checker keys carry an identifier; read only by ApplyCheckerProperties
        /// during Setup.
        /// </summary>
        [SerializeField]
        private ConditionCheckerProperties[] conditionCheckerPropertieses;

        /// <summary>
        /// When true, at most one triggered event per priorityIdentifier value is reported in a
        /// single pass.
        /// </summary>
        [SerializeField]
        private bool usesPriority;
        #endregion

        #region Internal Variables
        // outter index is specifying the crucial event
        // inner index is specifying condition progress per crucial event
        private bool[][] progressTracker;
        /// <summary>
        /// Events left out of results. It never holds duplicates because AddTempDisableCrucialEvent
        /// checks Contains first. It is null until Setup runs.
        /// </summary>
        private List<CrucialEventType> tempDisabledCrucialEvents;
        #endregion

        #region Setup Function
        /// <summary>
        /// Setup condition checker
        /// </summary>
        /// <returns> None </returns>
        public void Setup()
        {
            // Created only here, so the add, remove and query calls all rely on Setup having run
            // first.
            tempDisabledCrucialEvents = new List<CrucialEventType>();

            // Identifiers must be assigned before any update, because UpdateValue matches entities
            // on identifier as well as key.
            ApplyCheckerProperties();


            // One row per event and one flag per condition, all false until the first update. The
            // sizes come from the configured arrays, so changing those arrays afterwards needs
            // another Setup.
            progressTracker = new bool[crucialEventPropertieses.Length][];

            for (int i = 0; i < crucialEventPropertieses.Length; i++)
            {
                progressTracker[i] = new bool[crucialEventPropertieses[i].conditions.Length];
            }
        }
        #endregion

        #region Behaivour Function
        /// <summary>
        /// Example: a JackpotType entity whose key has hasIdentifier and whose inspector value is 2
        /// gets identifier 2 at Setup. UpdateChecker(JackpotType, 7, 2) then sets its value to 7,
        /// while UpdateChecker(JackpotType, 7) with the default -1 leaves it unchanged.
        /// </summary>
        public void UpdateChecker (ConditionChecker checker, float value, int identifier = -1)
        {
            // The identifier argument is passed through, so only checkers whose identifier
            // matches it are updated.
            AttempUpdateAllCheckers(checker, value, identifier);
        }
        
        // finds out which condition checker to update for all crucial events
        private void AttempUpdateAllCheckers (ConditionChecker checker, float value, int identifier = -1)
        {
            // Every condition of every event is recomputed, not only the ones touched. A flag can
            // fall back to false when its values no longer satisfy the comparison, so the tracker
            // holds current state rather than latched results.
            for (int i = 0; i < crucialEventPropertieses.Length; i++)
            {
                for (int j = 0; j < crucialEventPropertieses[i].conditions.Length; j++)
                {
                    // A new CheckerEntity is built per condition only to carry key, value and
                    // identifier; UpdateValue copies just the value into matching sides.
                    crucialEventPropertieses[i].conditions[j].UpdateValue(new CheckerEntity(checker, value, identifier));
                    progressTracker[i][j] = crucialEventPropertieses[i].conditions[j].ConditionFufiled();
                }
            }
        }

        /// <summary>
        /// Peek which trigger event had been triggered with no side effect to tracker
        /// </summary>
        /// <returns> Triggered crucial events that are not skipped on peek </returns>
        public List<CrucialEventType> PeekTriggeredEvent()
        {
            List<CrucialEventType> results = new List<CrucialEventType>();
            // false leaves progress flags untouched; the list comes back already sorted by
            // descending priority.
            List<CrucialEventProperties> triggeredEvent = GetTriggeredEvent(false);

            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = triggeredEvent.Count - 1; i >= 0; i--)
            {
                if(triggeredEvent[i].skipPeek)
                {
                    triggeredEvent.RemoveAt(i);
                }
            }
            
            for (int i = 0; i < triggeredEvent.Count; i++)
            {
                results.Add(triggeredEvent[i].crucialEvent);
            }
            return results;
        }

        /// <summary>
        /// Get triggered events together with their event modifiers, ordered by priority.
        /// </summary>
        /// <returns> Triggered events with their modifiers </returns>
        public List<EventTriggerProperties> RetreiveTriggeredEvent ()
        {
            List<EventTriggerProperties> results = new List<EventTriggerProperties>();

            // Also passes false, so retrieving does not reset the tracker either. Unlike the peek,
            // it keeps events marked skipPeek.
            List<CrucialEventProperties> triggeredEvent = GetTriggeredEvent(false);
            
            for (int i = 0; i < triggeredEvent.Count; i++)
            {
                CrucialEventProperties props = triggeredEvent[i];
                // eventModifier is copied unchanged from the event's configuration; its meaning is
                // up to the caller.
                results.Add(new EventTriggerProperties(props.crucialEvent, props.eventModifier));
            }

            return results;
        }

        /// <summary>
        /// Set crucial event to be temporarily disabled, temp disabled event wont get fired.
        /// </summary>
        /// <param name="crucialEvents"> A list of crucial event that needs to be disabled </param>
        /// <returns> None </returns>
        public void AddTempDisableCrucialEvent (CrucialEventType[] crucialEvents)
        {
            // Events already disabled are ignored, so repeated calls add nothing.
            for (int i = 0; i < crucialEvents.Length; i++)
            {
                if(!tempDisabledCrucialEvents.Contains(crucialEvents[i]))
                {
                    tempDisabledCrucialEvents.Add(crucialEvents[i]);
                }
            }
        }

        /// <summary>
        /// Remove crucial event from temporarily disabled list, this wont automatically trigger crucial event in case the current scenario had been matched.
        /// </summary>
        /// <param name="crucialEvents"> A list of crucial event that needs to be removed from blacklist </param>
        /// <returns> None </returns>
        public void RemoveTempDisableCrucialEvent (CrucialEventType[] crucialEvents)
        {
            // Events not in the list are ignored. Each event is stored at most once, so one Remove
            // clears it.
            for (int i = 0; i < crucialEvents.Length; i++)
            {
                if(tempDisabledCrucialEvents.Contains(crucialEvents[i]))
                {
                    tempDisabledCrucialEvents.Remove(crucialEvents[i]);
                }
            }
        }

        /// <summary>
        /// With reset true, the flags of each reported event would be cleared; the callers here
        /// pass false.
        /// </summary>
        private List<CrucialEventProperties> GetTriggeredEvent (bool reset)
        {
            List<int> triggeredEvents = new List<int>();

            for (int i = 0; i < crucialEventPropertieses.Length; i++)
            {
                // An event with an empty conditions array keeps this true, so it is reported
                // whenever it is not disabled or blocked by priority.
                bool triggered = true;
                bool[] progress = progressTracker[i];
                for (int j = 0; j < progress.Length; j++)
                {
                    if(progress[j] == false)
                    {
                        triggered = false;
                        break;
                    }
                }
                

                // Compares only against events already accepted in this pass, so earlier array
                // entries win. Example: A and B both have priority 3 and both are met, so only A
                // is reported. If A is temporarily disabled it never enters the list, so B is
                // reported instead.
                if(usesPriority)
                {
                    for (int j = 0; j < triggeredEvents.Count; j++)
                    {
                        if(crucialEventPropertieses[i].priorityIdentifier == crucialEventPropertieses[triggeredEvents[j]].priorityIdentifier)
                        {
                            triggered = false;
                            break;
                        }
                    }
                }

                // A disabled event never enters triggeredEvents, so it cannot block later events
                // that share its priority.
                if(triggered == true && !tempDisabledCrucialEvents.Contains(crucialEventPropertieses[i].crucialEvent))
                {
                    triggeredEvents.Add(i);
                    if (true == reset)
                    {
                        ResetProgressTracker(i);
                    }
                }
            }

            List<CrucialEventProperties> results = new List<CrucialEventProperties>();
            for (int i = 0; i < triggeredEvents.Count; i++)
            {
                results.Add(crucialEventPropertieses[triggeredEvents[i]]);
            }

            // Results are sorted here, so both public getters return them highest priority first.
            return RearrangeEventTriggerList(results);
        }

        /// <summary>
        /// Returns the first entry configured for the given event type, or null if there is none.
        /// </summary>
        private CrucialEventProperties GetEventProperties(CrucialEventType eventIdentifier)
        {
            for (int i = 0; i < crucialEventPropertieses.Length; i++)
            {
                if(crucialEventPropertieses[i].crucialEvent == eventIdentifier)
                {
                    return crucialEventPropertieses[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Clears only the flags; stored checker values remain, and the next UpdateChecker
        /// recomputes every flag from them.
        /// </summary>
        private void ResetProgressTracker (int index)
        {
            // This local array shadows the field of the same name; writes go into the event's row.
            bool[] progressTracker = this.progressTracker[index];
            for (int i = 0; i < progressTracker.Length; i++)
            {
                progressTracker[i] = false;
            }
        }

        /// <summary>
        /// For keys flagged hasIdentifier in conditionCheckerPropertieses, each entity's inspector
        /// value becomes its identifier cast to int. Other keys get -1 so that they match updates
        /// sent without an identifier. Example: a value of 3.7 gives identifier 3.
        /// </summary>
        private void ApplyCheckerProperties()
        {
            List<CheckerEntity> entity = GetAllCheckerEntity();
            for (int i = 0; i < entity.Count; i++)
            {
                // Undefined entities are skipped and keep the identifier they were deserialized
                // with.
                if(entity[i].key == ConditionChecker.Undefined)
                {
                    continue;
                }
                
                if(GetCheckerProperties(entity[i].key) != null && GetCheckerProperties(entity[i].key).hasIdentifier == true)
                {
                    entity[i].identifier = (int) entity[i].value;
                }
                else
                {
                    entity[i].identifier = -1;
                }
            }
        }

        /// <summary>
        /// Returns the first entry for the key, or null; null is treated as "no identifier".
        /// </summary>
        private ConditionCheckerProperties GetCheckerProperties (ConditionChecker key)
        {
            for (int i = 0; i < conditionCheckerPropertieses.Length; i++)
            {
                if(conditionCheckerPropertieses[i].key == key)
                {
                    return conditionCheckerPropertieses[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Collects both sides of each condition in event, then condition, order. CheckerEntity is
        /// a class, so identifiers set through this list land in the conditions themselves.
        /// </summary>
        private List<CheckerEntity> GetAllCheckerEntity ()
        {
            List<CheckerEntity> checkerEntities = new List<CheckerEntity>();
            for (int i = 0; i < crucialEventPropertieses.Length; i++)
            {
                for (int j = 0; j < crucialEventPropertieses[i].conditions.Length; j++)
                {
                    checkerEntities.Add(crucialEventPropertieses[i].conditions[j].leftChecker);
                    checkerEntities.Add(crucialEventPropertieses[i].conditions[j].rightChecker);
                }
            }
            return checkerEntities;
        }

        /// <summary>
        /// Selection sort: it repeatedly moves the entry with the largest priorityIdentifier into
        /// the results. The strict &gt; keeps the earlier entry on ties. Example: [A 1, B 5, C 5]
        /// becomes [B, C, A]. It empties the list passed in.
        /// </summary>
        private List<CrucialEventProperties> RearrangeEventTriggerList (List<CrucialEventProperties> triggerList)
        {
            List<CrucialEventProperties> results = new List<CrucialEventProperties>();
            while(triggerList.Count != 0)
            {
                int highestPriority = -1;
                int highestPriorityIndex = 0;

                for (int i = 0; i < triggerList.Count; i++)
                {
                    int targetPriority = triggerList[i].priorityIdentifier;
                    if(targetPriority > highestPriority)
                    {
                        highestPriority = targetPriority;
                        highestPriorityIndex = i;
                    }
                }
                results.Add(triggerList[highestPriorityIndex]);
                triggerList.RemoveAt(highestPriorityIndex);
            }
            return results;
        }
        #endregion
        /// <summary>
        /// Pair handed out by RetreiveTriggeredEvent.
        /// </summary>
        public class EventTriggerProperties
        {
            public CrucialEventType crucialEvent;
            public int eventModifier;

            public EventTriggerProperties (CrucialEventType crucialEvent, int eventModifier)
            {
                this.crucialEvent = crucialEvent;
                this.eventModifier = eventModifier;
            }
        }

        #region Class: Props
        /// <summary>
        /// Properties component that defines what kind of conditions required for crucial event to be interact
        /// </summary>
        [Serializable]
        public class CrucialEventProperties
        {
            public CrucialEventType crucialEvent;
            public int eventModifier;
            /// <summary>
            /// Higher values come first in results; with usesPriority, equal values also exclude
            /// each other.
            /// </summary>
            public int priorityIdentifier;
            /// <summary>
            /// Hides the event from PeekTriggeredEvent only; RetreiveTriggeredEvent still returns
            /// it.
            /// </summary>
            public bool skipPeek;
            /// <summary>
            /// All conditions must hold for the event to trigger; an empty array always holds.
            /// </summary>
            public ConditionProperties[] conditions;

            /// <summary>
            /// Conditions for the specified crucial event
            /// </summary>
            [Serializable]
            public class ConditionProperties
            {
                public CheckerEntity leftChecker;
                public ConditionType comparer;
                public CheckerEntity rightChecker;

                /// <summary>
                /// Equals and NotEquals compare floats exactly. A comparer whose comparison fails
                /// falls through to false.
                /// </summary>
                public bool ConditionFufiled()
                {
                    if(comparer == ConditionType.Equals && leftChecker.value == rightChecker.value)
                    {
                        return true;
                    }
                    else if(comparer == ConditionType.MoreThan && leftChecker.value > rightChecker.value)
                    {
                        return true;
                    }
                    else if(comparer == ConditionType.LessThan && leftChecker.value < rightChecker.value)
                    {
                        return true;
                    }
                    else if(comparer == ConditionType.NotEquals && leftChecker.value != rightChecker.value)
                    {
                        return true;
                    }
                    else if(comparer == ConditionType.MoreThanOrEquals && leftChecker.value >= rightChecker.value)
                    {
                        return true;
                    }
                    else if(comparer == ConditionType.LessThanOrEquals && leftChecker.value <= rightChecker.value)
                    {
                        return true;
                    }

                    return false;
                }

                /// <summary>
                /// Each side is updated separately when both key and identifier match, so one call
                /// can update both sides if they share them.
                /// </summary>
                public void UpdateValue(CheckerEntity entity)
                {
                    if(leftChecker.identifier == entity.identifier && leftChecker.key == entity.key)
                    {
                        leftChecker.value = entity.value;
                    }
                    if(rightChecker.identifier == entity.identifier && rightChecker.key == entity.key)
                    {
                        rightChecker.value = entity.value;
                    }
                }
            }
        }
        #endregion

        #region Class: UI References
        [Serializable]
        public class CheckerEntity
        {
            public ConditionChecker key;
            public float value;
            /// <summary>
            /// Hidden in the inspector because Setup assigns it from the value or sets it to -1.
            /// </summary>
            [HideInInspector] public int identifier = -1;

            public CheckerEntity(ConditionChecker key, float value, int identfier = -1)
            {
                this.key = key;
                this.value = value;
                this.identifier = identfier;
            }
        }

        [Serializable]
        public class ConditionCheckerProperties
        {
            public ConditionChecker key;
            /// <summary>
            /// When true, entities with this key take their inspector value as identifier at Setup.
            /// </summary>
            public bool hasIdentifier;
        }
        #endregion
    }
}
