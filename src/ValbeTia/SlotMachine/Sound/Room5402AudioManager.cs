/*
 * Adds this room's sounds to the win-music audio manager: line win, full-reel, symbol, reel stop
 * and voice clips, each played on its own source. A symbol clip starts on asSymbol at volume 0.
 * Update raises that volume to 1 once asWinLine stops playing, so the symbol sound stays silent
 * while a line win sound plays. Both full-reel clips use asMultiSource[5], which
 * StopFullReelSymSfx stops.
 */
using ValbeTia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5402AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;

        public AudioSource asBgm;

        public AudioClip wildAppearSfx;

        #region Room 5402
        [Header("Win Symbol")]
        public AudioClip sfxFullReelSymbol;
        public AudioClip sfxFullWildReelSfx;
        public AudioClip[] sfxLineWin;
        public AudioClip[] wildSfx;
        public AudioClip[] symbolSfx;
        public AudioClip[] fullSymReelStopSfx;
        public AudioClip[] buddhaVOSfx;

        bool isPlaySymbol = false;
        #endregion

        #region SFX Methods
        [Header("Sounds")]
        public float bgmFadeOutTime = 4.0f;

        public override void BindSfxSources()
        {
            base.BindSfxSources();

            // Routes asSymbol to the same SFX mixer group as the base sources.
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlayBuddhaVO()
        {
            PlaySfx(buddhaVOSfx[0], asMultiSource[0]);
        }

        protected override float FadeOutTime()
        {
            return 0;
        }

        public void PlayLineWinSfx(int i)
        {
            // Indices at or past the last clip clamp to it; for example, with 4 clips an index of
            // 6 plays sfxLineWin[3].
            if (i >= sfxLineWin.Length - 1)
            {
                i = sfxLineWin.Length - 1;
            }
            if (sfxLineWin[i] != null)
            {
                PlaySfx(sfxLineWin[i], asWinLine);
            }
        }

        public void PlayFullReelSymSfx()
        {
            PlaySfx(sfxFullReelSymbol, asMultiSource[5]);
        }

        public void PlayFullWildReelSymSfx()
        {
            PlaySfx(sfxFullWildReelSfx, asMultiSource[5]);
        }

        public void StopFullReelSymSfx()
        {
            if (asMultiSource[5] != null)
            {
                asMultiSource[5].Stop();
            }
        }

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }

        public void PlayReelStopSfx(int count)
        {
            // A count beyond the end of the clip array plays nothing.
            if (count < fullSymReelStopSfx.Length)
            {
                PlaySfx(fullSymReelStopSfx[count], asSymbol);
            }
        }

        public void StopSymbolSfx()
        {
            if (asSymbol != null)
            {
                asSymbol.Stop();
            }
        }

        #endregion

        int countDef = 0;

        #region BGM

        public override void EnterDefault()
        {
            // Default music is not started while free spin mode is active.
            if (spinManager.enterFreeSpinMode)
            {
                return;
            }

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
                    // In OnlyWhenSpinning mode the in-spin source starts playing with its mixer
                    // volume at -80 dB.
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80f);
                    break;
            }

            //Play ambience
            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.normalModeAmbience, true);
            }
        }

        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0)
            {
                return;
            }


            // countDef resets once it is above 1 or reaches the array length. With three or more
            // clips the order is 0, 1, 0, 1, and with one clip it stays at 0.
            if (countDef > 1 || countDef >= clip.defaultBgmArray.Length)
            {
                countDef = 0;
            }
            clip.defaultBgm = clip.defaultBgmArray[countDef];
            countDef++;

        }

        public override void EnterJackpot()
        {
            base.EnterJackpot();

            PlaySfx(clip.enterJackpotSfx);
        }
        #endregion

        protected override void Update()
        {
            if (isPlaySymbol && asWinLine.isPlaying == false)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }

            base.Update();
        }
    }
}
