/*
 * Central slot-game audio component: it holds Inspector-assigned mixer groups, one AudioSource per
 * sound role and the clips for each role, and other game code calls its methods to start, switch
 * and stop music, ambience and effects. The enabled instance publishes itself through a static
 * field and subscribes ApplySetting to BaseTopPanelMainView.OnSoundSettingChanged. Update then
 * reapplies the stored music and sfx flags to the mixer every frame. Start plays the intro clip,
 * loads the normal background clip and starts it looping only in the Continuous pattern, then
 * starts the ambience. In the OnlyWhenSpinning pattern the background source is started by
 * EnableBGM or CheckIsPlaySpinBgm instead.
 */
using UnityEngine;

namespace Fenrivia.Slot
{
    public class BaseSoundMainView : MonoBehaviour 
    {
        /// <summary>
        /// Continuous loops the background clip from Start onward; OnlyWhenSpinning leaves it
        /// stopped until EnableBGM or CheckIsPlaySpinBgm plays it.
        /// </summary>
        public enum BGMPattern 
        { 
            Continuous,     // Play in all process
            OnlyWhenSpinning 
        }

        [Header("Mixers")]
        public UnityEngine.Audio.AudioMixer mixer;
        public UnityEngine.Audio.AudioMixerGroup mixerMaster;
        public UnityEngine.Audio.AudioMixerGroup mixerGroupBGM;
        public UnityEngine.Audio.AudioMixerGroup mixerGroupSfx;

        [Header("Pattern")]
        public BGMPattern bgmPattern;

        [Header("Audio Source")]
        public AudioSource bgmSource;
        public AudioSource ambienceSource;
        public AudioSource symbolSource;
        public AudioSource customSource;
        public AudioSource reelSource;
        public AudioSource popUpSource;
        public AudioSource climaxSource;
        public AudioSource bigWinSource;

        [Header("Audio Clip")]
        public AudioClip normalBGMClip;
        /// <summary>
        /// When this array has entries, the default case of SwitchBGM and CheckIsPlaySpinBgm pick a
        /// random element from it instead of normalBGMClip.
        /// </summary>
        public AudioClip[] normalBGMArrClip;

        public AudioClip freespinBGMClip;
        public AudioClip preFSBGMClip;
        public AudioClip bonusBGMClip;
        public AudioClip introClip;

        public AudioClip normalAmbienceClip;
        public AudioClip freespinAmbienceClip;

        public AudioClip[] bigWinClip;
        public AudioClip fiveOfKindClip;
        public AudioClip retriggerClip;

        [Header("Line Component")]
        public AudioClip winningLineClip;
        public AudioClip winningLineFastClip;

        [Header("Reel Component")]
        public AudioClip[] reelSpinningClip;
        public AudioClip reelStopClip;

        public AudioClip climaxClip;
        /// <summary>
        /// When true, PlayClimaxEffect mutes bgmSource by setting its volume to 0, and a later stop
        /// call sets it back to 1.
        /// </summary>
        public bool isClimaxStopBGM;

        [Header("UI Button Component")]
        public AudioClip buttonClickClip;
        public AudioClip buttonTotalBetClip;
        public AudioClip autoSpinBtnStartClip;
        public AudioClip autoSpinBtnStopClip;

        [Header("Symbol Component")]
        public AudioClip[] symbolClip;
        public AudioClip[] symbolStopClip;

        [Header("FreeSpin")]
        public AudioClip freeSpinTrigger;

        [Header("Bonus")]
        public AudioClip bonusTrigger;

        [Header("PreFreeSpinTransition")]
        public AudioClip preFSTransitionClip;

        [Header("PreFreeSpin")]
        public AudioClip preFSSelectionClip;

        [Header("EnterFreeSpinPopUp")]
        public AudioClip enterFreeSpinClip;
        public bool isLoopEnterFreeSpin;

