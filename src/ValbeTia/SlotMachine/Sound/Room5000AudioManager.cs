/*
 * Adds a symbol sound channel and a screen shake sound to the win-BGM audio manager, and raises
 * the fade-out time to 15 seconds after any win.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5000AudioManager : WinBgmGameAudioManager
    {
        [HeaderAttribute("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip screenShakeSfx;
        public AudioClip[] symbolSfx;

        private bool isPlaySymbol = false;

        [HeaderAttribute("Sounds")]
        public float bgmFadeOutTime = 4f;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // The symbol source goes through the same SFX mixer group as the other effects.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            var t = fadeTime;
            if (spinManager.slotdata.totalWin > 0)
            {
                t = 15f;
            }
            return t;
        }

        public void PlayScreenShakeSfx()
        {
            // This uses the fifth multi-source slot, so asMultiSource needs at least five entries.
            PlaySfx(screenShakeSfx, asMultiSource[4]);
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // The symbol clip starts muted. Update raises its volume to 1 once asWinLine stops
            // playing, so the symbol sound is heard only after the win-line audio has finished.
            asSymbol.volume = 0f;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        protected override void Update()
        {
            #region Temp Solution
            /**
             * We fade out symbol audio when winlines are played
             */
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1f;
            }
            #endregion

            base.Update();
        }
    }
}
