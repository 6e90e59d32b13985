/*
 * Base class for scene audio managers. It passes the platform's music and effects on/off settings
 * either to mixer volume parameters or to source mute flags, and it plays effects on a default or
 * a given AudioSource. Awake finds the setting manager and calls the two abstract bind hooks, and
 * Start applies the current platform flags. OnEnable and OnDisable keep ApplySetting subscribed to
 * setting changes only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

namespace ValbeTia.Arcade.MonkeyKing {
    public abstract class AudioManager : MonoBehaviour {

        [Serializable]
        public class BaseAudio {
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

        [Header("Inherited from AudioManager")]
        public BaseAudio baseAudio;

        MonkeyKingSettingManager settingController;

        /// <summary>
        /// Searches the loaded scene on every read, so reading it inside per-frame code is costly.
        /// </summary>
        public static bool IsAvailable {
            get { return UnityEngine.Object.FindObjectOfType<AudioManager>() != null; }
        }

        public abstract void BindBGMSources();
        public abstract void BindSfxSources();

        private int currentTarget = 0;

        /// <summary>
        /// Subclasses run their bind hooks from here, before Start reads settingController, so an
        /// override that skips base.Awake leaves that field null.
        /// </summary>
        protected virtual void Awake() {
            settingController = FindObjectOfType<MonkeyKingSettingManager>();
            BindBGMSources();
            BindSfxSources();
        }

        protected virtual void Start() {
            settingController.hasSound = BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic;
            settingController.ChangeSoundImage(BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic);
            ApplySetting(BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic, BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic);
        }

        protected virtual void OnEnable() {
            BriveMex.SettingManager.SoundSystem.OnSoundSettingChanged += ApplySetting;
        }

        protected virtual void OnDisable() {
            BriveMex.SettingManager.SoundSystem.OnSoundSettingChanged -= ApplySetting;
        }

        public virtual void ApplySetting(bool hasMusic, bool hasSfx) {
            settingController.ChangeSoundImage(BriveMex.ValbeTiaGameManager.mSettingManagerHandler.Sound.HasMusic);
            if (baseAudio.mixer != null) {
                // 0 dB leaves the group at its mixer level, and -80 dB is the mixer's floor, which
                // silences it. Both parameter names must be exposed on the mixer asset.
                baseAudio.mixer.SetFloat("MKBGMVolume", hasMusic ? 0f : -80f);
                baseAudio.mixer.SetFloat("MKSFXVolume", hasSfx ? 0f : -80f);
            }
            else {
                baseAudio.asBGM.mute = !hasMusic;
                baseAudio.asSfx.mute = !hasSfx;
            }
        }

        /// <summary>
        /// Looping playback replaces the source's clip and restarts it, while one-shots play over
        /// whatever the source is already playing. Returns the clip length in seconds, or 0 for a
        /// null clip, so callers can time their next steps.
        /// </summary>
        public float PlaySfx(AudioClip clip, AudioSource aSource = null, bool looping = false) {
            if (aSource == null) {
                aSource = baseAudio.asSfx;
            }

            aSource.loop = looping;
            if (looping) {
                aSource.clip = clip;
                aSource.Play();
            } else {
                aSource.PlayOneShot(clip);
            }
            return clip == null ? 0f : clip.length;
        }

        public float PlayMultiSfx(AudioClip clip, AudioSource[] aSourcesMulti, bool looping = false) {
            // currentTarget is shared by every call. With three sources, successive calls use 0,
            // 1, 2, 0 even when they come from different callers.
            return PlaySfx(clip, aSourcesMulti[(currentTarget++) % aSourcesMulti.Length], looping);
        }

        public float PlayCoinSfx(AudioClip clip, AudioSource asCoin, bool looping = false) {
            return PlaySfx(clip, asCoin, looping);
        }
    }
}
