/*
 * Plays the game's sound effects, most of them as one-shots. Each call starts a coroutine that
 * adds a fresh AudioSource to this object, sets its volume from GameImpl's sfxVolume when a
 * GameImpl is found (otherwise the last value read), plays the clip and removes the source after
 * the clip's length, so overlapping sounds each get their own source. Frequent sounds are
 * throttled by float countdowns that Update lowers by the frame time; a sound plays only while its
 * countdown is below zero, and playing resets it. The ice and boss-3 sounds instead use two given
 * AudioSources that are started and stopped explicitly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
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
        private AudioClip coinGetSfx;

        [SerializeField]
        private AudioClip moveSfx;

        [SerializeField]
        private AudioClip buttonSfx;

        [SerializeField]
        private AudioClip hitfishSfx;

        [SerializeField]
        private AudioClip[] fishSfx;

        [SerializeField]
        private AudioClip[] bossSfx;

        [SerializeField]
        private AudioClip bossMessage;

        [SerializeField]
        private AudioClip specialFishSfx;

        [SerializeField]
        private AudioClip specialFishSfx2;


        [SerializeField]
        private AudioClip specialFishWinSfx;

        [SerializeField]
        private AudioClip[] boomFishSfx;

        [SerializeField]
        private AudioClip[] boomFishExp;

        [SerializeField]
        private AudioClip[] boomBossSfx;

        [SerializeField]
        private AudioClip[] boomBossDestroyExp;

        [SerializeField]
        private AudioClip[] boomBossExp;

        [SerializeField]
        private AudioClip stunSfx;

        [SerializeField]
        private AudioClip bigcreepExp;

        [SerializeField]
        private AudioClip[] titleExp;

        [SerializeField]
        private AudioClip pointBtnSfx;

        [SerializeField]
        private AudioClip gunChangeSfx;

        /// <summary>
        /// Last volume read from GameImpl; used as the fallback when no GameImpl is in the scene at
        /// play time.
        /// </summary>
        private float sfxVolume;

        private bool mute;

        /// <summary>
        /// Set from outside this class rather than created per call, so StopIce can stop the same
        /// sound PlayIce started.
        /// </summary>
        public AudioSource iceSource;

        public AudioSource boss3Source;

        /// <summary>
        /// Countdowns in seconds for the throttled sounds. They start at 0 and a sound needs a
        /// value below 0, so nothing throttled plays until Update has subtracted a positive frame
        /// time.
        /// </summary>
        private float sfxCount;
        private float coinCount;
        private float moveCount;
        private float laserCount;
        private float coinGetCount;

        public void PlayGun() {
            StartCoroutine(PlaySfx(gunChangeSfx));
        }


        public void PlayPoint() {
            StartCoroutine(PlaySfx(pointBtnSfx));

        }

        /// <summary>
        /// Plays titleExp[i] at once and bossMessage 2 seconds later, each on its own source.
        /// </summary>
        public void PlayTitle(int i) {
            StartCoroutine(PlaySfx(titleExp[i]));
            StartCoroutine(PlaySfxDelay(bossMessage,2f));
        }

        private void Start()
        {
            CheckSfxStatus();
        }

        /// <summary>
        /// Unlike the play methods, this reads GameImpl without a null check, so one must be in the
        /// scene.
        /// </summary>
        public void CheckSfxStatus()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            sfxVolume = gameImpl.sfxVolume;
        }

        IEnumerator PlaySfxDelay(AudioClip clip,float time)
        {
            // The source is added only after the wait, so nothing is attached to the object during
            // the delay.
            yield return new WaitForSeconds(time);
            AudioSource source = this.gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.ignoreListenerVolume = true;

            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                sfxVolume = gameImpl.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();
            // WaitForSeconds counts scaled game time, so the source is removed after the clip's
            // length measured in that time.
            yield return new WaitForSeconds(clip.length);
            Destroy(source);
        }

        IEnumerator PlaySfx(AudioClip clip)
        {
            AudioSource source = this.gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.ignoreListenerVolume = true;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                sfxVolume = gameImpl.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();
            yield return new WaitForSeconds(clip.length);
            Destroy(source);
        }

        public void PlayIce()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                sfxVolume = gameImpl.sfxVolume;
            }
            // Volume is set on each start, so a changed setting takes effect the next time the ice
            // sound begins.
            iceSource.volume = sfxVolume;
            iceSource.Play();
        }

        public void StopIce()
        {
            iceSource.Stop();
        }

        public void PlayBoss3()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                sfxVolume = gameImpl.sfxVolume;
            }
            boss3Source.volume = sfxVolume;
            boss3Source.Play();
        }

        public void StopBoss3()
        {
            boss3Source.Stop();
        }

        public void PlayButton()
        {

            StartCoroutine(PlaySfx(buttonSfx));
        }

        public void PlayBoom(int i)
        {
            StartCoroutine(PlaySfx(boomFishSfx[i]));
        }

        public void PlayBoomExp(int i)
        {
            StartCoroutine(PlaySfx(boomFishExp[i]));
        }

        public void PlayBoomBoss(int i)
        {
            StartCoroutine(PlaySfx(boomBossSfx[i]));
        }

        public void PlayBoomBossExp(int i)
        {
            StartCoroutine(PlaySfx(boomBossExp[i]));
        }

        public void PlayBoomBossDestroy(int i)
        {
            StartCoroutine(PlaySfx(boomBossDestroyExp[i]));
        }

        public void PlaySpecialFish()
        {

            StartCoroutine(PlaySfx(specialFishSfx));

        }

        public void PlaySpecialFish2()
        {
            StartCoroutine(PlaySfx(specialFishSfx2));

        }

        public void PlaySpecialFishWin()
        {
            StartCoroutine(PlaySfx(specialFishWinSfx));

        }

        public void PlayShoot()
        {
            StartCoroutine(PlaySfx(shootSfx));
        }

        public void PlayLaser()
        {
            // Throttled to one play per second: for example, calls every frame for 3 seconds
            // produce about three laser sounds.
            if (laserCount < 0f)
            {

                laserCount = 1f;

                StartCoroutine(PlaySfx(laserSfx));
            }
        }

        private void Update()
        {
            // The countdowns keep falling with no floor; only the sign matters, so a long gap just
            // leaves them negative.
            laserCount -= Time.deltaTime;
            sfxCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
            coinGetCount -= Time.deltaTime;

        }

        public void PlayButtonPoint()
        {
            StartCoroutine(PlaySfx(hitfishSfx));
        }

        public void PlayHitFish()
        {
            // Hit sounds are limited to one every 15 seconds; PlayButtonPoint plays the same clip
            // with no limit.
            if (sfxCount < 0f)
            {
                sfxCount = 15f;
                StartCoroutine(PlaySfx(hitfishSfx));
            }

        }

        /// <summary>
        /// From 16 up, fishSfx is indexed by targetType - 16. For example, targetType 18 plays bigcreepExp and fishSfx[2].
        /// </summary>
        public void PlayFish(int targetType)
        {
            // Below 16 the value indexes fishSfx directly; at 16 or more the two sounds start
            // together on separate sources.
            if (targetType >= 16)
            {
                StartCoroutine(PlaySfx(bigcreepExp));
                targetType -= 16;
            }
            StartCoroutine(PlaySfx(fishSfx[targetType]));
        }

        public void PlayBoss(int random)
        {

            StartCoroutine(PlaySfx(bossSfx[random]));
            

        }

        public void PlayCoin()
        {
            if (coinCount < 0f)
            {
                // At most one coin sound per 2 seconds; PlayCoinGet uses its own 1-second
                // countdown, so both can sound together.
                coinCount = 2f;
                StartCoroutine(PlaySfx(coinSfx));
            }
        }

        public void PlayCoinGet()
        {
            if (coinGetCount < 0f)
            {
                coinGetCount = 1f;
                StartCoroutine(PlaySfx(coinGetSfx));
            }
        }

        public void PlayMove()
        {
            if (moveCount < 0f)
            {
                moveCount = 2f;
            }
        }


        public void PlayStun()
        {
            StartCoroutine(PlaySfx(stunSfx));
        }

    }
}
