/*
 * Adds a mystery audio source to the game audio manager and routes it to the SFX mixer group after
 * the base sources are bound. MysteryAnimationSfx replaces whatever clip that source held and
 * plays the given one. BonusSkeletonSfx starts every bonus clip on the shared multi source at
 * once.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room3200AudioManager : GameAudioManager
    {
        [Header("Audio Source")] public AudioSource asmystery;
        public AudioClip[] bonusAnimateSfx;

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asmystery.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void MysteryAnimationSfx(AudioClip clip)
        {
            asmystery.clip = clip;
            asmystery.Play();
        }
        public void BonusSkeletonSfx()
        {
            for (int i = 0; i < bonusAnimateSfx.Length; i++)
            {
                PlayMultiSfx(bonusAnimateSfx[i], asMultiSource);
            }
        }

    }
}
