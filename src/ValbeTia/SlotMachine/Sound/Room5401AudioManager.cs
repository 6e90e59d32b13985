/*
 * Extends the win-BGM audio manager with its own symbol AudioSource and clips for line wins,
 * full-reel symbols, reel stops and win voice-overs. A symbol sound starts muted, and Update
 * unmutes it once the win-line source goes quiet, so it stays silent while a line-win clip is
 * playing. Default-mode music is skipped entirely during free spins.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5401AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")] public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;

        [Header("Win Symbol")] public AudioClip sfxFullReelSymbol;
        public AudioClip sfxLineWin;
        public AudioClip[] wildSfx;
        public AudioClip[] symbolSfx;
        public AudioClip[] fullSymReelStopSfx;
        private bool isPlaySymbol = false;

        [Header("Sounds")] public float bgmFadeOutTime = 4f;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Routes the symbol source into the SFX mixer group, as the other effect sources are
            // routed by the base class.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            return 0;
        }

        public void PlayLineWinSfx()
        {
            PlaySfx(sfxLineWin, asWinLine);
        }

        public void PlayFullReelSymSfx()
        {
            // Full-reel symbol sounds use slot 5 of asMultiSource, the same slot
            // StopFullReelSymSfx stops.
            PlaySfx(sfxFullReelSymbol, asMultiSource[5]);
        }

        public void StopFullReelSymSfx()
        {
            if (asMultiSource[5] != null)
                asMultiSource[5].Stop();
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public void PlaySfxWinVO()
        {
            // Integer Random.Range excludes its upper bound, so with 8 voice-overs the index is 4
            // to 7; entries 0 to 3 are never picked here.
            var index = Random.Range(4, clip.environmentVoiceOvers.Length);

            if (clip.environmentVoiceOvers[index] != null)
                PlaySfx(clip.environmentVoiceOvers[index], asMultiSource[1]);
        }

        public void PlayReelStopSfx(int count)
        {
            // Counts past the end of fullSymReelStopSfx play nothing.
            if (count < fullSymReelStopSfx.Length)
                PlaySfx(fullSymReelStopSfx[count], asSymbol);
        }

        public void StopSymbolSfx()
        {
            if (asSymbol != null)
                asSymbol.Stop();
        }

        public override void EnterDefault()
        {
            // In free spin mode the current music is left untouched.
            if (spinManager.enterFreeSpinMode)
                return;

            switch (playMode)
            {
                case BGMPlayMode.Continuous:
                default:
                    baseAudio.asBGM.clip = clip.defaultBgm;
                    baseAudio.asBGM.Play();
                    break;
                case BGMPlayMode.OnlyWhenSpinning:
                    asBGMInSpin.clip = clip.defaultBgm;
                    asBGMInSpin.Play();
                    // The in-spin BGM starts at -80 dB on its mixer parameter, which is
                    // effectively silent.
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
                    break;
            }

            if (asAmbience != null)
                PlayAmbienceSfx(clip.normalModeAmbience, true);
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        protected override void Update()
        {
            // Restores full symbol volume once asWinLine is idle; the symbol clip has been playing
            // the whole time, so only its remaining part is heard.
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1f;
            }
            base.Update();
        }
    }
}
