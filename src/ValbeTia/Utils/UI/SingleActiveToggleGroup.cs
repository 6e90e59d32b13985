/*
 * Lets at most one of a set of Unity UI toggles be on at a time and reports the chosen index to a
 * registered callback. Toggles come from the serialized defaults in Awake or from Setup and
 * RegisterToggle. Each toggle's value-changed event routes to a shared handler. The handler turns
 * the other toggles off and makes the chosen one non-interactable, so the user cannot switch it
 * off directly. ManualSetActive uses a one-shot lock so that selecting a toggle from code runs
 * this logic once instead of twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils.UI
{
    public class SingleActiveToggleGroup : MonoBehaviour
    {
        private List<Toggle> registeredToogles = new List<Toggle>();
        [SerializeField] private Toggle[] defaultToggles;
        private Action<int> ToggleActiveCallback = null;

        /// <summary>
        /// Raised by ManualSetActive to swallow the event the isOn setter raises; the handler
        /// clears it again on every isOn == true call.
        /// </summary>
        private bool toggleCallbackLock = false;

        void Awake()
        {
            if(defaultToggles != null && defaultToggles.Length > 0)
            {
                Setup(new List<Toggle>(defaultToggles));
            }
        }

        public void RegisterCallback(Action<int> toggleActiveCallback)
        {
            ToggleActiveCallback = toggleActiveCallback;
        }

        //Toggle must be manually setup
        public void Setup(List<Toggle> toggles)
        {
            registeredToogles = new List<Toggle>();

            for (int x = 0; x < toggles.Count; x++)
            {
                RegisterToggle(toggles[x]);
            }
        }

        //Register toggle with its callback
        public void RegisterToggle(Toggle toggle)
        {
            // Reset before the listener is attached, so registering a toggle never runs the
            // handler.
            toggle.isOn = false;
            // The lambda captures this toggle, so the handler can find its index in
            // registeredToogles by reference.
            toggle.onValueChanged.AddListener(delegate (bool isOn) { ToggleActivationChangedHandler(toggle, isOn); });
            registeredToogles.Add(toggle);
        }

        public void ManualSetActive(int index)
        {
            // Only the upper bound is checked here.
            if(index < registeredToogles.Count)
            {
                // Trace: with the target off, setting isOn fires the handler while locked, which
                // does nothing but clear the lock; the direct call below then runs unlocked and
                // fires the callback once. If the target was already on, Unity raises no event, so
                // the direct call clears the lock instead and no callback runs.
                toggleCallbackLock = true;
                registeredToogles[index].isOn = true;
                ToggleActivationChangedHandler(registeredToogles[index], true);
            }
        }

        public void SetRegisteredTogglesEnable(bool toEnable)
        {
            for(int i = 0; i < registeredToogles.Count; i++)
            {
                registeredToogles[i].interactable = toEnable;
            }
        }

        //Callback handler
        private void ToggleActivationChangedHandler(Toggle toggle, bool isOn)
        {
            if (isOn == true)
            {
                if (toggleCallbackLock == false)
                {
                    int currentActiveToggleIndex = -1;
                    for (int x = 0; x < registeredToogles.Count; x++)
                    {
                        if (registeredToogles[x] == toggle)
                        {
                            // The active toggle is made non-interactable so a user click cannot
                            // leave the group with nothing selected.
                            registeredToogles[x].interactable = false;
                            currentActiveToggleIndex = x;
                        }
                        else
                        {
                            // Turning the others off raises their own events with isOn false,
                            // which this handler ignores, so this causes no recursion.
                            registeredToogles[x].isOn = false;
                            registeredToogles[x].interactable = true;
                        }
                    }

                    // The callback gets the 0-based position in registeredToogles, for example 2
                    // for the third registered toggle.
                    if (ToggleActiveCallback != null && currentActiveToggleIndex != -1)
                    {
                        ToggleActiveCallback(currentActiveToggleIndex);
                    }
                }

                // Cleared whether or not the body ran, so the lock never lasts beyond one isOn ==
                // true event.
                toggleCallbackLock = false;
            }
        }
    }
}
