/*
 * Plays one-shot sound effects, each on a fresh AudioSource component added to this GameObject.
 * Each source is added to playedSources while its clip lasts, so ApplyVolume also changes sounds
 * already playing. After the clip's length the source is removed from the list and destroyed. The
 * public methods pass a fixed clip, or for fish tiers a random clip from the tier's array, to
 * Play, which starts one coroutine per sound.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class FishSfxController : MonoBehaviour
    {
        [SerializeField]
        private AudioClip increaseBetSfx;
        [SerializeField]
        private AudioClip decreaseBetSfx;
        /// <summary>
        /// Each fish tier array is a set of variants. Every call picks one clip at random, and an
        /// empty array plays nothing.
        /// </summary>
        [SerializeField]
        private AudioClip[] lowFishSfx;
        [SerializeField]
        private AudioClip[] midFishSfx;
        [SerializeField]
        private AudioClip[] highFishSfx;
        [SerializeField]
        private AudioClip[] ultraFishSfx;
        [SerializeField]
        private AudioClip uiClickOn;
        [SerializeField]
        private AudioClip uiClickOff;
        [SerializeField]
        private AudioClip winIndicator;
        [SerializeField]
        private AudioClip coinJump;

        /// <summary>
        /// Gun 1 has a single switch clip. Guns 2 and 3 have separate switch-in and switch-out
        /// clips, and gun 3 also has two explosion clips.
        /// </summary>
        [Header("Weapon")]
        [SerializeField]
        private AudioClip gun1Shoot;
        [SerializeField]
        private AudioClip gun1Switch;
        [SerializeField]
        private AudioClip gun2Shoot;
        [SerializeField]
        private AudioClip gun2SwitchIn;
        [SerializeField]
        private AudioClip gun2SwitchOut;
        [SerializeField]
        private AudioClip gun3Shoot;
        [SerializeField]
        private AudioClip gun3SwitchIn;
        [SerializeField]
        private AudioClip gun3SwitchOut;
        [SerializeField]
        private AudioClip gun3Explosion;
        [SerializeField]
        private AudioClip gun3FinalExplosion;

        // roulette game
        [Header("Roulette Game")]
        [SerializeField]
        private AudioClip rouletteGameStart;
        [SerializeField]
        private AudioClip rouletteGameStartMusic;
        [SerializeField]
        private AudioClip rouletteGameStartVO;
        [SerializeField]
        private AudioClip rouletteGameClicked;
        [SerializeField]
        private AudioClip rouletteGameTick;
        [SerializeField]
        private AudioClip rouletteGameLanded;
        [SerializeField]
        private AudioClip rouletteGameEnd;

        // envelope game
        [Header("Envelope game")]
        [SerializeField]
        private AudioClip envelopeGameStart;
        [SerializeField]
        private AudioClip envelopeGameStartVO;
        [SerializeField]
        private AudioClip envelopeGameClick;
        [SerializeField]
        private AudioClip envelopeGameEnd;

        // ==== data ====
        private float volume;
        // holds all the played sources so that we can control volume in real time
        private List<AudioSource> playedSources = new List<AudioSource>();

        // ==== methods ====
        public void ApplyVolume(float vol)
        {
            // Stored so that sounds started later use the new level.
            this.volume = vol;

            // Reaches every sound still playing, so muting to 0 also silences clips mid-play.
            for (int i = 0; i < this.playedSources.Count; ++i)
            {
                this.playedSources[i].volume = this.volume;
            }
        }

        private void Play(AudioClip a)
        {
            // A separate coroutine per sound lets overlapping effects run without cutting each
            // other off.
            this.StartCoroutine(this.PlaySfx(a));
        }

        private IEnumerator PlaySfx(AudioClip a)
        {
            // A new source per sound means any number can play at once. Each one exists only for
            // its clip's length.
            var source = this.gameObject.AddComponent<AudioSource>();
            source.clip = a;
            // The AudioListener's global volume does not scale these sounds; only this.volume sets
            // their loudness.
            source.ignoreListenerVolume = true;
            source.volume = this.volume;
            source.Play();

            this.playedSources.Add(source);

            // WaitForSeconds uses scaled time. For example, at a timeScale of 0.5 a 1-second
            // clip's source is kept for 2 real seconds.
            yield return new WaitForSeconds(a.length);

            // The source is taken out of the list before it is destroyed, so ApplyVolume only sees
            // live sources.
            this.playedSources.Remove(source);
            Destroy(source);
        }

        public void PlayIncreaseBet()
        {
            this.Play(this.increaseBetSfx);
        }

        public void PlayDecreaseBet()
        {
            this.Play(this.decreaseBetSfx);
        }

        public void PlayLowFish()
        {
            // Guards against an empty array, because Random.Range(0, 0) would give index 0.
            if (this.lowFishSfx.Length == 0) { return; }

            // The int overload of Random.Range excludes the upper bound. For example, with 4 clips
            // the index is 0 to 3.
            this.Play(this.lowFishSfx[Random.Range(0, this.lowFishSfx.Length)]);
        }

        public void PlayMidFish()
        {
            if (this.midFishSfx.Length == 0) { return; }

            this.Play(this.midFishSfx[Random.Range(0, this.midFishSfx.Length)]);
        }

        public void PlayHighFish()
        {
            if (this.highFishSfx.Length == 0) { return; }

            this.Play(this.highFishSfx[Random.Range(0, this.highFishSfx.Length)]);
        }

        public void PlayUltraFish()
        {
            if (this.ultraFishSfx.Length == 0) { return; }

            this.Play(this.ultraFishSfx[Random.Range(0, this.ultraFishSfx.Length)]);
        }

        /// <summary>
        /// The UI, win and coin methods below each pass one fixed clip to Play.
        /// </summary>
        public void PlayUIClickOn()
        {
            this.Play(this.uiClickOn);
        }

        public void PlayUIClickOff()
        {
            this.Play(this.uiClickOff);
        }

        public void PlayWinIndicator()
        {
            this.Play(this.winIndicator);
        }

        public void PlayCoinJump()
        {
            this.Play(this.coinJump);
        }

        //=== weapons ===
        public void PlayGun1Shoot()
        {
            this.Play(this.gun1Shoot);
        }

        public void PlayGun1Switch()
        {
            this.Play(this.gun1Switch);
        }

        public void PlayGun2Shoot()
        {
            this.Play(this.gun2Shoot);
        }

        public void PlayGun2SwitchIn()
        {
            this.Play(this.gun2SwitchIn);
        }

        public void PlayGun2SwitchOut()
        {
            this.Play(this.gun2SwitchOut);
        }

        public void PlayGun3Shoot()
        {
            this.Play(this.gun3Shoot);
        }

        public void PlayGun3SwitchIn()
        {
            this.Play(this.gun3SwitchIn);
        }

        public void PlayGun3SwitchOut()
        {
            this.Play(this.gun3SwitchOut);
        }

        public void PlayGun3Explosion()
        {
            this.Play(this.gun3Explosion);
        }

        public void PlayGun3FinalExplosion()
        {
            this.Play(this.gun3FinalExplosion);
        }

        //=== roulette game ===
        public void PlayRouletteGameStart()
        {
            this.Play(this.rouletteGameStart);
        }

        public void PlayRouletteGameStartMusic()
        {
            this.Play(this.rouletteGameStartMusic);
        }

        public void PlayRouletteGameStartVO()
        {
            this.Play(this.rouletteGameStartVO);
        }

        public void PlayRouletteGameClicked()
        {
            this.Play(this.rouletteGameClicked);
        }

        public void PlayRouletteGameTick()
        {
            this.Play(this.rouletteGameTick);
        }

        public void PlayRouletteGameLanded()
        {
            this.Play(this.rouletteGameLanded);
        }

        public void PlayRouletteGameEnd()
        {
            this.Play(this.rouletteGameEnd);
        }

        //=== envelope game ===
        public void PlayEnvelopeGameStart()
        {
            this.Play(this.envelopeGameStart);
        }

        public void PlayEnvelopeGameStartVO()
        {
            this.Play(this.envelopeGameStartVO);
        }

        public void PlayEnvelopeGameClick()
        {
            this.Play(this.envelopeGameClick);
        }

        public void PlayEnvelopeGameEnd()
        {
            this.Play(this.envelopeGameEnd);
        }
    }
}
