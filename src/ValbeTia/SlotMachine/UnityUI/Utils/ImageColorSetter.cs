/*
 * Switches an Image to a set color and back, remembering the color the Image had before the first
 * switch.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ImageColorSetter : MonoBehaviour
    {
        [SerializeField]
        private Image imageComponent;
        [SerializeField]
        private Color targetColor;

        private Color originalColor;

        /// <summary>
        /// Guards originalColor so that later ExecuteSetColor calls don't overwrite it with
        /// targetColor.
        /// </summary>
        private bool originalColorCaptured = false;
        /// <summary>
        /// Captures the color here so the restore value predates any switch. The capture in
        /// ExecuteSetColor covers a call made before Awake has run.
        /// </summary>
        private void Awake()
        {
            if (imageComponent == null)
            {
                imageComponent = this.GetComponent<Image>();
            }
            CaptureOriginalColor();
        }

        public void ExecuteSetColor()
        {
            CaptureOriginalColor();
            imageComponent.color = targetColor;
        }

        /// <summary>
        /// Before any capture, this applies the default Color, which is transparent black.
        /// </summary>
        public void ResumeColor()
        {
            imageComponent.color = originalColor;
        }

        private void CaptureOriginalColor()
        {
            if (!originalColorCaptured)
            {
                originalColor = imageComponent.color;
                originalColorCaptured = true;
            }
        }
    }
}
