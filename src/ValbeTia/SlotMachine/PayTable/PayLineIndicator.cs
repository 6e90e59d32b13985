/*
 * Highlights a paid line in the pay table by fading the other lines. On a winning-line event every
 * line is first restored to full opacity. Then each line whose index differs from line.Line has
 * the images under its Image_Bg child set to alpha 0.2. A reset event only restores opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class PayLineIndicator : MonoBehaviour
    {
        #region Variable

        /// <summary>
        /// Indexed by line number, matching WinningLine.Line. Each entry needs an Image_Bg child,
        /// or Find returns null and the lookup throws.
        /// </summary>
        public GameObject[] winLine;

        #endregion

        #region Private/Protected Variable
        private Image[] lineImages;

        #endregion

        #region Unity Callback Function
        void OnEnable()
        {
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler += ActivateWinLinePattern;
            SlotMachineEvent.OnResetPayTableIndicatorHandler += DeactiveWinIndicator;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler -= ActivateWinLinePattern;
            SlotMachineEvent.OnResetPayTableIndicatorHandler -= DeactiveWinIndicator;
        }

        public void ActivateWinLinePattern(WinningLine line, int iconCode)
        {
            DeactiveWinIndicator();

            for (int i = 0; i < winLine.Length; i++)
            {
                // A line of -1 fades nothing, leaving every line at full opacity.
                if (i != line.Line && line.Line != -1)
                {
                    lineImages = winLine[i].transform.Find("Image_Bg").GetComponentsInChildren<Image>();

                    foreach (Image r in lineImages)
                    {
                        // Only alpha changes; RGB is kept.
                        r.color = new Color(r.color.r, r.color.g, r.color.b, 0.2f);
                    }

                }
            }
        }

        public void DeactiveWinIndicator()
        {
            for (int i = 0; i < winLine.Length; i++)
            {
                lineImages = winLine[i].transform.Find("Image_Bg").GetComponentsInChildren<Image>();

                foreach (Image r in lineImages)
                {
                    r.color = new Color(r.color.r, r.color.g, r.color.b, 1.0f);
                }

            }
        }

        #endregion
    }
}
