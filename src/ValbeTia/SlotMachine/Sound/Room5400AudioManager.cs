/*
 * Adds to the win-BGM audio manager a dedicated source for symbol sounds, plus line-win, full-reel
 * and reel-stop sounds. PlaySymbolSfx picks a clip from the icon code and the count of a kind, and
 * raises isPlaySymbol. Update lowers that flag and sets asSymbol's volume back to 1 once asWinLine
 * has stopped. EnterDefault restarts the default BGM for the current play mode unless free spins
 * are active, and EnterJackpot adds an entry sound.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5400AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip wildAppearSfx;

        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
        [Header("Win Symbol")]
        public AudioClip sfxFullReelSymbol;
        public AudioClip sfxLineWin;
        public AudioClip wildSfx;
        public AudioClip[] sfxPJL;
        public AudioClip[] sfxXMQ;
        public AudioClip[] sfxWDL;
        public AudioClip[] sfxWS;
        public AudioClip[] sfxBeer;
        public AudioClip[] sfxShoes;
        public AudioClip[] sfxFan;
        public AudioClip[] sfxHairFork;
        public AudioClip[] fullSymReelStopSfx;

        private bool isPlaySymbol = false;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Runs after the base binding so asSymbol joins the SFX mixer group too.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }
        protected override float FadeOutTime()
        {
            return 0f;
        }


        public void PlayLineWinSfx()
        {
            PlaySfx(this.sfxLineWin, this.asWinLine);
        }

        public void PlayFullReelSymSfx()
        {
            // The full-reel sound uses slot 5 of asMultiSource for both play and stop, so the
            // array needs at least six entries.
            PlaySfx(this.sfxFullReelSymbol, this.asMultiSource[5]);
        }

        public void StopFullReelSymSfx()
        {
            if (this.asMultiSource[5] != null)
            {
                this.asMultiSource[5].Stop();
            }
        }

        public void PlaySymbolSfx(int icon, int numOfKind)
        {
            AudioClip sfx = null;

            sfx = DefineSymbolSfx(icon, numOfKind);
            // This flag lets Update restore asSymbol's volume after the line-win source goes
            // quiet.
            isPlaySymbol = true;
            asSymbol.clip = sfx;
            asSymbol.Play();
        }



        public void PlayReelStopSfx(int count)
        {
            // A count past the end of fullSymReelStopSfx plays nothing.
            if (count < fullSymReelStopSfx.Length)
            {
                PlaySfx(fullSymReelStopSfx[count], asSymbol);
            }

        }

        public void StopSymbolSfx()
        {
            if (this.asSymbol != null)
            {
                this.asSymbol.Stop();
            }
        }
        /// <summary>
        /// Play Sfx Defined case GameAudioManager.BGMPlayMode.Continuous in base class
        /// </summary>
        public override void EnterDefault()
        {
            // do not replay SND1020_amb_ch_power_1st again
            if (spinManager.enterFreeSpinMode) return;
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

                    #region Audio Mixer

                    // −80 dB is the Unity mixer minimum, so the in-spin BGM starts silent. The
                    // exposed parameter "volumeBGMInSpin" is used to raise it later.
                    this.mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);

                    #endregion
                    break;
            }

            if (this.asAmbience != null)// Classic 5110
            {
                PlayAmbienceSfx(clip.normalModeAmbience, true);
            }

        }


        AudioClip DefineSymbolSfx(int icon, int numOfKind)
        {
            // The clip arrays start at 3 of a kind: 3 maps to index 0 and 5 to index 2. numOfKind
            // must therefore be at least 3 for every icon except 1, which ignores the count.
            int i = numOfKind - 3;
            AudioClip audio = null;
            switch (icon)
            {
                case 1:
                    audio = wildSfx;
                    break;
                case 201:
                    audio = sfxPJL[i];
                    break;
                case 202:
                    audio = sfxXMQ[i];
                    break;
                case 203:
                    audio = sfxWDL[i];
                    break;
                case 204:
                    audio = sfxWS[i];
                    break;
                case 101:
                    audio = sfxBeer[i];
                    break;
                case 102:
                    audio = sfxShoes[i];
                    break;
                case 103:
                    audio = sfxFan[i];
                    break;
                case 104:
                    audio = sfxHairFork[i];
                    break;
                default:
                    // An unknown icon returns null, and PlaySymbolSfx then assigns that null clip
                    // to asSymbol.
                    Debug.LogWarning("Wrong Icon: " + icon);
                    audio = null;
                    break;
            }
            return audio;
        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();
            PlaySfx(clip.enterJackpotSfx);
        }

        protected override void Update()
        {
            if (isPlaySymbol)
            {
                // Checked every frame: once the line-win sound ends, the flag drops and the symbol
                // volume returns to full.
                if (!asWinLine.isPlaying)
                {
                    isPlaySymbol = false;
                    asSymbol.volume = 1f;
                }
            }
            base.Update();
        }
    }
}
