/*
 * Adds a two-second fade of the big-win sound and makes resuming the music cancel that fade, stop
 * the big-win source and set its volume back to 1.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room1700AudioManager : GameAudioManager
    {
        public override void PlayBGMContinued()
        {
            base.PlayBGMContinued();
            LeanTween.cancel(fadeOutBigWinSfxTween);
            asBigWin.Stop();
            asBigWin.volume = 1;
        }

        public override void FadeOutBigWinSfx()
        {
            // The tween id is kept so PlayBGMContinued can cancel a fade in progress; on
            // completion the volume is set back to 1 so the next big win starts at full level.
            fadeOutBigWinSfxTween = LeanTween.value(gameObject, 1.0f, 0, 2.0f).setOnUpdate(
            (float val) =>
            {
                asBigWin.volume = val;
            }).setOnComplete(() =>
            {
                asBigWin.Stop();
                asBigWin.volume = 1;
            }).id;
        }
    }
}
