// Project class (was missing): the vibration setting of the landscape table (vibrates when betting opens).
using UnityEngine;

namespace CybeTra.Game
{
    /// <summary>
    /// The setting is kept in PlayerPrefs ("BaccaratVibration", on by default).
    /// </summary>
    public class Landscape_VibrationView : MonoBehaviour
    {
        private const string KEY_VIBRATION = "BaccaratVibration";

        public int VibrateCount { get; private set; }

        public bool GetVibrationCondition()
        {
            return PlayerPrefs.GetInt(KEY_VIBRATION, 1) == 1;
        }

        /// <summary>
        /// Stores the setting and returns the stored value.
        /// </summary>
        public bool SetVibration(bool condition)
        {
            PlayerPrefs.SetInt(KEY_VIBRATION, condition ? 1 : 0);
            PlayerPrefs.Save();
            return GetVibrationCondition();
        }

        public void Vibrate()
        {
            if (GetVibrationCondition())
            {
                VibrateCount++;
                Handheld.Vibrate();
            }
        }
    }
}
