/*
 * Room audio that extends the win-BGM manager. It adds a symbol source on the sfx mixer group and
 * uses a longer music fade after winning spins. Symbol sounds start muted and are raised to full
 * volume by Update only once the win-line source has stopped. A jackpot entry sound is layered on
 * the base behaviour.
 */
using ValbeTia.SlotMachine.Game;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room4500AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;
        public AudioClip allGodAppearSfx;
        public AudioClip[] symbolSfx;

        [Header("Fu Feature")]
        public AudioClip fuAppear;
        public AudioClip fuWildLands;
        public AudioClip fuParticle;

        [Header("Lu Feature")]
        public AudioClip luAppear;
        public AudioClip luOpenScroll;
        public AudioClip luWildStack;

        [Header("Shou Feature")]
        public AudioClip shouAppear;
        public AudioClip shouSymGiven;
        public AudioClip shouSymRunning;
        public AudioClip shouSymAnimate;

        public AudioClip mysterySymReveal;

        private bool isPlaySymbol;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4.0f;

        public override void BindSfxSources()
        {
            base.BindSfxSources();

            // Runs after the base binding so the symbol source joins the same sfx mixer group.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            float fadeTime = this.fadeTime;
            // Any positive totalWin lengthens the fade to 15; otherwise the configured fadeTime is
            // used.
            if (spinManager.slotdata.totalWin > 0)
            {
                fadeTime = 15;
            }
            return fadeTime;
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // The sound starts silent so it does not cover a playing win line; clipIndex must lie
            // within symbolSfx.
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            // Added after the base jackpot entry logic has run.
            PlaySfx(clip.enterJackpotSfx, null, false);
        }

        protected override void Update()
        {
            // Checked every frame before base.Update; clearing the flag means the volume is raised
            // only once per PlaySymbolSfx call.
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }

            base.Update();
        }
    }
}
