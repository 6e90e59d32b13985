/*
 * Room-specific Egghead machine whose overrides and ICustomAudio method route audio and big-win
 * presentation to this room's assets. Climax clips are looked up by index, win-line sounds are
 * tiered by the number of winning lines, and the spin total goes to the room's own big-win
 * component.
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
    public class SlotRoom303PhantomCash : SlotMachineEgghead, ICustomAudio
    {
        [SerializeField] private AudioClip[] reelClimaxSoundSet;
        public GameObject bigWinContent;

        public AudioClip lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;

        public override AudioClip GetClimaxSoundSet(int index = 0) { return reelClimaxSoundSet[index]; }

        /// <summary>
        /// Requires bigWinContent to carry a CustomBigWinRoom303 component.
        /// </summary>
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom303>().ShowBigWinContent(spinManager.slotdata.totalWin, 0f);
        }

        public void WinLineSfx(out float audioClipLength)
        {
            // Stopping the current effects first keeps the tier clips from overlapping earlier
            // sounds.
            SoundManager.StopSFX();

            // For example, 1 line gives lineSfx, 4 lines give lineWin2Sfx and 6 lines give
            // lineWin3Sfx. The length goes back through the out parameter.
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }

            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }

            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }
        }
    }
}
