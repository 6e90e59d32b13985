/*
 * Slot room that uses SlotMachineCoconut's behavior unchanged and adds no members.
 */
using UnityEngine;

using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom100SantaSurprise : SlotMachineCoconut
    {
        
    }
}
