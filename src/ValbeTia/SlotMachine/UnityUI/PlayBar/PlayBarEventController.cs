/*
 * Routes play-bar events to one or more executors. Setup builds a table that says, for each event
 * type, whether the event goes only to the executor whose id is currently active or to every
 * executor. It also stores the executors in the order given and selects id 0 as the active one.
 * UpdateCurrentActivePlaybarId changes which executor counts as active, and FireEvent checks the
 * table on every call to pick the targets. Setup must run before FireEvent or
 * UpdateCurrentActivePlaybarId, because the table and the executor arrays stay null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    public class PlayBarEventController : MonoBehaviour
    {
        /// <summary>
        /// Routing rule for each event type, filled by SetupEventProperties; FireEvent reads it
        /// with the indexer, which throws KeyNotFoundException for a type that was never added.
        /// </summary>
        private Dictionary<EventType, PlayBarEventProperties> eventProperties;
        private EventExecutorProperties[] executorPropertieses;
        private PlayBarEventExecutor[] allExecutors;
        /// <summary>
        /// Receives only the active-only events; it is null when no entry carries the active id.
        /// </summary>
        private PlayBarEventExecutor currentExecutor;

        public void Setup(EventExecutorProperties[] eventExecutorPropertieses)
        {
            SetupEventProperties();
            this.executorPropertieses = eventExecutorPropertieses;
            // Kept in the same order as the properties passed in, so broadcast events reach
            // executors in that order.
            allExecutors = new PlayBarEventExecutor[executorPropertieses.Length];
            for (int i = 0; i < executorPropertieses.Length; ++i)
            {
                allExecutors[i] = executorPropertieses[i].executor;
            }
            // Defaults to id 0; if no entry has id 0, currentExecutor stays null until a later
            // update.
            UpdateCurrentActivePlaybarId(0);
        }

        public void UpdateCurrentActivePlaybarId(int id)
        {
            currentExecutor = GetEventExecutor(id);
        }

        /// <summary>
        /// Linear search that returns the first match, so with duplicate ids the earlier entry
        /// wins.
        /// </summary>
        private PlayBarEventExecutor GetEventExecutor(int id)
        {
            for (int i = 0; i < executorPropertieses.Length; ++i)
            {
                if (executorPropertieses[i].id == id)
                {
                    return executorPropertieses[i].executor;
                }
            }
            return null;
        }

        /// <summary>
        /// The main bridge to fire events. This links from PlaybarInterface and the PlaybarEventController.
        /// </summary>
        /// <param name="eventType">Type of event to fire.</param>
        /// <param name="parameters">Parameters to send.</param>
        public void FireEvent(EventType eventType, params object[] parameters)
        {
            // SpinRequestSent is registered as true, so only the active executor runs it;
            // BetAmountUpdated is false, so it is broadcast to every executor.
            if (eventProperties[eventType].onlyTriggerWhenPlaybarActive)
            {
                currentExecutor.ExecuteEvent(eventType, parameters);
            }
            else
            {
                for (int i = 0; i < allExecutors.Length; ++i)
                {
                    allExecutors[i].ExecuteEvent(eventType, parameters);
                }
            }
        }



        private void SetupEventProperties()
        {
            eventProperties = new Dictionary<EventType, PlayBarEventProperties>();
            // Dictionary.Add throws on a duplicate key, so each event type may appear only once in
            // this list.
            eventProperties.Add(EventType.LoginSucced, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.ApplyDefaultSpec, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.SwitchLayoutRequested, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.LayoutSwitched, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.SpinRequestSent, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.AutoSpinStarted, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.AutoSpinCountUpdated, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.AutoSpinStopRequested, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.AutoSpinEnded, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.ReceivedSpinResult, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.ReelReusltDisplayFinished, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.ReelResultDisplayMatured, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.LineStartedShowing, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.PopOutConfirmedToTrigger, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.PopOutCompleted, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.SpecialSpinSpinSetup, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.SpecialSpinCleanUp, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.CrucialEventDetected, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.ReelResultSkipRequested, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.BetAmountUpdated, new PlayBarEventProperties(false));
            eventProperties.Add(EventType.ReelSpinStarted, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.ReelStartedToPresentResult, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.SpecialSpinRetrigger, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.ReelResultDisplayStateChanged, new PlayBarEventProperties(true));
            eventProperties.Add(EventType.ResultPresentationSkipEnabilitySetted, new PlayBarEventProperties(true));
        }

        /// <summary>
        /// Routing flag for one event type: true means active executor only, false means broadcast.
        /// </summary>
        public class PlayBarEventProperties
        {
            public bool onlyTriggerWhenPlaybarActive;
            public PlayBarEventProperties(bool onlyTriggerWhenPlaybarActive)
            {
                this.onlyTriggerWhenPlaybarActive = onlyTriggerWhenPlaybarActive;
            }
        }

        /// <summary>
        /// Pairs an id with an executor; UpdateCurrentActivePlaybarId matches against these ids.
        /// </summary>
        public class EventExecutorProperties
        {
            public int id;
            public PlayBarEventExecutor executor;

            public EventExecutorProperties(int id, PlayBarEventExecutor executor)
            {
                this.id = id;
                this.executor = executor;
            }
        }
    }
}
