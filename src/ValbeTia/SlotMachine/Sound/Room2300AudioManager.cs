/*
 * Holds wild, bonus and mega big win clips and plays a clip chosen by the caller on a source
 * chosen by the caller, replacing that source's clip and restarting it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2300AudioManager : GameAudioManager
    {
        #region Symbol Sounds

        public AudioClip wildAnimSfx;

        public AudioClip bonusAnimSfx;
        public AudioClip megaBigWin;

        #endregion Symbol Sounds

        public void TargetedSymbolAnimationSfx(AudioSource asClip, AudioClip clip)
        {
            AudioClip clipToPlay = clip;
            AudioSource asAudio = asClip;
            asAudio.clip = clip;
            asAudio.Play();
        }
    }
}
