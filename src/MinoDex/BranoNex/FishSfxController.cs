/*
 * Plays one-shot sound effects. Each sound gets its own AudioSource added to this object, plays at
 * the GameImpl sfx volume and is removed after the clip's length, so sounds can overlap. Frequent
 * sounds are rate-limited by countdown fields that Update lowers by the frame time. A gated method
 * plays only when its counter is below zero, and then it sets the counter to a cooldown in
 * seconds. Ungated methods such as PlayShoot and PlayButton play on every call.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class FishSfxController : MonoBehaviour
    {
        [SerializeField]
        private AudioClip shootSfx;

        [SerializeField]
        private AudioClip laserSfx;

        [SerializeField]
        private AudioClip coinSfx;

        [SerializeField]
        private AudioClip moveSfx;

        [SerializeField]
        private AudioClip[] fishSfx;

        [SerializeField]
        private AudioClip[] bigWinSfx;

        [SerializeField]
        private AudioClip rotateSfx;

        [SerializeField]
        private AudioClip[] bossSfx;

        [SerializeField]
        private AudioClip specialFishSfx;

        [SerializeField]
        private AudioClip specialFishWinSfx;

        [SerializeField]
        private AudioClip[] boomFishSfx;


        [SerializeField]
        private AudioClip[] boomFishExp;


        [SerializeField]
        private AudioClip buttonSfx;

        [SerializeField]
        private AudioClip hitFishSfx;

        [SerializeField]
        private AudioClip maxBetSfx;

        [SerializeField]
        private AudioClip stunSfx;

        float sfxVolume;

        bool mute;

        /// <summary>
        /// Cooldowns in seconds. They start at 0 and only drop below it after the first Update, so
        /// a gated call made before then plays nothing.
        /// </summary>
        float sfxCount;
        float bigWinSfxCount;
        float coinCount;
        float moveCount;
        float laserCount;

        void Start()
        {
            CheckSfxStatus();
        }

        public void CheckSfxStatus()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            sfxVolume = gameImpl.sfxVolume;
        }

        /// <summary>
        /// Must be started with StartCoroutine. The volume is read from GameImpl again on every
        /// play, so a changed setting applies to the next sound; without a GameImpl, the last
        /// cached value is used.
        /// </summary>
        IEnumerator PlaySfx(AudioClip _clip)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = _clip;
            source.ignoreListenerVolume = true;

            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null) {
                sfxVolume = gameImpl.sfxVolume;
            }

            source.volume = sfxVolume;
            source.Play();
            // WaitForSeconds counts scaled time, so when the added source is removed depends on
            // Time.timeScale.
            yield return new WaitForSeconds(_clip.length);
            Destroy(source);
        }

        public void PlayButton()
        {
            StartCoroutine(PlaySfx(buttonSfx));
        }

        /// <summary>
        /// i indexes boomFishSfx directly and must be within its length; PlayBoomExp does the same
        /// with boomFishExp.
        /// </summary>
        public void PlayBoom(int i)
        {
            StartCoroutine(PlaySfx(boomFishSfx[i]));
        }

        public void PlayBoomExp(int i)
        {
            StartCoroutine(PlaySfx(boomFishExp[i]));
        }

        public void PlaySpecialFish()
        {
            StartCoroutine(PlaySfx(specialFishSfx));
        }

        public void PlaySpecialFishWin()
        {
            StartCoroutine(PlaySfx(specialFishWinSfx));
        }

        public void PlayShoot()
        {
            StartCoroutine(PlaySfx(shootSfx));
        }

        public void PlayRotate()
        {
            StartCoroutine(PlaySfx(rotateSfx));
        }

        public void PlayLaser()
        {
            if (laserCount < 0) {
                laserCount = 1;
                StartCoroutine(PlaySfx(laserSfx));
            }
        }

        public void PlayHit()
        {
            if (laserCount < 0) {
               laserCount = 0.5f;
               StartCoroutine(PlaySfx(hitFishSfx));
            }
        }

        void Update()
        {
            laserCount -= Time.deltaTime;
            sfxCount -= Time.deltaTime;
            bigWinSfxCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
        }

        public void PlayFish()
        {
            if (sfxCount < 0)
            {
                // Called every frame, this plays a fish sound at most once every 5 seconds.
                // Random.Range with ints excludes its upper bound, so any index from 0 to Length-1
                // can be picked.
                sfxCount = 5;
                int i = Random.Range(0, fishSfx.Length);
                StartCoroutine(PlaySfx(fishSfx[i]));
            }
        }

        public void PlayBigWin()
        {
            if (bigWinSfxCount < 0)
            {
                bigWinSfxCount = 5;
                int i = Random.Range(0, bigWinSfx.Length);
                StartCoroutine(PlaySfx(bigWinSfx[i]));
            }
        }

        public void PlayBoss()
        {
            // Always plays the first boss clip, whatever the length of bossSfx.
            int i = 0;
            StartCoroutine(PlaySfx(bossSfx[i]));
        }

        public void PlayCoin()
        {
            // A missing coin clip returns without touching the cooldown.
            if(coinSfx == null) {
                return;
            }
            if (coinCount < 0)
            {
                // At most one coin sound every 2 seconds; PlayMove below allows one every 1
                // second.
                coinCount = 2;
                StartCoroutine(PlaySfx(coinSfx));
            }
        }

        public void PlayMove()
        {
            if (moveCount < 0)
            {
                moveCount = 1;
                StartCoroutine(PlaySfx(moveSfx));
            }
        }

        public void PlayMaxBet()
        {
            StartCoroutine(PlaySfx(maxBetSfx));
        }

        public void PlayStun()
        {
            StartCoroutine(PlaySfx(stunSfx));
        }
    }
}
