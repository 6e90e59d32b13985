/*
 * Abstract base for a scene's audio manager. Awake locates the scene's SlotMachineCore and
 * SpinManager. Start then has the subclass route its BGM sources, then its SFX sources, and
 * applies the current music and SFX flags from the settings handler. While enabled, ApplySetting
 * is subscribed to SoundSystem.OnSoundSettingChanged, so setting changes are reapplied at once.
 * The PlaySfx helpers give subclasses and callers one playback path that falls back to the default
 * SFX source.
 */
using UnityEngine;
using UnityEngine.Audio;
using static BriveMex.SettingManager;


namespace ValbeTia.SlotMachine.Sound
{
    public abstract class AudioManager : MonoBehaviour
    {
        [System.Serializable]
        public class BaseAudio
        {
            [Header("Mixers")]
            public AudioMixer mixer;
            public AudioMixerGroup mixerMaster;
            public AudioMixerGroup mixerGroupBGM;
            public AudioMixerGroup mixerGroupSfx;
            public AudioMixerGroup mixerGroupSfx_Win;
            public AudioMixerGroup mixerGroupSfx_Special;
            [Header("Default Sources")]
            public AudioSource asSfx;
            public AudioSource asBGM;
        }

        /// <summary>
        /// Searches the loaded scene on every read, so it reports whether any AudioManager subclass
        /// is currently present.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return FindObjectOfType<AudioManager>() != null;
            }
        }

        protected SlotMachineCore currentSlotMachine;
        protected SpinManager spinManager;

        [Header("Inherited from AudioManager")]
        public BaseAudio baseAudio;
        /// <summary>
        /// Round-robin cursor for PlayMultiSfx. It is shared by every array passed in and is never
        /// reset.
        /// </summary>
        private int currentTarget;

        protected virtual void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            spinManager = FindObjectOfType<SpinManager>();
        }

        protected virtual void Start()
        {
            BindBGMSources();
            BindSfxSources();

            ApplySetting(BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic, BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasSfx);
        }

        protected virtual void OnEnable()
        {
            SoundSystem.OnSoundSettingChanged += ApplySetting;
        }

        protected virtual void OnDisable()
        {
            SoundSystem.OnSoundSettingChanged -= ApplySetting;
        }

        /// <summary>
        /// With a mixer, the exposed volumeBGM and volumeSfx parameters are set to 0 dB when on, or
        /// -80 dB (effectively silent) when off. Without a mixer, the two default sources are muted
        /// directly instead.
        /// </summary>
        protected virtual void ApplySetting(bool hasMusic, bool hasSfx)
        {
            if (baseAudio.mixer != null)
            {
                baseAudio.mixer.SetFloat("volumeBGM", hasMusic ? 0f : -80);
                baseAudio.mixer.SetFloat("volumeSfx", hasSfx ? 0f : -80);
            }
            else
            {
                baseAudio.asBGM.mute = !hasMusic;
                baseAudio.asSfx.mute = !hasSfx;
            }
        }

        public abstract void BindBGMSources();

        public abstract void BindSfxSources();

        /// <summary>
        /// A null source falls back to baseAudio.asSfx. Looping assigns the clip and restarts the
        /// source. A one-shot uses PlayOneShot, which overlaps earlier sounds and leaves the
        /// source's clip unchanged. The return value is the clip length in seconds, or 0 for a null
        /// clip, so callers can wait that long.
        /// </summary>
        public float PlaySfx(AudioClip clip, AudioSource aSource = null, bool looping = false)
        {
            if (aSource == null) aSource = baseAudio.asSfx;
            aSource.loop = looping;
            if (looping)
            {
                aSource.clip = clip;
                aSource.Play();
            }
            else
            {
                aSource.PlayOneShot(clip);
            }

            return clip == null ? 0 : clip.length;
        }

        public float PlayMultiSfx(AudioClip clip, AudioSource[] aSourcesMulti, bool looping = false)
        {
            // Picks the source with the cursor's current value, then advances it. With 3 sources,
            // calls go to indices 0, 1, 2, 0, 1 and so on. An empty array throws
            // DivideByZeroException.
            return PlaySfx(clip, aSourcesMulti[currentTarget++ % aSourcesMulti.Length], looping);
        }

        /// <summary>
        /// The base version just plays the clip on the given coin source through PlaySfx. It is
        /// virtual, so subclasses can change coin playback.
        /// </summary>
        public virtual float PlayCoinSfx(AudioClip clip, AudioSource asCoin, bool looping = false)
        {
            return PlaySfx(clip, asCoin, looping);
        }
    }
}
