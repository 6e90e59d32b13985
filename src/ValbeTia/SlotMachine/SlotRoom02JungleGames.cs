/*
 * Slot room that takes all its behavior from SlotMachineBanana and adds nothing.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom02JungleGames : SlotMachineBanana
    {
        
    }
}
