/*
 * Plays slot-room sounds on top of the inherited manager: the symbol source goes through the SFX
 * mixer group, fade-out runs longer after a winning spin, and entering the jackpot adds its clip.
 * A symbol clip starts muted and is turned up by Update once the win-line source stops playing.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room4600AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;
        public AudioClip[] firePopSfx;
        public AudioClip dashingSymAppearSfx;
        bool isPlaySymbol = false;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;


        public override void BindSfxSources()
        {
            base.BindSfxSources();

            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }


        protected override float FadeOutTime()
        {
            float _fadeOutTime = fadeTime;

            // Any win replaces fadeTime with 15 seconds.
            if (spinManager.slotdata.totalWin > 0)
            {
                _fadeOutTime = 15f;
            }

            return (_fadeOutTime);
        }


        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;

            // The clip starts silent and becomes audible only after asWinLine stops; clipIndex
            // must be a valid index into symbolSfx.
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }


        public override void EnterJackpot()
        {
            base.EnterJackpot();

            PlaySfx(clip.enterJackpotSfx, null, false);
        }


        protected override void Update()
        {
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                // The volume is restored once and the flag is cleared.
                asSymbol.volume = 1f;
            }

            base.Update();
        }

    }

}
