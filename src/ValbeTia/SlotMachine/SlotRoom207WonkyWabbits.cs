using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 207
    /// </summary>
    public class SlotRoom207WonkyWabbits : SlotMachineDragon, ICustomAudio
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
        /// Must be assigned in the Inspector; PlayBonusSpinSfx reads its length.
        /// </summary>
        [SerializeField]
        private AudioClip bonusSpinSfx;

        /// <summary>
        /// Sfx will playing when win lines
        /// </summary>
        /// <param name="audioClipLength">will be use for Progressive</param>
        public void WinLineSfx(out float audioClipLength)
        {
            // One line plays lineSfx, 2 to 4 lines play lineWin2Sfx, and 0 or 5 and more play
            // lineWin3Sfx.
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, duckingProcessType: SoundDuckingSetting.OnlyDuckMusic);
            }
            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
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

        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }

    }
}
