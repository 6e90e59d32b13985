using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    /// <summary>
    /// Room audio with an array of high-pay sources and a bonus source. The caller chooses which
    /// source plays which clip.
    /// </summary>
    public class Room2100AudioManager : GameAudioManager
    {
        #region Audio sources

        [Header("Audio Source")]
        //        Note: it is advisable for animation with more than a certain amount to be assigned to an Audio Source so as to avoid noises
        public AudioSource[] ashighpay;

        public AudioSource asBonus;

        #endregion Audio sources

        #region Symbol Sounds

        [Header("Symbol Sounds")]
        public AudioClip[] highPaySfx;

        public AudioClip wildAnimSfx;
        public AudioClip bonusAnimSfx;
        public AudioClip megaBigWin;

        #endregion Symbol Sounds

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            // Every entry must be assigned. A null element throws here and leaves the rest
            // unbound.
            for (int i = 0; i < this.ashighpay.Length; i++)
            {
                this.ashighpay[i].outputAudioMixerGroup = base.baseAudio.mixerGroupSfx;
            }
            this.asBonus.outputAudioMixerGroup = base.baseAudio.mixerGroupSfx;
        }

        /// <summary>
        /// The caller's source is reused, so a new clip cuts off whatever that source was playing.
        /// clipToPlay is not used.
        /// </summary>
        public void TargetedSymbolAnimationSfx(AudioSource asClip, AudioClip clip)
        {
            AudioClip clipToPlay = clip;
            AudioSource asAudio = asClip;
            asAudio.clip = clip;
            asAudio.Play();
        }
    }
}
