/*
 * Extends the win-music audio manager with a symbol audio source, bonus clips on multi-source slot
 * 1, a jackpot pop-up on slot 5, per-line win clips and a random pick of the default music.
 * PlaySymbolSfx starts its clip muted, and Update raises it to full volume once asWinLine stops
 * playing, so the symbol sound is heard only after the line-win sound ends.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room6000AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;
        public AudioClip[] sfxLineWin;
        public AudioClip jackpotPopUpSfx;

        [Header("Pre-freespin")]
        [SerializeField] private AudioClip sfxCounterLoop;
        [SerializeField] private AudioClip sfxCounterEnd;
        [SerializeField] private AudioClip sfxIntroBonus;
        [SerializeField] private AudioClip sfxReveal;
        [SerializeField] private AudioClip sfxResultBonus;

        private bool isPlaySymbol;

        public override void BindSfxSources()
        {
            base.BindSfxSources();

            // Routes the symbol source through the sfx mixer group so sfx volume settings apply to
            // it.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlayCounterLoop()
        {
            // Started with the looping flag; PlayCounterEnd stops the multi sources before playing
            // the end clip.
            PlaySfx(sfxCounterLoop, asMultiSource[1],true);
        }

        public void PlayCounterEnd()
        {
            StopMultiSourceSfx();
            PlaySfx(sfxCounterEnd, asMultiSource[1]);
        }

        public void PlayBonusIntro()
        {
            PlaySfx(sfxIntroBonus, asMultiSource[1]);
        }

        public void PlayBonusReveal()
        {
            PlaySfx(sfxReveal, asMultiSource[1]);
        }

        public void PlayBonusResult()
        {
            PlaySfx(sfxResultBonus, asMultiSource[1]);
        }

        protected override float FadeOutTime()
        {
            // No fade-out time for this machine.
            return 0f;
        }

        public void PlayJackpotPopUp()
        {
            PlaySfx(jackpotPopUpSfx, asMultiSource[5]);
        }

        public void PlayLineWinSfx(int line)
        {
            PlaySfx(sfxLineWin[line], asWinLine);
        }
        
        public float PlaySymbolSfx(int clipIndex)
        {
            // The clip plays silently from the start and becomes audible later in Update; the clip
            // length in seconds is returned for the caller's timing.
            isPlaySymbol = true;
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();

            return symbolSfx[clipIndex].length;
        }

        public void StopAudioSourceSymbol()
        {
            asSymbol.Stop();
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

        protected void RandomDefault()
        {
            // An empty array leaves defaultBgm unchanged.
            if (clip.defaultBgmArray.Length == 0)
                return;
            
            // The integer Random.Range excludes its maximum, so any index from 0 to Length - 1 can
            // be chosen.
            clip.defaultBgm = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
        }

        protected override void Update()
        {
            if (isPlaySymbol)
            {
                // Waits on asWinLine, not asSymbol, before unmuting the symbol sound.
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
