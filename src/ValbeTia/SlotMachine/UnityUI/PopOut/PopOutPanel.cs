// Project class (was missing): the G3 pop-out panel: a PopOutBase that reveals itself, can be hidden, and fires show/hide/completed events.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public abstract class PopOutPanel : PopOutBase
    {
        [Serializable]
        public class PanelEventTrigger
        {
            public UnityEvent show = new UnityEvent();
            public UnityEvent hide = new UnityEvent();
            public UnityEvent completed = new UnityEvent();
        }

        [SerializeField]
        private PanelEventTrigger eventTriggerReference = new PanelEventTrigger();

        [SerializeField]
        private float hideDuration;

        private bool hiding;

        public PanelEventTrigger EventTriggerReference { get { return eventTriggerReference; } }

        protected override void ExecuteActive()
        {
            hiding = false;
            ExecutePreActive();
            DoReveal();
        }

        protected virtual void ExecutePreActive()
        {
            ReportState("PreActive");
        }

        protected virtual void DoReveal()
        {
            ReportState("Reveal");
            eventTriggerReference.show.Invoke();
        }

        /// <summary>
        /// Hides the panel; it completes once the hide is over.
        /// </summary>
        public void Hide()
        {
            if (hiding)
            {
                return;
            }
            hiding = true;
            DoHide();
            if (hideDuration > 0)
            {
                Invoke("FinishHide", hideDuration);
            }
            else
            {
                FinishHide();
            }
        }

        protected virtual void DoHide()
        {
            ReportState("Hide");
            eventTriggerReference.hide.Invoke();
        }

        private void FinishHide()
        {
            Completed();
        }

        protected override void ExecuteCompleted()
        {
            eventTriggerReference.completed.Invoke();
        }

        /// <summary>
        /// Told to stop (e.g. the server answered the choice made in it): the panel hides and completes.
        /// </summary>
        protected override void ExecuteNotifyStop()
        {
            Hide();
        }

        protected void FireBlankCustomFunction()
        {
            FireCustomMessage();
        }

        protected void FireCustomStringFunction(string message)
        {
            FireCustomMessage(message);
        }
    }
}
