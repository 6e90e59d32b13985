/*
 * Audio for this room. It routes the symbol source to the shared SFX mixer group, plays a
 * per-symbol clip whose volume stays at zero until the win-line source finishes, uses a longer BGM
 * fade after a win, and adds entry sounds for bonus and jackpot. The line manager calls
 * PlaySymbolSfx with an index into symbolSfx, and Update restores the symbol volume once asWinLine
 * stops playing.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3600AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip[] symbolSfx;
        public AudioClip enterFreeSpinBgm;
        public AudioClip bonusSelectSfx;
        public AudioClip freeSpinSelectSfx;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;

        /// <summary>
        /// Set by PlaySymbolSfx and cleared by Update once the symbol source's volume is restored.
        /// </summary>
        bool isPlaySymbol;

        /// <summary>
        /// Fade length for the BGM: the inherited fadeTime, or 15 seconds when the current spin has
        /// any total win.
        /// </summary>
        protected override float FadeOutTime()
        {
            float finalFadeTime = fadeTime;

            if (currentSlotMachine.spinManager.slotdata.totalWin > 0)
            {
                finalFadeTime = 15f;
            }

            return finalFadeTime;
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();

            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// Starts the clip at zero volume. Update raises it to 1 on the first frame in which
        /// asWinLine is not playing, so the symbol clip runs unheard until the win-line sound ends.
        /// clipIndex must lie within symbolSfx.
        /// </summary>
        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0;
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

        /// <summary>
        /// In free spins the in-spin BGM mixer volume drops straight to -80 dB. In other modes it
        /// tweens from 0 to -80 over FadeOutTime, and the tween id is kept in fadeOutBGMTween.
        /// </summary>
        public override void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");

            if (playMode == BGMPlayMode.Continuous) // Continuous mode: nothing to fade
                return;

            if (spinManager.currentMode == SpinManager.Mode.Free)
            {
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
            }
            else
            {
                float fadeTime = FadeOutTime();
                fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, fadeTime).setOnUpdate(
                    delegate (float val)
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }
                    ).id;
            }
        }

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
