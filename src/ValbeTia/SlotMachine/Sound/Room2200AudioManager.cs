/*
 * Plays this room's extra sound effects on top of GameAudioManager. BindSfxSources routes three
 * more sources into the shared SFX mixer group. Each animation method swaps in a caller-supplied
 * clip on its own source.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2200AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource ashighpay1;
        public AudioSource ashighpay2;
        public AudioSource asmystery;

        [Header("Symbol Sounds")]
        public AudioClip highPay1;
        public AudioClip highPay2;

        public AudioClip megaBigWin;
        public AudioClip coinCollectedSfx;


        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Runs after the base binding, so these sources join the same SFX mixer group as the
            // inherited ones.
            ashighpay1.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            ashighpay2.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            asmystery.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void HighPay1AnimationSfx(AudioClip clip)
        {
            // Setting the clip and calling Play restarts this source, cutting off any sound it was
            // still playing.
            ashighpay1.clip = clip;
            ashighpay1.Play();

        }
        public void HighPay2AnimationSfx(AudioClip clip)
        {
            ashighpay2.clip = clip;
            ashighpay2.Play();
        }

        public void MysteryAnimationSfx(AudioClip clip)
        {
            asmystery.clip = clip;
            asmystery.Play();
        }

        

        public void MegaBigWinSfx()
        {
            // Reuses the inherited asBigWin source, so whichever big-win clip starts last replaces
            // the other.
            asBigWin.clip = megaBigWin;
            asBigWin.Play();
        }

    }

}
