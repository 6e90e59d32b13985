/*
 * Adds symbol, wild, splash, gold fish and free-spin transition sounds to the shared win-BGM audio
 * manager. A symbol sound starts at volume 0 and is raised to full in Update once the win-line
 * source is not playing, so it stays silent while a win line sounds. The fade-out time grows to 15
 * when the spin has a win.
 */
using UnityEngine;
using ValbeTia.Utils;
 
namespace ValbeTia.SlotMachine.Sound
{
    public class Room4700AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip[] symbolSfx;
        public AudioClip wildGlow;
        public AudioClip splash1;
        public AudioClip splash2;
        public AudioClip goldFishAppear;
        public AudioClip freespinTransSfx;

        private bool isPlaySymbol;
  
        [Header("Sounds")]        
        public float bgmFadeOutTime = 4f;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // The symbol source is routed to the base SFX mixer group after the base sources are
            // bound.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            float fadeOutTime = fadeTime;
            if (spinManager.slotdata.totalWin > 0)
            {
                // With any win, the fade-out is 15 instead of the default fadeTime.
                fadeOutTime = 15;
            }

            return fadeOutTime;
        }

        public void PlayFreeSpinTransSfx()
        {
            PlaySfx(freespinTransSfx, asMultiSource[1], false);
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // Volume stays at 0 until Update sees that asWinLine is not playing. If no win line is
            // playing, this happens on the next frame.
            asSymbol.volume = 0;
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
            if(isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }

            // The symbol check runs before base.Update each frame.
            base.Update();
        }

    }
}
