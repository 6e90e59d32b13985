/*
 * Extends the win-BGM audio manager with a symbol source routed to the sfx mixer group, and adds
 * helpers for line-win, full-reel, symbol-hit and reel-stop sounds. The default-mode BGM is
 * skipped during free spins. Update sets the symbol source's volume back to 1 once a symbol sound
 * was started and the win-line source is no longer playing.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5900AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;

        [Header("Win Symbol")]
        public AudioClip sfxFullReelSymbol;
        public AudioClip[] sfxLineWin;
        public AudioClip wildSfx;
        public AudioClip[] sfxPJL;
        public AudioClip[] sfxXMQ;
        public AudioClip[] sfxWDL;
        public AudioClip[] sfxWS;
        public AudioClip[] sfxBeer;
        public AudioClip[] sfxShoes;
        public AudioClip[] sfxFan;
        public AudioClip[] sfxHairFork;

        [Header("FullScreen Voice Over")]
        public AudioClip[] room5900_fullscreen_VO;

        public AudioClip fullscreenTextShowSfx;

        public AudioClip[] fullSymReelStopSfx;
        public AudioClip jackpotPopUpSfx;

        [Header("Sounds")]
        /// <summary>
        /// Customize fade out time here.
        /// </summary>
        public float bgmFadeOutTime = 4;

        /// <summary>
        /// Set by PlaySymbolSfx and cleared by Update.
        /// </summary>
        private bool isPlaySymbol;

        /// <summary>
        /// Runs after the base binding, so the symbol source joins the same sfx mixer group.
        /// </summary>
        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        protected override float FadeOutTime()
        {
            return 0f;
        }

        /// <summary>
        /// line is an index into sfxLineWin, played on the win-line source.
        /// </summary>
        public void PlayLineWinSfx(int line)
        {
            PlaySfx(sfxLineWin[line], asWinLine, false);
        }

        /// <summary>
        /// Uses multi-source slot 5, the same slot StopFullReelSymSfx stops, so asMultiSource needs
        /// at least six entries.
        /// </summary>
        public void PlayFullReelSymSfx()
        {
            PlaySfx(sfxFullReelSymbol, asMultiSource[5], false);
        }

        public void StopFullReelSymSfx()
        {
            if (asMultiSource[5] != null)
                asMultiSource[5].Stop();
        }

        /// <summary>
        /// The 201 and 202 hits play the first clip of their arrays on multi-source slot 0.
        /// </summary>
        public void Play201HitSfx()
        {
            PlaySfx(sfxPJL[0], asMultiSource[0], false);
        }

        public void Play202HitSfx()
        {
            PlaySfx(sfxXMQ[0], asMultiSource[0], false);
        }

        /// <summary>
        /// Plays fullscreenTextShowSfx on the symbol source whatever the icon and count, and flags
        /// it for the volume reset in Update.
        /// </summary>
        public void PlaySymbolSfx(int icon, int numOfKind)
        {
            AudioClip clip = null;

            clip = fullscreenTextShowSfx;

            isPlaySymbol = true;
            asSymbol.clip = clip;
            asSymbol.Play();
        }

        /// <summary>
        /// count indexes fullSymReelStopSfx. With 3 clips, counts 0 to 2 play a sound and higher
        /// counts play nothing.
        /// </summary>
        public void PlayReelStopSfx(int count)
        {
            if (count < fullSymReelStopSfx.Length)
                PlaySfx(fullSymReelStopSfx[count], asSymbol, false);
        }

        public void StopSymbolSfx()
        {
            if (asSymbol != null)
                asSymbol.Stop();
        }

        /// <summary>
        /// Does nothing during free spins. Continuous mode, and any unlisted mode, plays defaultBgm
        /// on the base BGM source. OnlyWhenSpinning starts a random default clip with
        /// volumeBGMInSpin set to -80 dB. Ambience plays only if an ambience source exists.
        /// </summary>
        public override void EnterDefault()
        {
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
                    asBGMInSpin.clip = clip.defaultBgmArray[Random.Range(0, clip.defaultBgmArray.Length)];
                    asBGMInSpin.Play();
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                    break;
            }

            if (asAmbience != null)
                PlayAmbienceSfx(clip.normalModeAmbience, true);
        }

        /// <summary>
        /// The index is numOfKind - 3, so 3 of a kind uses element 0 and 5 of a kind uses element
        /// 2. Icon 1 always gets wildSfx. Unknown icons log a warning and return null.
        /// </summary>
        private AudioClip DefineSymbolSfx(int icon, int numOfKind)
        {
            int index = numOfKind - 3;
            AudioClip clip = null;

            switch (icon)
            {
                 case 1:
                    clip = wildSfx;
                    break;
                case 201:
                    clip = sfxPJL[index];
                    break;
                case 202:
                    clip = sfxXMQ[index];
                    break;
                case 203:
                    clip = sfxWDL[index];
                    break;
                default:
                    Debug.LogWarning("Wrong Icon: " + icon);
                    clip = null;
                    break;
            }

            return clip;
        }

        /// <summary>
        /// The enter-jackpot sound plays after the base jackpot handling.
        /// </summary>
        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        /// <summary>
        /// The volume is restored only once the win-line source has stopped, and only for a symbol
        /// sound that was started.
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
