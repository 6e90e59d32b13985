using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 201
    /// </summary>
    public class SlotRoom201LuckyAngler : SlotMachineDragon
    {
        /// <summary>
        /// Bonus Spin Sfx
        /// </summary>
        public AudioClip bonusSpinSfx;

        /// <summary>
        /// Returns the clip length so the caller can wait out the bonus spin sound.
        /// </summary>
        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }
    }

}
