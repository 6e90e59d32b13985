/*
 * Game-specific audio manager. It routes the base sources and four extra sources (UI, win icon,
 * battle, coin loop) to their own mixer groups, picks background music for normal play or battle,
 * and maps icon ids and side bet codes to effect clips. Base Awake runs both bind hooks, so the
 * default music starts during Awake. The static instance is set only between OnEnable and
 * OnDisable. Most Play methods assign a clip and call Play, which cuts off what that source was
 * playing; only the inherited PlaySfx layers one-shots.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingAudioManager : AudioManager
    {
        [Header("Background Music")]
        public BGMPlayMode playMode = BGMPlayMode.Continuous;

        [Serializable]
        public class Clip
        {
            public AudioClip[] defaultBgm;
            public AudioClip[] characterIconSfx;
            public AudioClip[] sideBetSfx;
            public AudioClip[] iconAnimationSfx;
            public AudioClip bonusBgm;
            public AudioClip rouletteSfx;
            public AudioClip startRunningSfx;
            public AudioClip playerPlaceBetSfx;
            public AudioClip playerStopBetSfx;
            public AudioClip bonusStopSfx;
            public AudioClip bonusAnimationSfx;
            public AudioClip bonusRunningSfx;
            public AudioClip waitNextRoundSfx;
            public AudioClip betPlacedSfx;
            public AudioClip betClearedSfx;
            public AudioClip battleTriggerSfx;
            public AudioClip flytoBattleSfx;
            public AudioClip vsScreenSfx;
            public AudioClip betCountdownSfx;
            public AudioClip betCoundownStopSfx;
            public AudioClip wukongHaikSfx;
            public AudioClip resultWinSfx;
            public AudioClip betResultSfx;
            public AudioClip betHold;
            public AudioClip betSingle;
            public AudioClip buttonSfx;
            public AudioClip winStampSfx;
            public AudioClip coinLoopSfx;
            [Header("Battle SFX")]
            [Header("WuKong")]
            public AudioClip wuKong_Attacking;
            public AudioClip wuKong_BeingAttacked;
            public AudioClip wuKong_BeingAttackedByELS;
            public AudioClip wuKong_Lose;
            public AudioClip wuKong_Win;
            [Header("Spider")]
            public AudioClip spider_Attacking;
            public AudioClip spider_BeingAttacked;
            public AudioClip spider_Lose;
            public AudioClip spider_Win;
            [Header("ErLang")]
            public AudioClip erlang_Attacking;
            public AudioClip erlang_BeingAttacked;
            public AudioClip erlang_Lose;
            public AudioClip erlang_Win;
            [Header("Dragon")]
            public AudioClip dragon_Attacking;
            public AudioClip dragon_BeingAttacked;
            public AudioClip dragon_Lose;
            public AudioClip dragon_Win;
            [Header("Princess")]
            public AudioClip princess_Attacking;
            public AudioClip princess_BeingAttacked;
            public AudioClip princess_Lose;
            public AudioClip princess_Win;
        }

        public enum BGMPlayMode
        {
            Continuous, OnlyWhenSpinning
        }

        [Header("Custom AudioSources")]
        public AudioSource asUIComponent;
        public AudioSource asWinCharacterIcon;
        public AudioSource asBattleComponent;
        public AudioSource asCoinLoop;

        [Header("Custom MixerGroups")]
        public AudioMixerGroup mixerGroupUI;
        public AudioMixerGroup mixerGroupWin;
        public AudioMixerGroup mixerGroupBattle;
        public AudioMixerGroup mixerCoinLoop;

        public Clip clip;
        /// <summary>
        /// The last manager to be enabled wins. It is null while none is enabled, and also during
        /// Awake, because Unity runs Awake before OnEnable.
        /// </summary>
        public static MonkeyKingAudioManager instance;
        protected int fadeOutBGMTween;

        public float duckVolume = 1f;

        protected override void OnEnable() {
            instance = this;
            base.OnEnable();

        }

        protected override void OnDisable() {
            instance = null;

            // Cancels the LeanTween tween whose id is stored here, so that tween does not keep
            // running on the disabled manager.
            LeanTween.cancel(fadeOutBGMTween);
            base.OnDisable();
        }

        /// <summary>
        /// Casts the shared instance to a subclass. It returns null when no manager is enabled and
        /// throws InvalidCastException when the enabled manager is not a T.
        /// </summary>
        public static T GetInstance<T>() where T : MonkeyKingAudioManager {
            return (T)instance;
        }

        public void EnterDefault() {
            switch (playMode) {
                case BGMPlayMode.Continuous:
                default:
                    // Random.Range with int bounds excludes the maximum, so index is 0, 1 or 2,
                    // and defaultBgm needs at least three clips.
                    int index = UnityEngine.Random.Range(0, 3);
                    baseAudio.asBGM.clip = clip.defaultBgm[index];
                    baseAudio.asBGM.Play();
                    baseAudio.asBGM.loop = true;
                    break;
                case BGMPlayMode.OnlyWhenSpinning:
                    break;
            }
        }

        public void EnterBattle() {
            baseAudio.asBGM.clip = clip.bonusBgm;
            baseAudio.asBGM.Play();
            baseAudio.asBGM.loop = true;
        }

        /// <summary>
        /// Replaces the default effects source's clip and restarts it, instead of layering a
        /// one-shot the way PlaySfx does.
        /// </summary>
        public void PlayGeneralSfx(AudioClip clip) {
            baseAudio.asSfx.clip = clip;
            baseAudio.asSfx.Play();
        }

        public void PlayUISfx(AudioClip clip) {
            asUIComponent.clip = clip;
            asUIComponent.Play();
        }

        public void PlayBattleSfx(AudioClip clip) {
            asBattleComponent.clip = clip;
            asBattleComponent.Play();
        }

        public void PlayWinSfx(AudioClip clip) {
            asWinCharacterIcon.clip = clip;
            asWinCharacterIcon.Play();
        }

        /// <summary>
        /// Maps a two-digit icon id to a characterIconSfx slot: index = (tens − 1) × 3 + (ones −
        /// 1), so 11 → 0, 23 → 5 and 43 → 11, and the array needs twelve clips. Any other id leaves
        /// the previous clip in place, and Play replays it.
        /// </summary>
        public void PlayCharacterSfx(int id) {
            switch (id)
            {
                case 11:
                    baseAudio.asSfx.clip = clip.characterIconSfx[0];
                    break;
                case 12:
                    baseAudio.asSfx.clip = clip.characterIconSfx[1];
                    break;
                case 13:
                    baseAudio.asSfx.clip = clip.characterIconSfx[2];
                    break;
                case 21:
                    baseAudio.asSfx.clip = clip.characterIconSfx[3];
                    break;
                case 22:
                    baseAudio.asSfx.clip = clip.characterIconSfx[4];
                    break;
                case 23:    
                    baseAudio.asSfx.clip = clip.characterIconSfx[5];
                    break;
                case 31:    
                    baseAudio.asSfx.clip = clip.characterIconSfx[6];
                    break;
                case 32:
                    baseAudio.asSfx.clip = clip.characterIconSfx[7];
                    break;
                case 33:    
                    baseAudio.asSfx.clip = clip.characterIconSfx[8];
                    break;
                case 41:
                    baseAudio.asSfx.clip = clip.characterIconSfx[9];
                    break;
                case 42:
                    baseAudio.asSfx.clip = clip.characterIconSfx[10];
                    break;
                case 43:    
                    baseAudio.asSfx.clip = clip.characterIconSfx[11];
                    break;
                default:
                    break;
            }
            baseAudio.asSfx.Play();
        }

        /// <summary>
        /// B, P and T map to sideBetSfx slots 0, 1 and 2. Any other code replays the clip already
        /// on the source.
        /// </summary>
        public void PlaySideBetSfx(string id) {
            switch (id)
            {
                case "B":
                    baseAudio.asSfx.clip = clip.sideBetSfx[0];
                    break;
                case "P":
                    baseAudio.asSfx.clip = clip.sideBetSfx[1];
                    break;
                case "T":
                    baseAudio.asSfx.clip = clip.sideBetSfx[2];
                    break;
                default:
                    break;
            }
            baseAudio.asSfx.Play();
        }

        public void PlayIconAnimationSfx(int id) {
            // Only the tens digit counts: 11, 12 and 13 all give index 0, and 43 gives 3, so every
            // variant of a character shares one clip. id must be at least 10 so the index is not
            // negative.
            int index = (id / 10) - 1;
            baseAudio.asSfx.clip = clip.iconAnimationSfx[index];
            baseAudio.asSfx.Play();
        }

        /// <summary>
        /// Overload that plays on the dedicated coin source. Pair looping calls with
        /// StopCoinSourceSfx, since nothing else in this class stops that source.
        /// </summary>
        public void PlayCoinSfx(AudioClip clip, bool looping = false) {
            asCoinLoop.clip = clip;
            asCoinLoop.Play();
            asCoinLoop.loop = looping;
        }

        public void StopCoinSourceSfx() {
            asCoinLoop.Stop();
        }

        public void StopAudioSourceSFX() {
            baseAudio.asSfx.Stop();
        }

        public void StopAudioSourceBGM() {
            baseAudio.asBGM.Stop();
        }

        /// <summary>
        /// Called from base Awake, so the mixer group is assigned and the default music starts
        /// before Start applies the sound settings.
        /// </summary>
        public override void BindBGMSources() {
            baseAudio.asBGM.outputAudioMixerGroup = baseAudio.mixerGroupBGM;
            EnterDefault();
        }

        /// <summary>
        /// Every extra source must be assigned in the Inspector before Awake, because each one is
        /// dereferenced here.
        /// </summary>
        public override void BindSfxSources() {
            baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
            asUIComponent.outputAudioMixerGroup = mixerGroupUI;
            asWinCharacterIcon.outputAudioMixerGroup = mixerGroupWin;
            asBattleComponent.outputAudioMixerGroup = mixerGroupBattle;
            asCoinLoop.outputAudioMixerGroup = mixerCoinLoop;
        }
    }

}
