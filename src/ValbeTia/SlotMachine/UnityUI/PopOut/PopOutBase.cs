// Project class (was missing): the G3 pop-out base: set up once, prepared and activated per showing, reports messages and completion to PopOutController.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    /// <summary>
    /// Setup stores the controller callbacks and must run first. Until it does, FireCustomMessage
    /// and Completed reach no controller. PreActiveSetup then Active start a showing, and
    /// subclasses supply behaviour through the Execute hooks.
    /// </summary>
    public abstract class PopOutBase : MonoBehaviour
    {
        [SerializeField]
        protected GenericUnityEventTriggerHandler stateTriggerHandler;

        [SerializeField]
        private PropertiesSetter[] propertiesSetters = new PropertiesSetter[0];

        /// <summary>
        /// Each instance starts with its own unseeded Random. SetRandomer swaps in a generator
        /// shared with the caller.
        /// </summary>
        protected System.Random randomer = new System.Random();

        private Action<object[]> customMessageCallback;
        private Action completedCallback;
        /// <summary>
        /// Nothing in this class removes these listeners, so an action registered twice runs twice
        /// on every completion.
        /// </summary>
        private List<Action> registeredCompletedCallbacks = new List<Action>();

        public void Setup(Action<object[]> customMessageCallback, Action completedCallback, object[] parameters)
        {
            this.customMessageCallback = customMessageCallback;
            this.completedCallback = completedCallback;
            ExecuteSetup(parameters);
        }

        /// <summary>
        /// All PropertiesSetters run in array order before the subclass hook, so
        /// ExecutePreActiveSetup sees the properties already applied.
        /// </summary>
        public void PreActiveSetup(object[] parameters)
        {
            for (int i = 0; i < propertiesSetters.Length; i++)
            {
                propertiesSetters[i].SetProperties(this, parameters);
            }
            ExecutePreActiveSetup(parameters);
        }

        public void Active()
        {
            ExecuteActive();
        }

        public void SetRandomer(System.Random randomer)
        {
            this.randomer = randomer;
            // The hook runs after the field is assigned, so an override can read either the
            // argument or the field.
            OnRandomerSetted(randomer);
        }

        public void RegisterCompletedCallback(Action callback)
        {
            registeredCompletedCallbacks.Add(callback);
        }

        /// <summary>
        /// A message from the controller while the pop-out shows (e.g. a server reply for a mini game).
        /// </summary>
        public void NotifyPopOut(object[] parameters)
        {
            ExecuteNotifyPopOut(parameters);
        }

        public void NotifyStop()
        {
            ExecuteNotifyStop();
        }

        /// <summary>
        /// Messages go to the controller (PopOutController.RegisterCallback's customMessageCallback).
        /// </summary>
        protected void FireCustomMessage(params object[] parameters)
        {
            // Before Setup, or when the controller passed null, messages are dropped without
            // error.
            if (customMessageCallback != null)
            {
                customMessageCallback(parameters);
            }
        }

        protected void ReportState(string key)
        {
            // With no trigger handler assigned, state keys are silently ignored.
            if (stateTriggerHandler != null)
            {
                stateTriggerHandler.TriggerEvent(key);
            }
        }

        /// <summary>
        /// Subclass clean-up runs first, then registered listeners in registration order, then the
        /// controller callback last. Calling it twice fires every one of them twice.
        /// </summary>
        protected void Completed()
        {
            ExecuteCompleted();
            for (int i = 0; i < registeredCompletedCallbacks.Count; i++)
            {
                registeredCompletedCallbacks[i]();
            }
            if (completedCallback != null)
            {
                completedCallback();
            }
        }

        protected virtual void ExecuteSetup(object[] parameters) { }

        protected virtual void ExecutePreActiveSetup(object[] parameters) { }

        protected virtual void ExecuteActive() { }

        protected virtual void ExecuteCompleted() { }

        protected virtual void ExecuteNotifyPopOut(object[] parameters) { }

        protected virtual void ExecuteNotifyStop() { }

        protected virtual void OnRandomerSetted(System.Random randomer) { }
    }
}
