/*
 * Adds to the win-music audio manager a separate symbol sound source, a jackpot entry sound and a
 * room-specific background-music fade. A symbol sound starts muted, and Update raises it to full
 * volume once the win-line source has stopped, so the two do not sound together. The music fade
 * drives the "volumeBGMInSpin" mixer parameter. It cuts the parameter at once in mode 1 and
 * otherwise fades it over a time that is longer when the spin won.
 */
using UnityEngine;
using UnityEngine.Audio;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3900AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip[] symbolSfx;
        public AudioClip freeSpinSelectSfx;
        public AudioClip multiplySfx;
        public AudioClip freespinRandomSfx;
        public AudioClip freespinRandomResultSfx;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        bool isPlaySymbol;

        /// <summary>
        /// Any win above zero lengthens the fade to 15 seconds; otherwise the inherited fadeTime is
        /// used.
        /// </summary>
        protected override float FadeOutTime()
        {
            var fadeTime = this.fadeTime;
            if (spinManager.slotdata.totalWin > 0)
            {
                fadeTime = 15f;
            }

            return fadeTime;
        }

        /// <summary>
        /// Routes the symbol source through the same SFX mixer group as the base sources.
        /// </summary>
        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// The clip starts at volume 0 and Update unmutes it; clipIndex must be within symbolSfx.
        /// </summary>
        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            // In continuous play mode the music is left untouched.
            if (this.playMode == BGMPlayMode.Continuous) return;

            if (spinManager.currentMode == 1)
            {
                // Mode 1 drops the parameter to -80 dB at once, with no tween.
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                return;
            }

            var chosenFadeTime = FadeOutTime();

            // Otherwise the parameter is tweened from 0 dB to -80 dB, and the tween id is stored
            // in fadeOutBGMTween.
            fadeOutBGMTween = LeanTween.value(gameObject, 0, -80f, chosenFadeTime).setOnUpdate((float val) =>
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
            }).id;
        }

        /// <summary>
        /// The symbol source is checked each frame before the base update runs.
        /// </summary>
        protected override void Update()
        {
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }
            base.Update();
        }
    }
}
