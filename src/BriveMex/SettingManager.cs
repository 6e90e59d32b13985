/*
 * Keeps sound, fullscreen and vibration preferences in PlayerPrefs behind one shared
 * SettingManager instance. The nested SoundSystem and SettingSystem store each flag as a bool
 * string, read it again on every get and save at once on every set. SoundSystem also raises a
 * static event after each change. The outer methods map float volumes to on/off flags and apply
 * the screen resolution before they store the fullscreen flag.
 */
using System;
using UnityEngine;
namespace BriveMex
{
    public class SettingManager
    {
        const float DEVELOPMENT_WIDTH_RATIO = 1024f;
        const float DEVELOPMENT_HEIGHT_RATIO = 576f;
        /// <summary>
        /// Built by the static field initializer when the class is first used, so the constructor's
        /// side effects run at that point.
        /// </summary>
        public static SettingManager Instance = new SettingManager();
        public SettingManager()
        {
            // Minus one is Unity's NeverSleep value, which keeps the display from dimming while
            // the game runs.
            Screen.sleepTimeout = -1;
            soundSystem = new SoundSystem();
            settingSystem = new SettingSystem();
            // Defaults to 1 when the key has never been stored.
            musicVolume = PlayerPrefs.GetFloat(KEY_MUSIC_VOLUME,1);
            sfxVolume = PlayerPrefs.GetFloat(KEY_SFX_VOLUME,1);
        }
        /// <summary>
        /// sound system volume
        /// </summary>
        [Serializable]
        public class SoundSystem
        {
            public const string KEY_MUSIC_MODE = "musicMode";
            public const string KEY_SFX_MODE = "sfxmode";
            public delegate void SoundSettingChanged(bool hasMusic,bool hasSfx);
            /// <summary>
            /// Static, so subscribers hear changes from any SoundSystem instance, and each handler
            /// gets both current flags.
            /// </summary>
            public static event SoundSettingChanged OnSoundSettingChanged;
            public SoundSystem()
            {
            }
            void DispatchEvent()
            {
                // The null check skips the call when nobody has subscribed.
                if (OnSoundSettingChanged != null)
                {
                    OnSoundSettingChanged(this.HasMusic, this.HasSfx);
                }
            }
            public bool HasMusic
            {
                get
                {
                    // A missing key yields "true", so music starts on. The value is read from
                    // PlayerPrefs on each access and is not cached.
                    return bool.Parse(PlayerPrefs.GetString(KEY_MUSIC_MODE, "true"));
                } 
                set
                {
                    // ToString writes "True" or "False", and bool.Parse reads either back because
                    // it ignores case.
                    PlayerPrefs.SetString(KEY_MUSIC_MODE, value.ToString());
                    PlayerPrefs.Save();
                    // Runs after the write, so a handler that reads HasMusic or HasSfx sees the
                    // new value.
                    DispatchEvent();
                }
            }
            public bool HasSfx
            {
                get
                {
                    return bool.Parse(PlayerPrefs.GetString(KEY_SFX_MODE, "true"));
                }
                set
                {
                    PlayerPrefs.SetString(KEY_SFX_MODE, value.ToString());
                    PlayerPrefs.Save();
                    DispatchEvent();
                }
            }
        }
        SoundSystem soundSystem;
        SettingSystem settingSystem;
        public SoundSystem Sound
        {
            get { return soundSystem; }
            // The setter is empty, so the reference set in the constructor never changes.
            private set { }
        }
        /// <summary>
        /// setting system video option 
        /// </summary>
        [Serializable]
        public class SettingSystem
        {
            public SettingSystem()
            {

            }
            public bool IsFullScreen
            {
                get
                {
                    // Only records the flag and does not touch the screen. SetFullScreen applies
                    // the resolution change.
                    return bool.Parse(PlayerPrefs.GetString(KEY_FULLSCREEN_MODE, "true"));
                }
                set
                {
                    PlayerPrefs.SetString(KEY_FULLSCREEN_MODE, value.ToString());
                    PlayerPrefs.Save();
                }
            }
            public bool Vibration
            {
                get
                {
                    return bool.Parse(PlayerPrefs.GetString(KEY_VIBRATION, "true"));
                }
                set
                {
                    PlayerPrefs.SetString(KEY_VIBRATION, value.ToString());
                    PlayerPrefs.Save();
                }
            }
        }
        public SettingSystem Setting
        {
            get { return settingSystem; }
            private set { }
        }
 
        float musicVolume;
        float sfxVolume;
        const string KEY_MUSIC_VOLUME = "volumeMusic";
        const string KEY_SFX_VOLUME = "sfxVolume";
        const string KEY_FULLSCREEN_MODE = "fullScreen";
        const string KEY_VIBRATION = "vibration";
      
        public float GetMusicVolume()
        {
            // Returns only 1 or 0. For example, after SetMusicVolume(0.3f) it returns 1, not 0.3.
            return soundSystem.HasMusic? 1f : 0f;
        }
        public float GetSfxVolume()
        {
            return soundSystem.HasSfx? 1f : 0f;
        }
        public bool GetFullScreen()
        {
            return settingSystem.IsFullScreen;
        }
        public void SetFullScreen(bool isFull)
        {
            if (isFull)
            {
                // Fullscreen uses the monitor's current resolution.
                int width = UnityEngine.Screen.currentResolution.width;
                int height = UnityEngine.Screen.currentResolution.height;
                Screen.SetResolution(width, height, true);
            }
            else
            {
                // Windowed mode is a fixed 1024 by 576 window.
                Screen.SetResolution( (int)DEVELOPMENT_WIDTH_RATIO, (int)DEVELOPMENT_HEIGHT_RATIO, false);
            }
            // Stored after the resolution change, and no event is raised for it.
            settingSystem.IsFullScreen = isFull;
        }
        public bool GetVibrationOn()
        {
            return settingSystem.Vibration;
        }
        public void SetVibrationOn(bool isOn)
        {
            settingSystem.Vibration = isOn;
        }
        /// <summary>
        /// set music sound on Player Pref
        /// </summary>
        public void SetMusicVolume(float musicValue)
        {
            // Any value above zero turns music on, and zero or a negative value turns it off. The
            // setter then raises OnSoundSettingChanged.
            soundSystem.HasMusic = musicValue > 0 ? true : false;
        }
        /// <summary>
        /// set sfx sound on Player Pref
        /// </summary>
        public void SetSfxVolume(float sfxValue)
        {
            // Same rule as music: 0.01 turns sound effects on and 0 turns them off.
            soundSystem.HasSfx = sfxValue > 0 ? true : false;
        }
    }
}
