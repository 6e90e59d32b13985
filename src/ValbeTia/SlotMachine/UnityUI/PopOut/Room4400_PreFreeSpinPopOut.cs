/*
 * Hosts the pre-free-spin minigame in a pop-out panel. Setup finds the manager and audio
 * controller and subscribes to the manager's completion callback. Pre-activation starts the music
 * and inits the manager with the remaining free-spin count read from the SlotDataController in
 * parameters[0]. On completion the music stops and the "SendRequest/1" string function is fired.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class Room4400_PreFreeSpinPopOut : PopOutPanel
    {
        public Room4400_PreFreeSpinManager PreFreeSpinManager;
        public SlotMachineAudioController AudioController;

        private SlotDataController m_FreeSpinData;

        private int m_AmountOfFreeSpinLeft = -1;
        protected override void ExecuteSetup(object[] parameters)
        {
            if(PreFreeSpinManager == null)
            {
                PreFreeSpinManager = GetComponent<Room4400_PreFreeSpinManager>();
            }

            if (AudioController == null)
            {
                AudioController = FindObjectOfType<SlotMachineAudioController>();
            }

            PreFreeSpinManager.OnCompleted += OnGameCompleted;
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            AudioController.PlayAudio("MainEvent_Music/PreFreeSpinBGM");
            m_FreeSpinData = (SlotDataController)parameters[0];
            m_AmountOfFreeSpinLeft = m_FreeSpinData.remainingFreeSpinCount;
            PreFreeSpinManager.Init(m_AmountOfFreeSpinLeft);
        }

        /// <summary>
        /// Forwards the UI button to the manager, which ignores every click after the first until
        /// it is reset.
        /// </summary>
        public void OnButtonClicked()
        {
            PreFreeSpinManager.OnButtonClicked();
        }
        
        protected void OnGameCompleted()
        {
            AudioController.StopAudio("MainEvent_Music/PreFreeSpinBGM");
            FireCustomStringFunction("SendRequest/1");
        }
    }
}
