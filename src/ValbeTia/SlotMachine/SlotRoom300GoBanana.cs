/*
 * Room-specific slot behaviour that plugs into the shared Egghead machine through overrides and
 * interface hooks. HandleIconCustomAnimation raises or restores a winning icon and its WinBox
 * highlight. WinLineSfx picks a win sound by the number of winning lines, GetClimaxSoundSet serves
 * reel climax clips, and ShowBigWin hands the spin total to this room's big-win display.
 * Everything it uses comes from inspector-assigned clips and objects, plus spinManager.slotdata
 * read at call time.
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
    public class SlotRoom300GoBanana : SlotMachineEgghead, ICustomAudio, SlotIconManager.ICustomIconAnimation
    {
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        public AudioClip lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;
        public AudioClip flipSfx;
        public GameObject bigWinContent;

        public void HandleIconCustomAnimation(GameObject gameObject, Vector3 defaultLocalPosition, bool animateStatus)
        {
            // A z offset of -1 is applied while animating, so a winning icon moves one unit along
            // negative z; the else branch restores the exact default position.
            float storeValue = -1;
            if (animateStatus)
            {
                gameObject.transform.localPosition = defaultLocalPosition + Vector3.forward * storeValue;
                // The WinBox child is optional; icons without it only get the position change.
                Transform child = gameObject.transform.Find("WinBox");
                if (child != null)
                {
                    child.gameObject.SetActive(true);
                    child.gameObject.GetComponent<tk2dSpriteAnimator>().Play("WinBox-Animate");
                }
            }
            else
            {
                gameObject.transform.localPosition = defaultLocalPosition;
                Transform child = gameObject.transform.Find("WinBox");
                if (child != null)
                {
                    child.gameObject.SetActive(false);
                    child.gameObject.GetComponent<tk2dSpriteAnimator>().Play("Stop");
                }
            }
        }

        /// <summary>
        /// The index must lie within the inspector array; an out-of-range index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override AudioClip GetClimaxSoundSet(int index = 0) { return reelClimaxSoundSet[index]; }

        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            // The flip clip plays first without ducking, and the line clip below is layered on top
            // of it; only the line clip's length is reported.
            SoundManager.PlaySFX(flipSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            // Tiers by winLineCount: 1 gives lineSfx, 2 to 4 gives lineWin2Sfx, and anything else,
            // including 0 or 5 and more, gives lineWin3Sfx. For example, 3 lines picks
            // lineWin2Sfx. Every branch sets audioClipLength before playing.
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

        public override void ShowBigWin()
            {
                // Hands the spin's total win to this room's own big-win component, with 0 as the
                // second argument.
                bigWinContent.GetComponent<CustomBigWinRoom300>().ShowBigWinContent(spinManager.slotdata.totalWin, 0f);
            }
    }
}
