/*
 * Room audio manager that adds a symbol audio source routed to the sfx mixer group and changes how
 * the spin BGM fades out. Symbol, line loop and mystery scatter sounds share asSymbol, so starting
 * one replaces any clip still playing on it.
 */
using UnityEngine.Audio;
using UnityEngine;
namespace ValbeTia.SlotMachine.Sound
{
    public class Room3400AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioClip[] symbolSfx;
        public AudioClip freespinTrans;
        public AudioClip freespinRandomSpin;
        public AudioClip mysteryScatterPopSfx;

        public AudioClip lineLoopSfx;

        public override float PlayCoinSfx(AudioClip clip, AudioSource asCoin, bool looping = false)
        {
            // Coin sounds go through the ordinary PlaySfx path, with the looping flag passed on.
            return PlaySfx(clip, asCoin, looping);
        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // In continuous mode the music keeps playing; in mode 1 it is muted at once at -80 dB;
            // otherwise the volume tweens from 0 to -80 dB over FadeOutTime, and the tween id is
            // kept.
            if (playMode == BGMPlayMode.Continuous)
                return;
            if (spinManager.currentMode == 1)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                return;
            }
            var timefade = FadeOutTime();

            fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, timefade)
            .setOnUpdate((float val) =>
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
            }).id;
        }

        protected override float FadeOutTime()
        {
            var timeFade = fadeTime;

            // Any win stretches the fade to 15 s; otherwise fadeTime is used.
            if (spinManager.slotdata.totalWin > 0)
            {
                timeFade = 15;
            }

            return timeFade;
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public void PlayLineLoopSfx()
        {
            // When the clip is unassigned, nothing is started, and the source keeps whatever it
            // already has.
            if (lineLoopSfx != null)
            {
                asSymbol.clip = lineLoopSfx;
                asSymbol.Play();
            }
        }

        public void PlayMysteryScatterPopSfx()
        {
            if (mysteryScatterPopSfx != null)
            {
                asSymbol.clip = mysteryScatterPopSfx;
                asSymbol.Play();
            }
        }
    }
}
