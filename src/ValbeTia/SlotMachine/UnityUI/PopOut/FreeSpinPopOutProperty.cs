/*
 * Serializable settings record that pairs a free spin type with the pop-out panel to show, a
 * keyword for looking up free spin data and an integer trigger condition. Its values are set in
 * the Unity inspector and read only through getters.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    [System.Serializable]
    public class FreeSpinPopOutProperty
    {
        [SerializeField]
        private FreeSpinType freespinType;
        [SerializeField]
        private PopOutPanel popOutPanelComponent;
        [SerializeField]
        private string freespinDataKeyword;
        [SerializeField]
        private int triggetCondition;

        public FreeSpinType GetFreeSpinType()
        {
            return freespinType;
        }

        public PopOutPanel GetPopOutPanel()
        {
            return popOutPanelComponent;
        }

        public string GetFreeSpinDataKeyword()
        {
            return freespinDataKeyword;
        }

        public int GetTriggerCondition()
        {
            return triggetCondition;
        }
    }
}
