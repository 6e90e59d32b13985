/*
 * Room class that keeps SlotMachineP061's behaviour and the ISlotGame contract, and only logs a
 * warning "Spin" before passing each spin to the base.
 */
using DragonBones;
using OneSDK;
using OneSDK.Slot;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom6000GreatBlue :
        SlotMachineP061,
        ISlotGame
    {
        public SlotRoom6000GreatBlue() : base()
        {
        }

        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();

        }
    }
}
