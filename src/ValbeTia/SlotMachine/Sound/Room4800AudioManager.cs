/*
 * Plays this room's sound: a random default music track, a jackpot entry sound, and symbol sounds
 * on their own source whose volume Update restores.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room4800AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        public AudioClip wildAppearSfx;

        public AudioClip[] symbolSfx;

        private bool isPlaySymbol = false;

        [Header("Sounds")]                
        public float bgmFadeOutTime = 4f;

        public override void BindSfxSources()
        {
            // Routes asSymbol through the base SFX mixer group as well.
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            // This room uses no fade-out time.
            return 0;
        }

        /// <summary>
        /// Starts symbolSfx[clipIndex] muted and sets isPlaySymbol. Update sets the volume back to
        /// 1 once asWinLine stops playing.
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

        public override void EnterDefault()
        {
            RandomDefault();
            base.EnterDefault();
        }

        /// <summary>
        /// Picks a random default music track before base.EnterDefault runs. An empty array keeps
        /// the current track.
        /// </summary>
        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0)
            {
                return;
            }

            clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
        }

        protected override void Update()
        {
            if (isPlaySymbol)
            {
                // AudioSource not playing and it was playing before, reset volume
                if (!asWinLine.isPlaying)
                {
                    isPlaySymbol = false;
                    asSymbol.volume = 1;
                }
            }

            base.Update();
        }
    }
}
