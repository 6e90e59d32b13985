/*
 * Login-screen audio manager that plays four fixed clips as sound effects. It routes its sfx
 * source to the sfx mixer group and binds no background music.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace BriveMex
{
    public class NewAppLoginSoundController : AudioManager
    {
        [Header("Clips")]
        [SerializeField] private AudioClip clipGeneralClick;
        [SerializeField] private AudioClip clipEmptyField;
        [SerializeField] private AudioClip clipRemember;
        [SerializeField] private AudioClip clipMenuButtonClick;

        /// <summary>
        /// No bgm source is routed or started here.
        /// </summary>
        public override void BindBGMSources()
        {
        }

        public override void BindSfxSources()
        {
            baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }

        public void PlayClipRemember()
        {
            // Each Play method passes its inspector-assigned clip to the base PlaySfx.
            PlaySfx(clipRemember);
        }

        public void PlayClipGeneralButtonClick()
        {
            PlaySfx(clipGeneralClick);
        }

        public void PlayClipEmptyField()
        {
            PlaySfx(clipEmptyField);
        }

        public void PlayMenuButtonClick()
        {
            PlaySfx(clipMenuButtonClick);
        }
    }
}
