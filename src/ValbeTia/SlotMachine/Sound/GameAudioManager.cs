/*
 * The slot-game scene's audio manager. It routes many dedicated AudioSources to mixer groups and
 * picks background music for the default, free-spin, bonus and jackpot modes. It also mutes or
 * fades the in-spin music through an exposed mixer parameter. The inherited Start calls
 * BindBGMSources, which ends in EnterDefault, so music begins only after sources are routed.
 * OnEnable publishes this object as the static instance for other code; OnDisable clears it,
 * cancels any running fade and restores the win volume. ApplySetting adds the special and win send
 * levels to the base volume handling.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{
    public class GameAudioManager : AudioManager
    {

        /// <summary>
        /// LeanTween id of the running in-spin BGM fade. It is kept so PlayBGMContinued and
        /// OnDisable can cancel the fade before it finishes.
        /// </summary>
        protected int fadeOutBGMTween;

        [Header("Background Music")]
        public BGMPlayMode playMode;
        /// <summary>
        /// Only EnterDefault, PlayBGMContinued and PlayBGMFadeOut read this value. Ordered has no
        /// case in EnterDefault and falls into the Continuous branch there. The two BGM-volume
        /// methods return early only for Continuous, so Ordered does adjust the in-spin volume.
        /// </summary>
        public enum BGMPlayMode
        {
            Continuous,
            OnlyWhenSpinning,
            Ordered,
        }

        protected int fadeOutBigWinSfxTween;


        [Header("Custom AudioSources")]
        public AudioSource asBGMInSpin;
        public AudioSource asAmbience;
        public AudioSource asJackpot;
        public AudioSource asWinLine;
        public AudioSource asBigWin;
        public AudioSource asFiveOfAKind;
        public AudioSource asButtonClick;
        /// <summary>
        /// Every entry is routed to the UI group in BindSfxSources and stopped together by
        /// StopMultiSourceSfx. No entry may be null.
        /// </summary>
        public AudioSource[] asMultiSource;
        public AudioSource asEnvironment;
        public AudioSource asExpandableWildSfx;
        public AudioSource asScatterSymbolAnimationSfx;
        public AudioSource asWildSymbolAnimationSfx;
        public AudioSource asJackpotSymbolAnimationSfx;
        public AudioSource asCoinSfx;
        public AudioSource asWinBgm;

        [Header("Custom Reels Audiosources")]
        public AudioSource[] asReels;

        [Header("Custom MixerGroups")]
        public AudioMixerGroup mixerGroupBGMInSpin;
        public AudioMixerGroup mixerGroupReel;
        public AudioMixerGroup mixerGroupUI;
        public AudioMixerGroup mixerEnvironment;
        public AudioMixerGroup mixerSpecialFeaturesComponent;
        public AudioMixerGroup mixerScatterSymbolAnimationComponent;
        public AudioMixerGroup mixerWildSymbolAnimationComponent;
        public AudioMixerGroup mixerJackpotSymbolAnimationComponent;
        public AudioMixerGroup mixerAmbienceComponent;
        public AudioMixerGroup mixerWinBgm;

        /// <summary>
        /// Set by whichever instance was enabled most recently, and null again once that instance
        /// is disabled.
        /// </summary>
        public static GameAudioManager instance;
        public Clip clip;
        /// <summary>
        /// A separate serialized value from the Clip.duckVolume constant of 0.2.
        /// </summary>
        public float duckVolume = 1f;

        [System.Serializable]
        public class Clip
        {
            public AudioClip defaultBgm;
            public AudioClip[] defaultBgmArray;
            public AudioClip freeSpinBgm;
            public AudioClip bonusBgm;
            public AudioClip jackpotBgm;

            [Header("Top Menu Bar UI SFX")]
            public AudioClip topUIBtnSfx;
            public AudioClip jackpotPanelSlideIn;
            public AudioClip jackpotPanelSlideOut;
            public AudioClip jackpotPanelSwipeRoom;
            public AudioClip jackpotPanelTab;

            [Header("Player Controls UI SFX")]
            public AudioClip fastSpinBtnSfx;

            [Header("Paytable Paging SFX")]
            public AudioClip paytablePaging;

            [Header("Sound Effects")]
            public AudioClip spinSfx;
            public AudioClip stopBtnSfx;
            public AudioClip autoSpinBtnSfx;
            public AudioClip autoSpinSelectedSfx;
            public AudioClip startSpinSfx;
            public AudioClip stopSpinSfx;
            public AudioClip stopSpinLastReelSfx;

            [Header("Symbol Sounds")]
            public AudioClip wildSlotSfx;
            public AudioClip freeSpinSlotSfx;
            public AudioClip jackpotIconSfx;
            public AudioClip bonusSlotSfx;
            public AudioClip stackedWildSlotSfx;
            public AudioClip retriggerSfx;
            public AudioClip mysterySymbolSfx;

            [Header("Custom Wild")]
            public AudioClip animateExpandedWild;
            public AudioClip showExpandedWild;

            public AudioClip freeSpinShake;

            [Header("Win Sound Effects")]
            public AudioClip bigWinSfx;
            public AudioClip megaWinSfx;
            public AudioClip bigMegaCoinSplashSfx;
            public AudioClip bigMegaCoinSplashFadeSfx;
            public AudioClip enterFreeSpinSfx;
            public AudioClip exitFreeSpinSfx;

            public AudioClip enterBonusSfx;
            public AudioClip exitBonusSfx;
            public AudioClip extraFreeSpinSfx;
            public AudioClip coinSfx;
            public AudioClip coinCollectedSfx;
            public AudioClip buttonSfx;
            public AudioClip wildIconReelStopSfx;
            public AudioClip bonusIconReelStopSfx;
            public AudioClip freespinIconReelStopSfx;
            public AudioClip fiveOfAKind;
            /// <summary>
            /// PlayJackpotWinAnimationBGM reads element 0, so this array needs at least one clip.
            /// </summary>
            public AudioClip[] customJackpotSound; // for jackpot winning animation

            public const float duckVolume = 0.2f;
            public AudioClip enterJackpotSfx;

            [Header("Custom Win Line SFX")]
            public AudioClip[] lineSfx;
            public AudioClip[] lineWin2Sfx;
            public AudioClip[] lineWin3Sfx;

            [Header("Individual Reel SFX")]
            public AudioClip[] reelStopSfx;
            public AudioClip[] reelScatterSFX;
            public AudioClip[] reelJackpotSFX;
            public AudioClip[] reelBonusSFX;
            public AudioClip[] reelWildSFX;

            [Header("Line Bet SFX")]
            public AudioClip[] lineBetSfx;

            [Header("Reel Climax")]
            public AudioClip[] reelClimaxSequences;

            [Header("Voice Over for Environment")]
            public AudioClip[] environmentVoiceOvers;

            [Header("Pop Up Button Click")]
            public AudioClip popUpBtnClick;
            public AudioClip maxBetSfx;
            public AudioClip IncreaseBetSfx;
            public AudioClip DecreaseBetSfx;


            [Header("Ambience Sfx")]
            public AudioClip normalModeAmbience;
            public AudioClip freeModeAmbience;
            public AudioClip BonusAmbience;
            public AudioClip JackpotAmbience;

            [Header("Win Bgm")]
            public AudioClip normalWinBgm;
            public AudioClip freeWinBgm;

            [Header("Transition SFXs")]
            public AudioClip FreeSpinTransitionSfx;
            public AudioClip FreeSpinExitTransitionSfx;
            public AudioClip bonusTransitionSfx;
        }

        /// <summary>
        /// The instance is published before the base class subscribes to setting changes.
        /// </summary>
        protected override void OnEnable()
        {
            instance = this;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            instance = null;
            LeanTween.cancel(fadeOutBGMTween);
            // Returns the exposed volumeWin parameter to 0 dB, so the mixer is not left at a
            // lowered win volume once this manager is disabled.
            baseAudio.mixerGroupSfx_Win.audioMixer.SetFloat("volumeWin", 0f);
            base.OnDisable();
        }

        /// <summary>
        /// Casts the shared instance to a subclass type. It returns null when no instance is
        /// enabled and throws InvalidCastException when the instance is of another type.
        /// </summary>
        public static T GetInstance<T>() where T : GameAudioManager
        {
            return (T)instance;
        }

        public void StopAudioSourceSFX()
        {
            baseAudio.asSfx.Stop();
        }

        public void StopWinLineSFX()
        {
            asWinLine.Stop();
        }

        public void StopAudioSourceBGM()
        {
            baseAudio.asBGM.Stop();
        }

        public void StopASInSpinBgm()
        {
            asBGMInSpin.Stop();
        }

        /// <summary>
        /// Cancels any pending fade first; otherwise the tween would keep writing the parameter
        /// afterwards. In SpinMode.Normal the in-spin music is held at -80 dB; in other modes it is
        /// set straight to 0 dB.
        /// </summary>
        public virtual void PlayBGMContinued()
        {
            if (playMode == BGMPlayMode.Continuous)
                return;
            LeanTween.cancel(fadeOutBGMTween);

            if (spinManager.currentMode == SpinMode.Normal)
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            else
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", 0);
        }

        /// <summary>
        /// In Normal mode the in-spin music is cut to -80 dB at once. In other modes a tween writes
        /// the parameter each frame from 0 to -80 dB over FadeOutTime() seconds, 5 by default. The
        /// tween always starts at 0 dB whatever the current level is. Its id is stored so
        /// PlayBGMContinued can stop it.
        /// </summary>
        public virtual void PlayBGMFadeOut()
        {
            Debug.Log("the music stopped????????");
            if (playMode == BGMPlayMode.Continuous)
                return;

            if (spinManager.currentMode == SpinMode.Normal)
                mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
            else
            {
                Debug.Log("FadeOutTimeFadeOutTimeFadeOutTimeFadeOutTimeFadeOutTime???????");
                fadeOutBGMTween = LeanTween.value(gameObject, 0f, -80f, FadeOutTime())
                    .setOnUpdate((float val) =>
                    {
                        mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", val);
                    }).id;
            }

        }

        /// <summary>
        /// Override to change the fade length used by PlayBGMFadeOut.
        /// </summary>
        protected virtual float FadeOutTime()
        {
            return 5f;
        }

        /// <summary>
        /// OnlyWhenSpinning starts the in-spin source playing but holds it at -80 dB. Later volume
        /// changes then take effect without restarting the track. Ambience plays only when an
        /// ambience source is assigned.
        /// </summary>
        public virtual void EnterDefault()
        {
            switch (playMode)
            {
                default:
                case BGMPlayMode.Continuous:
                    baseAudio.asBGM.clip = clip.defaultBgm;
                    baseAudio.asBGM.Play();
                    break;

                case BGMPlayMode.OnlyWhenSpinning:
                    asBGMInSpin.clip = clip.defaultBgm;
                    asBGMInSpin.Play();
                    mixerGroupBGMInSpin.audioMixer.SetFloat("volumeBGMInSpin", -80);
                    break;
            }

            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.normalModeAmbience, true);
            }
        }

        /// <summary>
        /// Always uses the base BGM source, whatever playMode is, and does not touch the in-spin
        /// source or its mixer level.
        /// </summary>
        public virtual void EnterFreeSpin()
        {
            baseAudio.asBGM.clip = clip.freeSpinBgm;
            baseAudio.asBGM.Play();

            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.freeModeAmbience, true);
            }
        }

        public virtual void EnterBonus()
        {
            baseAudio.asBGM.clip = clip.bonusBgm;
            baseAudio.asBGM.Play();

            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.BonusAmbience, true);
            }
        }

        public virtual void EnterJackpot()
        {
            baseAudio.asBGM.clip = clip.jackpotBgm;
            baseAudio.asBGM.Play();

            if (asAmbience != null)
            {
                PlayAmbienceSfx(clip.JackpotAmbience, true);
            }
        }

        /// <summary>
        /// Replaces the current BGM with the first custom jackpot clip and restarts it.
        /// </summary>
        public void PlayJackpotWinAnimationBGM()
        {
            baseAudio.asBGM.clip = clip.customJackpotSound[0];
            baseAudio.asBGM.Play();
        }

        #region TOP MENU BAR
        /// <summary>
        /// The clip parameter hides the Clip field of the same name. A null clip is ignored, and a
        /// new click restarts the source, cutting off the previous one.
        /// </summary>
        public void UIButtonSfx(AudioClip clip)
        {
            if (clip != null)
            {
                asButtonClick.clip = clip;
                asButtonClick.Play();
            }
        }
        #endregion

        #region PLAYER CONTROLS
        /// <summary>
        /// Out-of-range indices are logged and clamped rather than rejected. With 4 clips, an index
        /// of 7 plays clip 3 and an index of -1 plays clip 0.
        /// </summary>
        public void LineBetSfx(int param)
        {
            if (param < 0 || param >= clip.lineBetSfx.Length)
            {
                Debug.LogWarning("Param" + param + " exceeded the available clips in the SFX array size:" + clip.lineBetSfx.Length);
                param = Mathf.Clamp(param, 0, clip.lineBetSfx.Length - 1);
            }
            asButtonClick.clip = clip.lineBetSfx[param];
            asButtonClick.Play();
        }
        #endregion

        #region ENVIRONMENT
        /// <summary>
        /// For a looping clip, Play is called only when the source is idle, so repeated calls do
        /// not restart it from the beginning. Non-looping clips go through PlayOneShot and overlap.
        /// </summary>
        public void EnvironmentSfx(AudioClip clip, bool looping = false)
        {
            asEnvironment.loop = looping;

            if (looping)
            {
                asEnvironment.clip = clip;
                if (!asEnvironment.isPlaying)
                    asEnvironment.Play();
            }
            else
            {
                asEnvironment.PlayOneShot(clip);
            }
        }

        public void StopEnvironmentSfx()
        {
            asEnvironment.Stop();
        }
        #endregion

        public virtual void HighPay1AnimationSfx()
        {

        }

        public virtual void StopHighPay1AnimationSfx()
        {

        }

        /// <summary>
        /// Replaces the base SFX source's clip and restarts it. This shares the source with the
        /// exit and custom SFX methods below.
        /// </summary>
        public void MiscellaneousSfx(AudioClip clip)
        {
            baseAudio.asSfx.clip = clip;
            baseAudio.asSfx.Play();
        }

        /// <summary>
        /// Unlike PlaySfx there is no null check: clip.length is read directly, so the clip must be
        /// set. The returned length lets callers time the climax.
        /// </summary>
        public float PlayClimaxSfx(AudioClip clip)
        {
            baseAudio.asSfx.PlayOneShot(clip);
            return clip.length;
        }

        public void PlayAmbienceSfx(AudioClip clip, bool looping = false)
        {
            asAmbience.loop = looping;

            if (looping)
            {
                asAmbience.clip = clip;
                if (!asAmbience.isPlaying)
                    asAmbience.Play();
            }
            else
            {
                asAmbience.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// Returns the source so the caller can check or stop playback. It shares baseAudio.asSfx,
        /// so this clip interrupts whatever that source was playing with Play.
        /// </summary>
        public AudioSource ExitFreeSpinSfx()
        {
            baseAudio.asSfx.clip = clip.exitFreeSpinSfx;
            baseAudio.asSfx.Play();

            return baseAudio.asSfx;
        }

        public AudioSource ExitBonusSfx()
        {
            baseAudio.asSfx.clip = clip.exitBonusSfx;
            baseAudio.asSfx.Play();

            return baseAudio.asSfx;
        }

        /// <summary>
        /// Same looping and one-shot handling as EnvironmentSfx, applied to the base SFX source,
        /// which is returned to the caller.
        /// </summary>
        public AudioSource PlayCustomSFXAudioSource(AudioClip clip, bool looping = false)
        {
            baseAudio.asSfx.loop = looping;

            if (looping)
            {
                baseAudio.asSfx.clip = clip;
                if (!baseAudio.asSfx.isPlaying)
                    baseAudio.asSfx.Play();
            }
            else
            {
                baseAudio.asSfx.PlayOneShot(clip);
            }

            return baseAudio.asSfx;
        }

        public void ExpandableWildSfx(AudioClip clip)
        {
            asExpandableWildSfx.clip = clip;
            asExpandableWildSfx.Play();
        }

        public void StopExpandableWildSfx()
        {
            asExpandableWildSfx.Stop();
        }

        public void BigWinSfx(AudioClip clip)
        {
            asBigWin.clip = clip;
            asBigWin.Play();
        }

        /// <summary>
        /// The base version stops the big-win source at once. It is virtual, so subclasses can
        /// replace the stop with a fade.
        /// </summary>
        public virtual void FadeOutBigWinSfx()
        {
            asBigWin.Stop();
        }

        public void ScatterSymbolAnimationSfx(AudioClip clip)
        {
            asScatterSymbolAnimationSfx.clip = clip;
            asScatterSymbolAnimationSfx.Play();
        }

        public void WildSymbolAnimationSfx(AudioClip clip)
        {
            asWildSymbolAnimationSfx.clip = clip;
            asWildSymbolAnimationSfx.Play();
        }

        public void JackpotSymbolAnimationSfx(AudioClip clip)
        {
            asJackpotSymbolAnimationSfx.clip = clip;
            asJackpotSymbolAnimationSfx.Play();
        }

        /// <summary>
        /// Routing comes before EnterDefault, so the first music plays through the BGM and in-spin
        /// groups.
        /// </summary>
        public override void BindBGMSources()
        {
            baseAudio.asBGM.outputAudioMixerGroup = baseAudio.mixerGroupBGM;
            asBGMInSpin.outputAudioMixerGroup = mixerGroupBGMInSpin;

            EnterDefault();
        }

        /// <summary>
        /// All sources are used without null checks except asCoinSfx, asAmbience and asWinBgm. Win
        /// line, big win and five-of-a-kind share the win group, so volumeWin and sfxSendWinLevel
        /// affect all three together.
        /// </summary>
        public override void BindSfxSources()
        {
            baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            asJackpot.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Special;

            asWinLine.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Win;
            asBigWin.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Win;
            asFiveOfAKind.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Win;

            asButtonClick.outputAudioMixerGroup = mixerGroupUI;
            if (asCoinSfx != null)
                asCoinSfx.outputAudioMixerGroup = mixerGroupUI;

            foreach (var audioSource in asMultiSource)
            {
                audioSource.outputAudioMixerGroup = mixerGroupUI;
            }

            // The count comes from the slot machine found in Awake, so asReels must be at least
            // that long.
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                asReels[i].outputAudioMixerGroup = mixerGroupReel;
            }

            asEnvironment.outputAudioMixerGroup = mixerEnvironment;
            asExpandableWildSfx.outputAudioMixerGroup = mixerSpecialFeaturesComponent;
            asScatterSymbolAnimationSfx.outputAudioMixerGroup = mixerScatterSymbolAnimationComponent;
            asWildSymbolAnimationSfx.outputAudioMixerGroup = mixerWildSymbolAnimationComponent;
            asJackpotSymbolAnimationSfx.outputAudioMixerGroup = mixerJackpotSymbolAnimationComponent;

            if (asAmbience != null)
            {
                asAmbience.outputAudioMixerGroup = mixerAmbienceComponent;
            }

            if (asWinBgm != null)
                asWinBgm.outputAudioMixerGroup = mixerWinBgm;
        }

        public void StopMultiSourceSfx()
        {
            foreach (var audioSource in asMultiSource)
            {
                audioSource.Stop();
            }
        }

        /// <summary>
        /// asCoinSfx may be missing when sources are bound, but this method needs it to be set.
        /// </summary>
        public void StopCoinSourceSfx()
        {
            asCoinSfx.Stop();
        }

        /// <summary>
        /// Sets the special and win send levels to 0 dB when SFX is on, or -80 dB when off, then
        /// applies the base volumes. These mixer groups are used even when the base falls back to
        /// muting sources, so they must be assigned.
        /// </summary>
        protected override void ApplySetting(bool hasMusic, bool hasSfx)
        {
            if (!hasSfx)
            {
                baseAudio.mixerGroupSfx_Special.audioMixer.SetFloat("sfxSendSpecialLevel", -80);
                baseAudio.mixerGroupSfx_Win.audioMixer.SetFloat("sfxSendWinLevel", -80);
            }
            else
            {
                baseAudio.mixerGroupSfx_Special.audioMixer.SetFloat("sfxSendSpecialLevel", 0);
                baseAudio.mixerGroupSfx_Win.audioMixer.SetFloat("sfxSendWinLevel", 0);
            }

            base.ApplySetting(hasMusic, hasSfx);
        }
    }
}
