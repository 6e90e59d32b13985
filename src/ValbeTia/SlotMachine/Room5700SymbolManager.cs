/*
 * Symbol behaviour for one room: a "WinFrame" frame is shown while the symbol animates and hidden
 * otherwise, and helpers move the symbol on Z or collapse it to zero scale.
 */
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class Room5700SymbolManager : SymbolManager
    {
        public Room5700SymbolManager () { }
        
        public override void Awake ()
        {
            base.Awake ();
            // The frame starts hidden.
            SYMBOL_FRAME = "WinFrame";
            if (GetFrame () != null)
            {
                GetFrame ().SetActive (false);
            }
        }
        
        public override void AnimateIcon ()
        {
            // isAnimationPlayed stops the sprite animation from restarting on repeated calls, but
            // the frame is switched on every call.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame ();
                spriteAnimator.Play (Icon + "-Animate");
                isAnimationPlayed = true;
            }

            GetFrame ().SetActive (true);
        }

        public override void StopAnimateIcon ()
        {
            base.StopAnimateIcon ();

            if (GetFrame () != null)
            {
                GetFrame ().SetActive (false);
            }
        }

        public void SetLayerAndPosition (float posZ = 0)
        {
            // Only Z changes; X and Y keep their current local values.
            GetSymbolObject ().transform.localPosition = new Vector3 (GetSymbolObject ().transform.localPosition.x, GetSymbolObject ().transform.localPosition.y, posZ);
        }

        /// <summary>
        /// Overridden as empty, so the base highlighting does not run for these symbols.
        /// </summary>
        public override void HighLightWinAndSpecialSymbol ()
        {
            //do nothing
        }

        public void HideSymbol (bool isHide = true)
        {
            // Zero scale hides the symbol without deactivating it; passing false restores scale
            // one, not any earlier scale.
            GetSymbolObject ().transform.localScale = isHide ? Vector3.zero : Vector3.one;
        }
    }
}