        [Header("ExitFreeSpinPopUp")]
        public AudioClip exitFreeSpinClip;
        public bool isLoopExitFreeSpin;

        [Header("EnterBonusPopUp")]
        public AudioClip enterBonusClip;
        public bool isLoopEnterBonus;

        [Header("ExitBonusPopUp")]
        public AudioClip exitBonusClip;
        public bool isLoopExitBonus;

        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, so it holds the most recently enabled instance
        /// and is null after any instance is disabled.
        /// </summary>
        public static BaseSoundMainView instance;
        /// <summary>
        /// The last applied settings. Update feeds them back to ApplySetting every frame, and
        /// because they are serialized their starting values come from the Inspector.
        /// </summary>
        [SerializeField] private bool music = true;
        [SerializeField] private bool sfx = true;

        protected virtual void Awake ()
        {
        }

        /// <summary>
        /// Maps each flag to a mixer attenuation in decibels: 0 dB (full level) when on, -80 dB
        /// when off, written to the exposed parameters PARAM_VOL_BGM and PARAM_VOL_SFX. The flags
        /// are stored only when a mixer is assigned, so without a mixer the values from the event
        /// are dropped and Update keeps passing the old ones.
        /// </summary>
        protected virtual void ApplySetting(bool hasMusic, bool hasSfx)
        {
            if (mixer != null)
            {
                mixer.SetFloat("PARAM_VOL_BGM", hasMusic ? 0.0f : -80.0f);    // hard-coded value
                mixer.SetFloat("PARAM_VOL_SFX", hasSfx ? 0.0f : -80.0f);      // hard-coded value
                music = hasMusic;
                sfx = hasSfx;
            }
        }

        /// <summary>
        /// Reasserts the stored flags every frame, so any other change to these two mixer
        /// parameters is overwritten on the next frame.
        /// </summary>
        private void Update()
        {
            ApplySetting(music, sfx);
        }

        protected virtual void OnEnable ()
        {
            instance = this;
            // Subscribes the same method group that OnDisable removes, so repeated enable and
            // disable cycles do not stack handlers.
            BaseTopPanelMainView.OnSoundSettingChanged += ApplySetting;
        }

        protected virtual void OnDisable ()
        {
            instance = null;
            BaseTopPanelMainView.OnSoundSettingChanged -= ApplySetting;
        }

        /// <summary>
        /// Casts the shared instance to the caller's subclass. The direct cast throws
        /// InvalidCastException when the instance is of another type, and yields null when no
        /// instance is enabled.
        /// </summary>
        public static T GetInstance<T>() where T : BaseSoundMainView
        {
            return (T)instance;
        }

        // Use this for initialization
        public void Start()
        {
            if (introClip != null)
            {
                PlayCustomSoundEffect(introClip);
            }

            // SwitchBGM(0) stops bgmSource and loads the normal clip without playing it, so
            // playback starts only in the branch below.
            SwitchBGM(0);
            if (bgmPattern == BGMPattern.Continuous)
            {
                bgmSource.Play();
                // Inside this branch the condition holds, so the Continuous background loops
                // indefinitely.
                bgmSource.loop = (bgmPattern == BGMPattern.Continuous) ? true : false;
            }

            // Loads the normal ambience and starts it looping when that clip is assigned.
            SwitchAmbience(0);
        }

        /// <summary>
        /// With isEnable true in the Continuous pattern, Play is not called and only loop is kept
        /// on. In OnlyWhenSpinning it plays the loaded clip with loop off. With false, the source
        /// stops in either pattern.
        /// </summary>
        public void EnableBGM(bool isEnable = true)
        {
            if (bgmSource == null)
            {
                return;
            }

            if (isEnable == false)
            {
                bgmSource.Stop();
                return;
            }

            if (bgmPattern != BGMPattern.Continuous)
            {
                bgmSource.Play();
            }
            bgmSource.loop = (bgmPattern == BGMPattern.Continuous) ? true : false;
        }

