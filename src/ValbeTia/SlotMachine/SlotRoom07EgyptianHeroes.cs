/*
 * Slot room on SlotMachineBanana with its own win-line sound: WinLineSfx stops playing effects,
 * sets music volume to 20, reports the assigned lineSfx length and plays that clip with ducking
 * off.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom07EgyptianHeroes : SlotMachineBanana, ICustomAudio
    {
        public AudioClip lineSfx;

        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            SoundManager.SetVolumeMusic(20f);
            audioClipLength = lineSfx.length;
            SoundManager.PlaySFX(lineSfx, false, 0f, float.MaxValue, float.MaxValue, Vector3.zero, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
        }
    }
}
