/*
 * Room-specific Egghead machine that adds animated free-spin popups to the shared behaviour. While
 * enabled it listens to the popup manager's free-spin event, then moves and reskins the popup
 * object it is given. WinLineSfx picks a win clip by line count, GetClimaxSoundSet serves reel
 * climax clips from the inspector, and ShowBigWin passes the total win to the room's big-win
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
    public class SlotRoom301TornadoFarmEscape : SlotMachineEgghead, ICustomAudio
    {
        [SerializeField] private AudioClip[] reelClimaxSoundSet;
        public GameObject bigWinContent;

        public AudioClip lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;

        public override AudioClip GetClimaxSoundSet(int index = 0) { return reelClimaxSoundSet[index]; }

        /// <summary>
        /// This is paired with OnDisable, so the handler is attached only while the room is enabled
        /// and is not added twice across enable cycles.
        /// </summary>
        private void OnEnable()
        {
            PopUpManagerV1.OnFreeSpinPopupEvent += FreeSpinPopUpHandler;
        }

        protected override void OnDisable()
        {
            // The base cleanup still runs before the event is detached.
            base.OnDisable();
            PopUpManagerV1.OnFreeSpinPopupEvent -= FreeSpinPopUpHandler;
        }

        public void FreeSpinPopUpHandler(bool isShow, bool exitMode, GameObject popUp, float delay)
        {
            if (isShow)
            {
                // A shown popup moves to y 0 with a one-second bounce after the given delay. A
                // hidden one snaps down to y -3.5 in 0.1 seconds and ignores the delay.
                LeanTween.move(popUp, new Vector3(0, 0f, -2.5f), 1.0f).setEase(LeanTweenType.easeOutBounce).setDelay(delay);
            }
            else
            {
                LeanTween.move(popUp, new Vector3(0, -3.5f, -2.5f), 0.1f);
            }

            // The sprite choice does not depend on isShow, so a popup that is being hidden still
            // gets switched to the enter or exit art.
            if (!exitMode)
            {
                popUp.GetComponent<tk2dSprite>().SetSprite("popUpEnter");
            }
            else
            {
                popUp.GetComponent<tk2dSprite>().SetSprite("popUpExit");
            }
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom301>().ShowBigWinContent(spinManager.slotdata.totalWin, 0f);
        }

        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();

            // Uses the same tiers as the sibling rooms: 1 line gives lineSfx, 2 to 4 gives
            // lineWin2Sfx, and anything else gives lineWin3Sfx. Each clip ducks only the music.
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
