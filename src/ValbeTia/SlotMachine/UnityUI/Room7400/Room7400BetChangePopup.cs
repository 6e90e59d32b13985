/*
 * Shows a bet change popup one at a time and hides it automatically just before its animation clip
 * ends.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    public class Room7400BetChangePopup : MonoBehaviour
    {
        [SerializeField]
        private GameObject popup;
        [SerializeField]
        private Animation animationClip;
        [SerializeField]
        private bool isActive;
        private float duration;

        private void Awake()
        {
            popup.SetActive(false);
            // The serialized flag is reset on load, so the popup starts hidden and can be shown.
            isActive = false;
            if (animationClip != null)
                duration = animationClip.GetClip("BetChange Popup").length;

        }

        public void ShowPopup()
        {
            if (popup != null && !isActive)
            {
                isActive = true;
                popup.SetActive(true);

                if (animationClip != null)
                    animationClip.Play(); 
                float clipDuration = animationClip != null ? animationClip.GetClip("BetChange Popup").length : duration;
                // Hides 0.1 seconds before the clip ends; for example, a 1.5 second clip hides at
                // 1.4 seconds. Calls made while the popup is active are ignored, so only one hide
                // is pending at a time.
                Invoke("HidePopup", clipDuration - 0.1f);
            }
        }

        private void HidePopup()
        {
            if (popup != null && isActive)
            {
                isActive = false;
                popup.SetActive(false);
            }
        }
    }
}
