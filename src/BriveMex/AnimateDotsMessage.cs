/*
 * Shows a looping run of dots in a UI Text, redrawn every 0.35 s starting at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
    public class AnimateDotsMessage : MonoBehaviour
    {
        [SerializeField] private Text targetTextComponent;
        private int currentDotCounts = 0;
        private string defaultMessage = "";
        private string connectionDots = "";


        private void Start()
        {
            InvokeRepeating("Animate", 0.0f, 0.35f);
        }

        public void UpdateDefaultMessage()
        {
            currentDotCounts = 0;
            connectionDots = "";
        }

        private void Animate()
        {
            // The count cycles 1, 2, 3, 0 and the dots clear at 3, so after the first round the
            // text, always led by one fixed dot, shows 2, 3, 4, then 1 dots.
            currentDotCounts = (currentDotCounts + 1) % 4;

            if (currentDotCounts == 3)
            {
                connectionDots = "";
            }
            else
            {
                connectionDots += ".";
            }

            if (targetTextComponent != null)
                targetTextComponent.text = ("").PadRight(1, '.') + connectionDots;
        }
    }
}
