// Project class (was missing): the music of a slot room of the old framework: base, free spin and bonus tracks, and the win sounds.
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// Plays the room's background music for the mode the machine is in and its win sounds;
    /// after a big win or a feature the music of the current mode comes back.
    /// </summary>
    public class SlotAudioCore : MonoBehaviour
    {
        public AudioSource bgmSource;
        public AudioClip defaultBgm;
        public AudioClip freeSpinBgm;
        public AudioClip bonusBgm;
        public AudioClip winLineSfx;
        public AudioClip freeSpinWinSfx;

        private SlotMachineCore.GameMode currentGameMode = SlotMachineCore.GameMode.NORMAL;

        protected virtual void Awake()
        {
            if (bgmSource == null)
            {
                bgmSource = gameObject.AddComponent<AudioSource>();
                bgmSource.loop = true;
            }
        }

        protected virtual void OnEnable()
        {
            SlotMachineEvent.OnGameModeChange += OnGameModeChange;
        }

        protected virtual void OnDisable()
        {
            SlotMachineEvent.OnGameModeChange -= OnGameModeChange;
        }

        private void OnGameModeChange(SlotMachineCore.GameMode from, SlotMachineCore.GameMode to)
        {
            currentGameMode = to;
            RestoreBGMStateAccordingly(true);
        }

        /// <summary>
        /// Plays the music of the current mode (again from the start when restart is set).
        /// </summary>
        public virtual void RestoreBGMStateAccordingly(bool restart = false)
        {
            AudioClip clip = defaultBgm;
            if (currentGameMode == SlotMachineCore.GameMode.FREE_SPIN && freeSpinBgm != null)
            {
                clip = freeSpinBgm;
            }
            else if (currentGameMode == SlotMachineCore.GameMode.BONUS && bonusBgm != null)
            {
                clip = bonusBgm;
            }

            if (bgmSource == null || clip == null)
            {
                return;
            }

            if (bgmSource.clip != clip || restart || !bgmSource.isPlaying)
            {
                bgmSource.clip = clip;
                bgmSource.loop = true;
                bgmSource.volume = 1f;
                bgmSource.Play();
            }
        }

        public virtual void WinLineSfx()
        {
            if (winLineSfx != null)
            {
                winLineSfx.PlaySfx();
            }
        }

        public virtual void FreeSpinWinSfx()
        {
            if (freeSpinWinSfx != null)
            {
                freeSpinWinSfx.PlaySfx(null, SoundDuckingSetting.OnlyDuckMusic);
            }
        }

        /// <summary>
        /// Stops a sound effect source, at once or after it fades out.
        /// </summary>
        public static void StopAudioSource(AudioSource source, bool immediately)
        {
            if (source == null)
            {
                return;
            }

            if (immediately)
            {
                source.Stop();
            }
            else
            {
                LeanTween.value(source.gameObject, source.volume, 0f, 0.3f).setOnUpdate((float v) => source.volume = v).setOnComplete(() => source.Stop());
            }
        }
    }
}
