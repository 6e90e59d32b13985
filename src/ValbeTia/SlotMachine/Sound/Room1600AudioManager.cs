/*
 * Adds two sources for high-pay symbol animations and a mega big win clip played on the inherited
 * asBigWin source. BindSfxSources keeps the base routing and then sends both symbol sources to the
 * SFX group.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room1600AudioManager : GameAudioManager
    {
        #region Audio sources

        [Header("Audio Source")]
        public AudioSource ashighpay1;

        public AudioSource ashighpay2;

        #endregion Audio sources

        #region Symbol Sounds

        [Header("Symbol Sounds")]
        public AudioClip highPay1;

        public AudioClip highPay2;
        public AudioClip megaBigWin;

        #endregion Symbol Sounds

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            this.ashighpay1.outputAudioMixerGroup = base.baseAudio.mixerGroupSfx;
            this.ashighpay2.outputAudioMixerGroup = base.baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// The clip comes from the caller, not from the highPay1 field, so any clip can be played
        /// on this source; a new call cuts off the previous one.
        /// </summary>
        public void HighPay1AnimationSfx(AudioClip clip)
        {
            this.ashighpay1.clip = clip;
            this.ashighpay1.Play();
        }

        public void HighPay2AnimationSfx(AudioClip clip)
        {
            this.ashighpay2.clip = clip;
            this.ashighpay2.Play();
        }

        public void MegaBigWinSfx()
        {
            this.asBigWin.clip = this.megaBigWin;
            this.asBigWin.Play();
        }
    }
}