        /// <summary>
        /// Acts only in the Continuous pattern: it reloads the normal clip, picked at random when
        /// the array has entries, and plays it. Loop is not set here, so it keeps the value last
        /// written, for example true from Start.
        /// </summary>
        public void BackFromSpecialEvent(bool isEnable = true)
        {
            if (bgmPattern == BGMPattern.Continuous)
            {
                SwitchBGM(0);
                bgmSource.Play();
            }
        }

        /// <summary>
        /// Per-spin music for OnlyWhenSpinning: each call picks a random clip from normalBGMArrClip
        /// and plays it, leaving loop unchanged. Does nothing in the Continuous pattern or when the
        /// array is empty.
        /// </summary>
        public void CheckIsPlaySpinBgm(bool isEnable = true)
        {
            if(bgmSource == null || bgmPattern == BGMPattern.Continuous || normalBGMArrClip.Length == 0)
            {
                return;
            }

            if(isEnable == false)
            {
                bgmSource.Stop();
                return;
            }

            // The int overload of Random.Range excludes its maximum, so with 3 clips the index is
            // 0, 1 or 2.
            bgmSource.clip = normalBGMArrClip[UnityEngine.Random.Range(0, normalBGMArrClip.Length)];
            bgmSource.Play();
        }

        /// <summary>
        /// Plays whichever clip is loaded, so SwitchBGM(1) must come first for the free-spin track.
        /// It forces looping whatever bgmPattern is.
        /// </summary>
        public void EnableFreeSpinBGM(bool isEnable = true)
        {
            if (bgmSource == null)
            {
                return;
            }

            if (isEnable == false)
            {
                bgmSource.Stop();
                return;
            }

            bgmSource.Play();
            bgmSource.loop = true;
        }

        /// <summary>
        /// Chooses by index: 1 is free-spin, 2 is pre-free-spin and also forces loop on, 3 is
        /// bonus, and any other value is the normal track. It stops the source and swaps the clip
        /// but never plays it, so callers follow up with Play or an Enable method. The clip is null
        /// when the chosen field is unassigned.
        /// </summary>
        public void SwitchBGM(int i)
        {
            AudioClip clip;
            switch (i)
            {
                case 1:
                    clip = freespinBGMClip;
                    break;
                case 2:
                    clip = preFSBGMClip;
                        bgmSource.loop = true;
                    break;
                    case 3:
                    clip = bonusBGMClip;
                    break;
                default:
                    // With an empty array, this falls back to the single normalBGMClip.
                    if(normalBGMArrClip.Length > 0)
                    {
                        clip = normalBGMArrClip[UnityEngine.Random.Range(0, normalBGMArrClip.Length)];
                    }
                    else
                    {
                        clip = normalBGMClip;
                    }
                    break;
            }

            bgmSource.Stop();
            bgmSource.clip = clip;
        }

        /// <summary>
        /// 1 selects the free-spin ambience, 2 clears the clip, and any other index selects the
        /// normal ambience. A non-null clip is started at once through EnableAmbience; with a null
        /// clip no start call is made.
        /// </summary>
        public void SwitchAmbience(int i)
        {
            AudioClip clip = null;
            switch (i)
            {
                case 1:
                    clip = freespinAmbienceClip;
                    break;
                case 2:
                    break;
                default:
                    clip = normalAmbienceClip;
                    break;
            }

            ambienceSource.clip = clip;
            if (clip != null)
            {
                EnableAmbience(true);
            }
        }

        public void EnableAmbience(bool isEnable = true)
        {
            if (ambienceSource == null)
            {
                return;
            }

            if (isEnable == false)
            {
                ambienceSource.Stop();
                return;
            }
            // Calling Stop before Play restarts the loop from its beginning even when the same
            // clip is already playing.
            if (ambienceSource.isPlaying == true)
            {
                ambienceSource.Stop();
            }
            ambienceSource.Play();
            ambienceSource.loop = true;
        }

