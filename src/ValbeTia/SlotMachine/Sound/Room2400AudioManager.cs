/*
 * Extends the win-music audio manager with two dedicated sources for high-pay symbol animations
 * and a mega big win clip. BindSfxSources routes the two new sources to baseAudio.mixerGroupSfx
 * after the base binding runs.
 */
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2400AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource ashighpay1;
        public AudioSource ashighpay2;
        
        [Header("Symbol Sounds")]
        public AudioClip highPay1;
        public AudioClip highPay2;
        public AudioClip megaBigWin;
        public AudioClip coinCollectedSfx;
        public AudioClip[] freespinSelection;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            ashighpay1.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            ashighpay2.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// Each high-pay source holds one clip at a time, so calling again replaces and restarts it
        /// while the other source keeps playing.
        /// </summary>
        public void HighPay1AnimationSfx(AudioClip clip)
        {
            ashighpay1.clip = clip;
            ashighpay1.Play();
        }

        public void HighPay2AnimationSfx(AudioClip clip)
        {
            ashighpay2.clip = clip;
            ashighpay2.Play();
        }

        /// <summary>
        /// Reuses the base big-win source, replacing whatever clip it was playing.
        /// </summary>
        public void MegaBigWinSfx()
        {
            asBigWin.clip = megaBigWin;
            asBigWin.Play();
        }
    }
}
