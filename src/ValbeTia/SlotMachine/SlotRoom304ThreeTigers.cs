/*
 * Room-specific Egghead machine that supplies win-line audio, reel climax clips and the big-win
 * display for this room. Unlike the sibling rooms, its WinLineSfx sets the music volume directly
 * and plays its clips without ducking.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.InGame;
using ValbeTia.Localization;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.CustomBigWin;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom304ThreeTigers : SlotMachineEgghead, ICustomAudio
    {
        public AudioClip lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;
        public GameObject bigWinContent;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            // The music volume is set here instead of being ducked per clip, which is why every
            // tier below uses DoNotDuck.
            SoundManager.SetVolumeMusic(20);

            // 1 line gives lineSfx, 2 to 4 give lineWin2Sfx, and anything else, including 0, gives
            // lineWin3Sfx. Each branch reports the chosen clip's length.
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            }

            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            }

            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            }
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom304>().ShowBigWinContent(spinManager.slotdata.totalWin, 0f);
        }

        /// <summary>
        /// An out-of-range index throws.
        /// </summary>
        public override AudioClip GetClimaxSoundSet(int index = 0) { return reelClimaxSoundSet[index]; }

    }
}
