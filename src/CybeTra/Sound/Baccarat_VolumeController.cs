// Project class: what the baccarat music and sound-effect controllers share: a volume kept by GameImpl and switched on and off.
using CybeTra.Game;
using UnityEngine;

namespace CybeTra.Sound
{
    /// <summary>
    /// The volume (0 to 1) starts at GameImpl's value and each change goes back to GameImpl.
    /// PlayOn and PlayOff switch it between the last audible value and 0.
    /// </summary>
    public abstract class Baccarat_VolumeController : MonoBehaviour
    {
        protected float volume = 1f;
        private float lastVolume = 1f;

        protected abstract float SavedVolume(GameImpl gameImpl);

        protected abstract void SaveVolume(GameImpl gameImpl, float value);

        protected virtual void Awake()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                volume = SavedVolume(gameImpl);
            }
            if (volume > 0)
            {
                lastVolume = volume;
            }
        }

        protected virtual void ChangeVolume(float value)
        {
            volume = Mathf.Clamp01(value);
            if (volume > 0)
            {
                lastVolume = volume;
            }
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                SaveVolume(gameImpl, volume);
            }
        }

        /// <summary>
        /// Turns the sound back on at the last audible volume.
        /// </summary>
        public void PlayOn()
        {
            ChangeVolume(lastVolume > 0 ? lastVolume : 1f);
        }

        public void PlayOff()
        {
            float keep = volume > 0 ? volume : lastVolume;
            ChangeVolume(0);
            lastVolume = keep;
        }
    }
}
