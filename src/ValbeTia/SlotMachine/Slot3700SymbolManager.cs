// Project class (was missing): the symbol cell of room 3700, whose Spartan symbols play a series of feature animations.
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// AnimateHighPayIcon(step) plays the cell's clip "icon + highPayClips[step]": 0 shield up,
    /// 1 hit, 2 turn into the sticky wild, 3 group defend, 4 hold after the hit, 5 back to idle.
    /// </summary>
    public class Slot3700SymbolManager : SymbolManager
    {
        public string[] highPayClips = new string[] { "-ShieldUp", "-Hit", "-ToWild", "-Defend", "-GetHit", "-Idle" };

        public void AnimateHighPayIcon(int step)
        {
            if (step < 0 || step >= highPayClips.Length)
            {
                return;
            }

            if (step == highPayClips.Length - 1)
            {
                PlayIdleClip();
                return;
            }

            PlayClip(Icon + highPayClips[step]);
        }
    }
}
