/*
 * Adds scratch-card, special and pooled AudioSources to the base AudioManager and gives one method
 * per lobby or mini-game sound. Most effects go through the inherited PlaySfx, either on its
 * default source or on a named one. Music methods set a clip on baseAudio.asBGM and call Play, so
 * each call replaces the track that was playing. BindSfxSources routes the extra sources to mixer
 * groups. asMultiSource slots 0, 3 and 4 are read by index, so that array needs at least five
 * entries.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine.Sound
{
    public class NewLobbyAudioManager : AudioManager
    {
        #region Extra AudioSources

        /// <summary>
        /// Sources beyond the inherited ones; BindSfxSources gives each of the three single sources
        /// a mixer group.
        /// </summary>
        [Header("Extra AudioSources")]
        public AudioSource asScratchCardSfx;
        /// <summary>
        /// Only the collect-button sound plays here, so CancelSpecialSfx can stop it without
        /// cutting other effects; it goes to the special SFX mixer group.
        /// </summary>
        public AudioSource asSpecialsfx;
        public AudioSource asScratchCardBgm;
        /// <summary>
        /// Pool addressed by index: slot 0 takes the result-end sting, slot 3 the coin counter and
        /// slot 4 the result blink; StopAudioSourceIndex stops every slot.
        /// </summary>
        public AudioSource[] asMultiSource;

        #endregion Extra AudioSources

        #region Clips

        /// <summary>
        /// Lobby music list; PlayDailyQuestBgm(false) returns to the entry at index.
        /// </summary>
        [Header("Clips")]
        public AudioClip[] clipBgm;

        public AudioClip clipSettingMenu;
        public AudioClip clipSetting;
        public AudioClip clipCancel;
        public AudioClip clipAction;
        public AudioClip clipMainTab;
        public AudioClip generalClick;
        public AudioClip nextPageSfx;

        [Header("Lucky Scratch Sfx")]
        public AudioClip scratchCardBtnSfx;

        public AudioClip angpaoCollectSfx;
        public AudioClip bgmA;
        public AudioClip cardAppearSfx;
        public AudioClip fireworksSfx;
        public AudioClip bgmAfterCollect;
        public AudioClip scratchSfx;
        public AudioClip dailyQuestbgm;

        [Header("Chicky Scratch Sfx")]
        public AudioClip chickyAnim1;

        public AudioClip chickyAnim2;
        public AudioClip chickyAnim3;
        public AudioClip chickyEggAppear;
        public AudioClip coinCollection;
        public AudioClip coinCounter;
        public AudioClip collectBtnUp;
        public AudioClip chickyMainBgm;
        public AudioClip chickyResultBgm;
        public AudioClip chickyResultBgmEnd;
        public AudioClip chickyResultBlink;
        public AudioClip resultPopIn;
        public AudioClip resultPopOut;
        public AudioClip chickyRubberChick;
        public AudioClip chickyExplode;

        #endregion Clips

        /// <summary>
        /// No method in this class assigns it, so it stays 0 and the first clipBgm entry is the one
        /// restored.
        /// </summary>
        private int index;

        /// <summary>
        /// Overrides the base binding with an empty body, so this class reroutes no BGM source.
        /// </summary>
        public override void BindBGMSources()
        {
        }

        public void SetupAndPlayBGM(params AudioClip[] clips)
        {
        }

        public void SetupBgm(params AudioClip[] clips)
        {
        }

        public void PlayBgm()
        {
        }

        /// <summary>
        /// The default SFX source and both scratch-card sources go to the normal SFX group, and the
        /// special source goes to mixerGroupSfx_Special so its level is set on its own. The base
        /// binding is not called, so these four assignments are all the routing done here.
        /// </summary>
        public override void BindSfxSources()
        {
            this.baseAudio.asSfx.outputAudioMixerGroup = this.baseAudio.mixerGroupSfx;
            asScratchCardSfx.outputAudioMixerGroup = this.baseAudio.mixerGroupSfx;
            this.asScratchCardBgm.outputAudioMixerGroup = this.baseAudio.mixerGroupSfx;
            asSpecialsfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx_Special;
        }

        public void PlayCardAppearSfx()
        {
            PlaySfx(cardAppearSfx);
        }

        public void CollectButtonSfx()
        {
            PlaySfx(scratchCardBtnSfx, asSpecialsfx);
        }

        public void CancelSpecialSfx()
        {
            asSpecialsfx.Stop();
        }

        public void CollectAngpaoButtonSfx()
        {
            PlaySfx(angpaoCollectSfx);
        }

        public void PlayFireworkSfx()
        {
            PlaySfx(fireworksSfx, asScratchCardSfx);
        }

        public void PlayScratchSfx()
        {
            PlaySfx(scratchSfx);
        }

        public void PlayBgmA()
        {
            // Setting the clip and calling Play restarts the music from the beginning, even when
            // bgmA was already playing.
            baseAudio.asBGM.clip = bgmA;
            baseAudio.asBGM.Play();
        }

        public void PlayBgmB()
        {
            baseAudio.asBGM.clip = bgmAfterCollect;
            baseAudio.asBGM.Play();
        }

        /// <summary>
        /// true switches to the daily quest track and false goes back to clipBgm[index]; in both
        /// cases Play restarts the chosen clip from its start.
        /// </summary>
        public void PlayDailyQuestBgm(bool isPlay = true)
        {
            if (isPlay)
            {
                baseAudio.asBGM.clip = dailyQuestbgm;
            }
            else
            {
                baseAudio.asBGM.clip = clipBgm[index];
            }
            baseAudio.asBGM.Play();
        }

        #region Chickly Bartender Sfx

        public void PlayChickyCoinCounterSfx()
        {
            // Slot 3 is used so StopAudioSourceIndex can silence the counter along with the rest
            // of the pool.
            PlaySfx(coinCounter, asMultiSource[3], true);
        }

        public void StopAudioSourceIndex()
        {
            for (int i = 0; i < asMultiSource.Length; i++)
            {
                asMultiSource[i].Stop();
            }
        }

        public void PlayChickyColectButtonUpSfx()
        {
            PlaySfx(collectBtnUp);
        }

        public void PlayChickyResultBlinkSfx()
        {
            PlaySfx(chickyResultBlink, asMultiSource[4], true);
        }

        public void PlayChickyResultPopInSfx()
        {
            // Stops every pool slot, counter and blink included, so they do not overlap the pop-in
            // sound.
            StopAudioSourceIndex();

            PlaySfx(resultPopIn);
        }

        public void PlayChickyResultPopOutSfx()
        {
            PlaySfx(resultPopOut);
        }

        public void PlayChickyExplodeSfx()
        {
            PlaySfx(chickyExplode);
        }

        public void PlayChickyRubberChickSfx()
        {
            PlaySfx(chickyRubberChick);
        }

        public void PlayChickyIdleSfx()
        {
            PlaySfx(chickyAnim1);
        }

        public void PlayChickyHeadsUpSfx()
        {
            PlaySfx(chickyAnim2);
        }

        public void PlayChickyJumpSfx()
        {
            PlaySfx(chickyAnim3);
        }

        public void PlayChickyEggAppearSfx()
        {
            PlaySfx(chickyEggAppear);
        }

        public void PlayChickyResultBgmEndSfx()
        {
            // The result music is stopped first so the ending sting on slot 0 is heard alone.
            baseAudio.asBGM.Stop();
            PlaySfx(chickyResultBgmEnd, asMultiSource[0]);
        }

        public void PlayChickyBgm()
        {
            baseAudio.asBGM.clip = chickyMainBgm;
            baseAudio.asBGM.Play();
        }

        public void PlayChickyResultBgm()
        {
            baseAudio.asBGM.clip = chickyResultBgm;
            baseAudio.asBGM.Play();
        }

        #endregion Chickly Bartender Sfx

        public void PlayCustomGiftBgm(AudioClip clipBgm)
        {
            // The parameter hides the clipBgm field; the clip passed in is the one that plays.
            baseAudio.asBGM.clip = clipBgm;
            baseAudio.asBGM.Play();
        }
    }
}
