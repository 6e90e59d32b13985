/*
 * Sets the alive time of one toast message, chosen by situation and itemIndex, on the assigned
 * BetInfoPanel.
 */
using ValbeTia.SlotMachine.UnityUI.Reel;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ToastMessageAliveTimeUpdateHelper : MonoBehaviour
    {
        [SerializeField]
        BetInfoPanel infoPanelComponent;
        [SerializeField]
        BetInfoPanel.Situation situation;
        [SerializeField]
        int itemIndex;

        [SerializeField]
        float offsetTime;

        /// <summary>
        /// The first parameter must be a boxed float, which the cast unboxes. For example, 2.5 with
        /// an offsetTime of 0.5 sets an alive time of 3.
        /// </summary>
        public void Execute(object[] parameters)
        {
            infoPanelComponent.UpdateToastMessageAliveTime(situation, itemIndex, (float)parameters[0] + offsetTime);
        }

        /// <summary>
        /// Uses offsetTime alone as the alive time.
        /// </summary>
        public void Execute()
        {
            infoPanelComponent.UpdateToastMessageAliveTime(situation, itemIndex, offsetTime);
        }
    }
}
