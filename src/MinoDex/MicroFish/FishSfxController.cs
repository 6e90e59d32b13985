/*
 * Plays one-shot sound effects, each on a new AudioSource that is added to this object and
 * destroyed after the clip's length. The volume is read from the scene's GameImpl at play time.
 * Coin, move and big-win sounds are throttled: Update counts their timers down by frame time, and
 * a sound plays only while its timer is below zero, after which the timer is reset to a cooldown.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class FishSfxController : MonoBehaviour
    {

        [SerializeField] private AudioClip shootSfx;
        [SerializeField] private AudioClip laserSfx;
        [SerializeField] private AudioClip coinSfx;
        [SerializeField] private AudioClip moveSfx;
        [SerializeField] private AudioClip buttonSfx;
        [SerializeField] private AudioClip betBtnSfx;
        [SerializeField] private AudioClip[] bigWinSfx;
        [SerializeField] private AudioClip[] bossSfx;
        [SerializeField] private AudioClip specialFishSfx;
        [SerializeField] private AudioClip specialFishWinSfx;
        [SerializeField] private AudioClip[] boomFishSfx;
        [SerializeField] private AudioClip[] laserFishSfx;
        [SerializeField]private AudioClip[] titleSfx;
        
        
        /// <summary>
        /// Start sets this from GameImpl as an int, but PlaySfx overwrites it with the uncast value
        /// whenever a GameImpl is found.
        /// </summary>
        private float sfxVolume;
        private bool mute = false;

        /// <summary>
        /// These cooldown timers, in seconds, start at 0. Update must push a timer below zero
        /// before its first throttled sound can play.
        /// </summary>
        private float sfxCount = 0f;
        private float coinCount = 0f;
        private float moveCount = 0f;
        private float laserCount = 0f;
        
        private void Start()
        {
            CheckSfxStatus();
        }

        public void CheckSfxStatus()
        {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            sfxVolume = (int)gameImpl.sfxVolume;
        }

        private IEnumerator PlaySfx(AudioClip a)
        {
            // A fresh source for each call lets overlapping effects play together instead of
            // cutting each other off.
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.clip = a;
            source.ignoreListenerVolume = true;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            if (gameImpl != null)
            {
                sfxVolume = gameImpl.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();
            // The source is removed only after the clip's full length has passed.
            yield return new WaitForSeconds(a.length);
            Destroy(source);
        }

        public void PlayBoom(int i)
        {
            // i indexes boomFishSfx directly, so an index outside the array throws.
            StartCoroutine(PlaySfx(boomFishSfx[i]));
        }

        public void PlayLaserSW(int i)
        {
            StartCoroutine(PlaySfx(laserFishSfx[i]));
        }
        
        public void PlayButton()
        {
            StartCoroutine(PlaySfx(buttonSfx));
        }
        
        public void PlayBetButton()
        {
            StartCoroutine(PlaySfx(betBtnSfx));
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
        
        public void PlayLaser()
        {
            StartCoroutine(PlaySfx(laserSfx));
        }
        
        public void PlaySingleSfx(AudioClip audio)
        {
            StartCoroutine(PlaySfx(audio));
        }

        private void Update()
        {
            // The timers keep falling while idle, and any negative value allows the next play.
            laserCount -= Time.deltaTime;
            sfxCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
        }
        
        public void PlayFish()
        {
        }

        public void PlayBoss()
        {
        }

        public void PlayCoin()
        {
            if (coinCount < 0f)
            {
                // Coin sounds requested every frame play at most about once per second.
                coinCount = 1f;
                StartCoroutine(PlaySfx(coinSfx));
            }
        }
        
        public void PlayMove()
        {
            if (moveCount < 0f)
            {
                moveCount = 1f;
                StartCoroutine(PlaySfx(moveSfx));
            }
        }

        public void PlayBigWin(int i)
        {
            if (sfxCount < 0f)
            {
                // A big win blocks further big-win sounds for 3 seconds, whatever index i is
                // passed.
                sfxCount = 3f;
                StartCoroutine(PlaySfx(bigWinSfx[i]));
            }
        }

        public void PlayTitle(int i)
        {
            StartCoroutine(PlaySfx(titleSfx[i]));
        }
        
    }
}
