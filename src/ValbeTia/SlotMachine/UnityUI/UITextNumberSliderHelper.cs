/*
 * Forwards a UITextNumberSlider's slide-started and slide-completed callbacks to two UnityEvents
 * set in the Inspector, so scene objects can react to a slide without code.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class UITextNumberSliderHelper : MonoBehaviour
    {
        [SerializeField]
        private UITextNumberSlider component;
        [SerializeField]
        UnityEvent onSlideStarted;
        [SerializeField]
        UnityEvent onSlideCompleted;

        /// <summary>
        /// Uses a UITextNumberSlider on the same GameObject when none is assigned, then subscribes
        /// both events' Invoke methods, one subscription each per Awake.
        /// </summary>
        private void Awake()
        {
            if(component == null)
            {
                component = this.GetComponent<UITextNumberSlider>();
            }
            if(component == null)
            {
                Debug.LogError(string.Format("On {0}, TextNumberSlider component is missing!", this.gameObject.name));
            }

            component.slideStartedCallback += onSlideStarted.Invoke;
            component.slideCompletedCallback += onSlideCompleted.Invoke;
        }

    }
}
