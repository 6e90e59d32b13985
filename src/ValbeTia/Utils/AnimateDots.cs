/*
 * Shows a cycling row of dots after a fixed text on an EasyFontTextMesh, a UI Text or both. Init
 * starts a repeating LeanTween delayed call, and each tick advances a counter and rebuilds the dot
 * suffix.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// animating dots for loading text
/// </summary>
namespace ValbeTia.Utils
{
    [System.Serializable]
    public class AnimateDots
    {
        #region Private Variables

        private StringBuilder dots = new StringBuilder();
        private int dotCounts = 0;
        private string defaultText = "";

        #endregion Private Variables

        #region Public Variables

        public EasyFontTextMesh targetTextMesh;
        public Text targetUITextMesh;
        public float repeatRate = 0.1f;

        #endregion Public Variables

        /// <summary>
        /// -1 means no tween has been started; Init cancels the previous id before storing a new
        /// one, so calling it again does not stack timers.
        /// </summary>
        private int tween = -1;

        #region MonoBehaviours

        private void OnDisable()
        {
            if (tween != -1) { LeanTween.cancel(tween); }
        }

        #endregion MonoBehaviours

        public void Init(string defaultText)
        {
            this.defaultText = defaultText;
            LeanTween.cancel(tween);
            tween = LeanTween.delayedCall(repeatRate, () =>
            {
                AnimateDotsMessage();
            }).setRepeat(-1).id;
        }

        #region Private Functions

        private void AnimateDotsMessage()
        {
            // In steady state the counter goes 0, 1, 2 (each adds a dot) and then 3 (clears), so
            // with the fixed "." the text shows 2, 3, 4 and then 1 dot. The first cycle starts
            // from 0, so it shows only 2 and 3 before clearing.
            dotCounts = (dotCounts + 1) % 4;
            if (dotCounts == 3)
            {
                dots = new StringBuilder();
            }
            else
            {
                dots.Append(".");
            }
            // Both targets are optional and updated separately; with neither set the counter still
            // advances.
            if (targetTextMesh != null)
            {
                targetTextMesh.Text = defaultText + "." + dots;
            }
            if (targetUITextMesh != null)
            {
                targetUITextMesh.text = defaultText + "." + dots;
            }
        }

        #endregion Private Functions
    }
}
