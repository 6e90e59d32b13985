/*
 * Holds a coin collect clip and adds a two-second fade of the big-win sound; resuming the music
 * cancels that fade, stops the big-win source and sets its volume back to 1.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room1900AudioManager : GameAudioManager
    {

        public AudioClip coinCollectsfx;

        public override void PlayBGMContinued()
        {
            base.PlayBGMContinued();
            LeanTween.cancel(fadeOutBigWinSfxTween);
            asBigWin.Stop();
            asBigWin.volume = 1;
        }

        public override void FadeOutBigWinSfx()
        {
            // The id is stored so PlayBGMContinued can cancel a fade in progress; the completion
            // step sets the volume back to 1 for the next big win.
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
