/*
 * Audio manager for this room that adds a symbol sound source and room-specific clips to the
 * shared game audio manager. When sources are bound, the symbol source is routed to the base SFX
 * mixer group. Bonus and jackpot entry play their own clips after the base behaviour. Spin music
 * is faded out through the "volumeBGMInSpin" mixer parameter, with a duration that depends on the
 * spin mode and whether the spin won.
 */
using UnityEngine;
using UnityEngine.Audio;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3300AudioManager : GameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;

        public AudioClip[] symbolSfx;
        public AudioClip transformWildSfx;
        public AudioClip lightShotOutSfx;

        public AudioClip freespinPanelUpSfx;
        public AudioClip freespinPanelDownSfx;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4;

        protected override float FadeOutTime()
        {
            return bgmFadeOutTime;
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Routes the symbol source through the same SFX mixer group as the base sources, so
            // the SFX volume settings apply to it too.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            // clipIndex must be a valid index into symbolSfx.
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterBonus()
        {
            base.EnterBonus();
            PlaySfx(clip.enterBonusSfx);
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // In Continuous mode the spin music is left as it is.
            if (playMode == BGMPlayMode.Continuous)
            {
                return;
            }
            // In mode 1 the spin music drops to -80 dB at once. Otherwise a win fades it over 0.2
            // seconds, and no win fades it over FadeOutTime, which is 4 seconds by default.
            if (spinManager.currentMode == 1)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            }
            else
            {
                if (spinManager.slotdata.totalWin > 0)
                {
                    fadeOutBGMTween = LeanTween.value(gameObject, 0, -80, 0.2f).setOnUpdate((float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
                }
                else
                {
                    fadeOutBGMTween = LeanTween.value(gameObject, 0, -80, FadeOutTime()).setOnUpdate((float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
                }
            }
        }
    }
}
