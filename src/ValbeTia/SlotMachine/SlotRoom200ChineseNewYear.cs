using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 200
    /// </summary>
    public class SlotRoom200ChineseNewYear : SlotMachineDragon, ICustomAudio
    {
        /// <summary>
        /// nomal Line win sfx
        /// </summary>
        public AudioClip lineSfx;

        /// <summary>
        /// Line win sfx
        /// </summary>
        public AudioClip lineWin2Sfx;

        /// <summary>
        /// Line win sfx
        /// </summary>
        public AudioClip lineWin3Sfx;

        /// <summary>
        /// Bonus Spin Sfx
        /// </summary>
        public AudioClip bonusSpinSfx;

        /// <summary>
        /// Spinning sfx - firecracker
        /// </summary>
        public AudioClip spinningSfx1;

        /// <summary>
        /// Spinning sfx - gong
        /// </summary>
        public AudioClip spinningSfx2;

        /// <summary>
        /// Bonus Spinning sfx - CoinsIn1
        /// </summary>
        public AudioClip bonusSpinningSfx;

        /// <summary>
        /// Cycles 0, 1, 2 across calls to PlaySpinningSfx, so the three spinning clips rotate in a
        /// fixed order rather than at random.
        /// </summary>
        private int randomSpinningSfxCount;

        /// <summary>
        /// Sfx will playing when win lines
        /// </summary>
        /// <param name="audioClipLength">will be use for Progressive</param>
        public void WinLineSfx(out float audioClipLength)
        {
            // Picks the clip by the of-a-kind count: 3 plays lineSfx, 4 plays lineWin2Sfx, and any
            // other value, including 5 or 0, falls through to lineWin3Sfx.
            if (spinManager.slotdata.totalWinOfAKind == 3)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
            else if (spinManager.slotdata.totalWinOfAKind == 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
        }

        /// <summary>
        /// Returns the clip length so the caller can wait out the bonus spin sound.
        /// </summary>
        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }

        /// <summary>
        /// Returning null means no spinning sound is played in free spin mode.
        /// </summary>
        public override AudioSource PlaySpinningSfxInFreeSpinMode()
        {
            return null;
        }

        public override AudioSource PlaySpinningSfx()
        {
            AudioSource result;
            // The first spin plays bonusSpinningSfx, the second firecracker, the third gong, then
            // it repeats.
            if (randomSpinningSfxCount == 0)
            {
                result = bonusSpinningSfx.PlaySfx();
            }
            else if (randomSpinningSfxCount == 1)
            {
                result = spinningSfx1.PlaySfx();
            }
            else
            {
                result = spinningSfx2.PlaySfx();
            }

            randomSpinningSfxCount++;
            // Keeps the counter within 0..2; for example 2 becomes 3 and wraps back to 0.
            randomSpinningSfxCount %= 3;

            return result;
        }

    }

}
