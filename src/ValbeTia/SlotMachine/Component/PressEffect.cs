/*
 * Gives a button press feedback. Its scale drops by 0.1 on each axis and snaps back to the scale
 * captured in Start after 0.01 s. BlockClick also plays the start-spin sound when a
 * GameAudioManager was found.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Component
{
    public class PressEffect : MonoBehaviour
    {
        Vector3 defaultSize;
        /// <summary>
        /// Id of the pending snap-back call, so a quick second press can cancel it.
        /// </summary>
        int tweenScale;

        GameAudioManager audioManager;

        void Start()
        {
            defaultSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        #region for conventional button
        public void OnClickEffect()
        {
            // Resetting first makes rapid presses shrink from the default each time, for example 1
            // to 0.9, instead of compounding to 0.8.
            ResetDefault();
            transform.localScale = new Vector3(transform.localScale.x - 0.1f, transform.localScale.y - 0.1f, transform.localScale.z - 0.1f);
            tweenScale = LeanTween.delayedCall(gameObject, 0.01f, () =>
            {
                transform.localScale = defaultSize;
            }).id;
        }
        #endregion

        #region for block button
        public void BlockClick()
        {
            ResetDefault();
            if (audioManager != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.startSpinSfx);
            }

            transform.localScale = new Vector3(transform.localScale.x - 0.1f, transform.localScale.y - 0.1f, transform.localScale.z - 0.1f);
            tweenScale = LeanTween.delayedCall(gameObject, 0.01f, () =>
            {
                transform.localScale = defaultSize;
            }).id;
        }
        #endregion


        private void ResetDefault()
        {
            LeanTween.cancel(tweenScale);
            transform.localScale = defaultSize;
        }
    }

}
