/*
 * Event-win panel for jackpot wins. Before it is shown, it reads the JackpotData in parameters[0],
 * sets the target amount and activates only the objects configured for that jackpot category.
 * FireEventWithJackpotType reports a state string that combines an event key with the category.
 */
using System;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class JackpotFinalPopOutPanel : EventWinPopOutPanel
    {
        [Serializable]
        public class Properties
        {
            public JackpotCategory jackpotType;
            public UnityEngine.GameObject objectReference;
        }

        [UnityEngine.SerializeField]
        private Properties[] propertieses;

        private JackpotCategory currentJackpotType;

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            SlotDataController.JackpotData jackpotData = (SlotDataController.JackpotData)parameters[0];
            SetTargetAmount(jackpotData.amount);
            currentJackpotType = (JackpotCategory)jackpotData.type;

            // Every entry whose category matches is activated, so duplicate entries all show; if
            // none matches, all objects stay hidden.
            for (int i = 0; i < propertieses.Length; i++)
            {
                if (propertieses[i].jackpotType == currentJackpotType)
                {
                    propertieses[i].objectReference.SetActive(true);
                } else
                {
                    propertieses[i].objectReference.SetActive(false);
                }
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
        }

        public void FireEventWithJackpotType(string eventKey)
        {
            // The category is formatted by enum ToString, giving its name, or its number when the
            // value has no name; for example, key "Open" yields "Open:" followed by that name.
            ReportState(eventKey + ":" + currentJackpotType);
        }
    }
}