        /// <summary>
        /// Stops the climax source first, even when _clip is null or bigWinSource is missing.
        /// PlayOneShot leaves bigWinSource.clip untouched; the Stop before it cuts off a big-win
        /// clip still sounding on this source so two never overlap.
        /// </summary>
        public void PlayBigWinEffect(AudioClip _clip)
        {
            climaxSource.Stop();

            if (_clip == null || bigWinSource == null)
            {
                return;
            }
            if (bigWinSource.isPlaying == true)
            {
                bigWinSource.Stop();
            }
            bigWinSource.PlayOneShot(_clip);
        }
        public void StopBigWinSoundSource()
        {
            if(bigWinSource == null)
            {
                return;
            }
            
            bigWinSource.Stop();
        }

        /// <summary>
        /// PlayOneShot lets several custom effects overlap on customSource without changing its
        /// clip.
        /// </summary>
        public void PlayCustomSoundEffect(AudioClip _clip)
        {
            if (_clip == null)
            {
                return;
            }
            customSource.PlayOneShot(_clip);
        }

        /// <summary>
        /// Unlike PlayCustomSoundEffect, this replaces the clip and restarts the source, cutting
        /// off whatever customSource was playing.
        /// </summary>
        public void PlayLineSoundEffect(AudioClip _clip)
        {
            if (_clip == null)
            {
                return;
            }
            customSource.Stop();
            customSource.clip = _clip;
            customSource.Play();
        }

        public void StopCustomSource()
        {
            if(customSource == null)
            {
                return;
            }

            customSource.Stop();

        }

        /// <summary>
        /// With isEnable false the source stops before _clip is checked, so a null clip can be
        /// passed just to stop it.
        /// </summary>
        public void PlaySymbolEffect(AudioClip _clip, bool isEnable = true)
        {
            if(isEnable == false)
            {
                symbolSource.Stop();
                return;
            }

            if (_clip == null)
            {
                return;
            }
            if (symbolSource.isPlaying == true)
            {
                symbolSource.Stop();
            }
            symbolSource.clip = _clip;
            symbolSource.Play();
        }

        /// <summary>
        /// Both starting and stopping are skipped when reelSpinningClip is empty. Otherwise a
        /// random spinning clip loops until this is called with false.
        /// </summary>
        public void PlayReelEffect(bool isPlay = true)
        {
            if (reelSource == null || reelSpinningClip.Length == 0)
            {
                return;
            }

            if (isPlay == false)
            {
                reelSource.Stop();
                return;
            }

            reelSource.clip = reelSpinningClip[UnityEngine.Random.Range(0, reelSpinningClip.Length)];
            reelSource.loop = true;
            reelSource.Play();
        }

        /// <summary>
        /// Replaces the clip and restarts popUpSource, with loop taken from isLoop on each call, so
        /// a looping pop-up runs until a call with isPlay false.
        /// </summary>
        public void PlayPopUpEffect(AudioClip _clip, bool isLoop, bool isPlay = true)
        {
            if(isPlay == false)
            {
                popUpSource.Stop();
                return;
            }

            if (_clip == null)
            {
                return;
            }
            popUpSource.clip = _clip;
            popUpSource.loop = isLoop;
            popUpSource.Play();
        }

        /// <summary>
        /// The stop path sets the bgmSource volume to 1 whether or not anything muted it. The start
        /// path mutes the background first only when isClimaxStopBGM is set.
        /// </summary>
        public void PlayClimaxEffect(AudioClip _clip, bool isLoop, bool isPlay = true)
        {
            if(isPlay == false)
            {
                bgmSource.volume = 1;
                climaxSource.Stop();
                return;
            }

            if (_clip == null)
            {
                return;
            }

            if(isClimaxStopBGM)
            {
                bgmSource.volume = 0;
            }

            climaxSource.clip = _clip;
            climaxSource.loop = isLoop;
            climaxSource.Play();
        }
    }
}
