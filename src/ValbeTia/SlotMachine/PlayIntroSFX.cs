/*
 * Finds the scene's GameAudioManager on Awake, and PlayIntroSfx plays the first clip in its
 * environment voice-over list.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class PlayIntroSFX : MonoBehaviour
    {
        private GameAudioManager audioManager;

        private void Awake()
        {
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        public void PlayIntroSfx()
        {
            audioManager.PlaySfx(audioManager.clip.environmentVoiceOvers[0]);
        }
    }

}
