// Project class (was missing): the plain AGameHelper a game scene carries when run on its own (the fish data managers set its playerId/password for test logins).
using UnityEngine;

namespace OneSDK.StarterPack
{
    /// <summary>
    /// Keeps every setting in its own public field, so values last only as long as this component
    /// and nothing is saved between runs; only SetFullScreen also changes the engine's state.
    /// </summary>
    public class SampleGameHelper : AGameHelper
    {
        public int languageCode;
        public float musicVolume = 1f;
        public float sfxVolume = 1f;
        public bool fullScreen;
        public bool vibrationOn = true;

        public override void ChangeLanguage(int languageCode)
        {
            this.languageCode = languageCode;
        }

        /// <summary>
        /// Returns the gameId inherited from AGameHelper unchanged; no lobby is consulted.
        /// </summary>
        public override string GetGameIdFromLobby()
        {
            return gameId;
        }

        public override int GetLanguageCode()
        {
            return languageCode;
        }

        public override float GetMusicVolume()
        {
            return musicVolume;
        }

        public override float GetSfxVolume()
        {
            return sfxVolume;
        }

        public override bool GetFullScreen()
        {
            return fullScreen;
        }

        public override void SetFullScreen(bool isFull)
        {
            fullScreen = isFull;
            // Applies the flag to the Unity window at once as well, so GetFullScreen reports the
            // last request rather than reading the screen.
            Screen.fullScreen = isFull;
        }

        public override bool GetVibrationOn()
        {
            return vibrationOn;
        }

        public override void SetVibrationOn(bool isOn)
        {
            vibrationOn = isOn;
        }

        public override void SetMusicVolume(float musicValue)
        {
            // Stored exactly as given, with no range check, unlike SoundManager.SetVolumeMusic,
            // which clamps to 0..1.
            musicVolume = musicValue;
        }

        public override void SetSfxVolume(float sfxValue)
        {
            sfxVolume = sfxValue;
        }
    }
}
