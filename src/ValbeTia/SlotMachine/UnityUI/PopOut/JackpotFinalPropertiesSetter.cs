/*
 * Writes the jackpot amount from the JackpotData in parameter[0] and activates only the objects
 * whose integer jackpotType equals its type.
 */
using System;
using ValbeTia.SlotMachine.UnityUI.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class JackpotFinalPropertiesSetter : PropertiesSetter
    {
        [Serializable]
        public class Properties
        {
            public int jackpotType;
            public GameObject objectReference;
        }

        [SerializeField]
        private Properties[] propertieses;

        [SerializeField]
        private ImageTextHandler amountText;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            SlotDataController.JackpotData jackpotData = (SlotDataController.JackpotData)parameter[0];

            amountText.SetText(jackpotData.amount.ToString());

            // Types are compared as raw integers; duplicate entries for a type all show, and if
            // none matches, all are hidden.
            for(int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].jackpotType == jackpotData.type)
                {
                    propertieses[i].objectReference.SetActive(true);
                } else
                {
                    propertieses[i].objectReference.SetActive(false);
                }
            }
        }
    }
}
