/*
 * Adds two high-pay symbol sources, a mega big win clip on the inherited asBigWin source and a set
 * of dragon wild clips. BindSfxSources keeps the base routing and then sends both symbol sources
 * to the SFX group.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2000AudioManager : GameAudioManager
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

        #region Dragon Wild Sounds

        [Header("Dragon Wild Sounds")]
        public AudioClip dragon_Alert_Sfx;

        public AudioClip dragon_Enter_Sfx;
        public AudioClip dragon_Exit_Sfx;
        public AudioClip dragon_Wild_Landing_Sfx;
        public AudioClip dragon_Return_Sfx;

        #endregion Dragon Wild Sounds

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            this.ashighpay1.outputAudioMixerGroup = base.baseAudio.mixerGroupSfx;
            this.ashighpay2.outputAudioMixerGroup = base.baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// Overrides the base method and plays the highPay1 field, while HighPay2AnimationSfx takes
        /// its clip as an argument; StopHighPay1AnimationSfx stops this same source.
        /// </summary>
        public override void HighPay1AnimationSfx()
        {
            this.ashighpay1.clip = this.highPay1;
            this.ashighpay1.Play();
        }

        public override void StopHighPay1AnimationSfx()
        {
            this.ashighpay1.Stop();
        }

        /// <summary>
        /// The clip comes from the caller; setting it and calling Play cuts off any clip already
        /// playing on ashighpay2.
        /// </summary>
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
