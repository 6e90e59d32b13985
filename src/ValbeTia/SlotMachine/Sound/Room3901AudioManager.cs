/*
 * Adds a symbol sound to the win-BGM audio manager. The symbol clip starts muted and Update raises
 * it to full volume once the win-line source stops. It also sets a longer fade for wins and the
 * in-spin BGM fade-out rules.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound {
    public class Room3901AudioManager : WinBgmGameAudioManager {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip[] symbolSfx;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4.0f;
        public AudioClip freeSpinSelectSfx;
        public AudioClip multiplySfx;
        public AudioClip freespinRandomSfx;
        public AudioClip freespinRandomResultSfx;

        public AudioClip bigWinZoomSfx;

        private bool isPlaySymbol;

        /// <summary>
        /// A total win above zero lengthens the fade to 15 seconds; otherwise the fadeTime field is
        /// used.
        /// </summary>
        protected override float FadeOutTime() {
            float fadeTime = this.fadeTime;

            if (spinManager.slotdata.totalWin > 0) {
                fadeTime = 15f; // bigWinHoldTime
            }
            return fadeTime;
        }

        public void PlayBigWinAmountZoomSfx() {
            PlaySfx(bigWinZoomSfx, asMultiSource[1]);
        }

        public override void BindSfxSources() {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// Volume starts at 0 so the clip stays silent until Update sees the win-line audio has
        /// stopped.
        /// </summary>
        public void PlaySymbolSfx(int clipIndex) {
            isPlaySymbol = true;
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot() {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        /// <summary>
        /// Continuous mode never fades. Free mode drops to -80 at once, and any other mode tweens
        /// from 0 to -80 over FadeOutTime, keeping the tween id for cancelling.
        /// </summary>
        public override void PlayBGMFadeOut() {
            Debug.Log("the music stopped????????");
            if (playMode == BGMPlayMode.Continuous) {
                return;
            }

            if (spinManager.currentMode == SpinManager.Mode.Free) {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            }
            else {
                float fadeTime = FadeOutTime();
                fadeOutBGMTween = LeanTween.value(
                gameObject,
                0f,
                -80f,
                fadeTime).setOnUpdate((float val) => {
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                }).id;
            }
        }

        protected override void Update() {
            // Unmutes the symbol clip once, as soon as the win line is no longer playing.
            if (isPlaySymbol && !asWinLine.isPlaying) {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }
            base.Update();
        }
    }
}
