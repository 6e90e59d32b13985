/*
 * Room game class that plays an intro voice line when play becomes ready and logs each spin before
 * handing off to the base slot machine.
 */
using System.Runtime.InteropServices.ComTypes;
using BlackCatSystem.Extension;
using BlackCatSystem.Utility;
using OneSDK;
using OneSDK.Slot;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom5700QueenFemida : SlotMachineP058, ISlotGame
    {
        private Room5700AudioManager room5700Audio;

        protected override void Awake()
        {
            // Assigned before base.Awake runs, so it is set before any base initialisation.
            room5700Audio = FindObjectOfType<Room5700AudioManager>();
            base.Awake();
        }

        protected override void ReadyToPlay()
        {
            room5700Audio.PlaySfxIntroVO();
            base.ReadyToPlay();
        }
        
        public override void DoSpin ()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
