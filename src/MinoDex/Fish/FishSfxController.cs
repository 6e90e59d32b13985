// Joined from MinoDex.Fish4.FishSfxController (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish
{
    public class FishSfxController : MonoBehaviour
    {
        [SerializeField] AudioClip shootSfx;
        [SerializeField] AudioClip laserSfx;
        [SerializeField] AudioClip coinSfx;
        [SerializeField] AudioClip moveSfx;
        [SerializeField] AudioClip[] fishSfx;
        [SerializeField] AudioClip[] bossSfx;
        [SerializeField] AudioClip specialFishSfx;
        [SerializeField] AudioClip specialFishWinSfx;
        [SerializeField] AudioClip[] boomFishSfx;
        [SerializeField] AudioClip[] boomFishExp;
        [SerializeField] AudioClip boomBossDestroyExp;
        [SerializeField] AudioClip[] boomBossExp;
        [SerializeField] AudioClip[] laserSPSfx;
        [SerializeField] AudioClip[] drillSPSfx;
        /// <summary>
        /// Each counter is a cooldown in seconds that Update lowers every frame. A throttled sound
        /// plays only while its counter is below zero, and playing resets it. Because the counters
        /// start at 0, a call made before the first Update is ignored.
        /// </summary>
        float sfxVolume = 0;
        bool mute = false;
        float sfxCount = 0;
        float coinCount = 0;
        float moveCount = 0;
        float laserCount = 0;
        void Start()
        {
            CheckSfxStatus();
        }

        public void CheckSfxStatus()
        {
            GameImpl game = FindObjectOfType<GameImpl>();
            if (game != null)
            {
                sfxVolume = game.sfxVolume;
            }

        }

        /// <summary>
        /// Each call adds its own AudioSource to this GameObject, so overlapping effects play
        /// together. The volume is re-read from GameImpl on every call, so a changed setting
        /// applies to the next sound. If no GameImpl exists, the cached sfxVolume is used.
        /// </summary>
        IEnumerator PlaySfx(AudioClip clip)
        {
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.ignoreListenerVolume = true;
            GameImpl game = FindObjectOfType<GameImpl>();
            if (game != null)
            {
                sfxVolume = game.sfxVolume;
            }
            source.volume = sfxVolume;
            source.Play();
            // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the added source stays
            // on the object until time resumes.
            yield return new WaitForSeconds(clip.length);
            Destroy(source);
        }

        /// <summary>
        /// The index i has to fall within boomFishSfx; the same holds for the other indexed Play
        /// methods and their arrays.
        /// </summary>
        public void PlayBoom(int i)
        {
            StartCoroutine(PlaySfx(boomFishSfx[i]));
        }
        public void PlayBoomExp(int i)
        {
            StartCoroutine(PlaySfx(boomFishExp[i]));
        }
        public void PlayBoomBossExp(int i)
        {
            StartCoroutine(PlaySfx(boomBossExp[i]));

        }

        public void PlayBoomBossDestroy()
        {
            StartCoroutine(PlaySfx(boomBossDestroyExp));
        }

        public void PlayLaserSP(int i)
        {
            StartCoroutine(PlaySfx(laserSPSfx[i]));

        }

        public void PlayDrill(int i)
        {
            StartCoroutine(PlaySfx(drillSPSfx[i]));   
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
            // Plays at most one laser sound per second. For example, a call at t=0 plays and sets
            // the counter to 1, and every call before the counter drops below zero is ignored.
            if (laserCount < 0)
            {
                laserCount = 1;
                StartCoroutine(PlaySfx(laserSfx));
            }
        }
        public void PlayDrillLoop(int i)
        {
            // Shares laserCount with PlayLaser, so laser and drill sounds throttle each other. A
            // drill sound blocks both for 0.5 s, while a laser sound blocks both for 1 s.
            if (laserCount < 0)
            {
                laserCount = .5f;
                StartCoroutine(PlaySfx(drillSPSfx[i]));

            }
        }
        void Update()
        {
            laserCount -= Time.deltaTime;
            sfxCount -= Time.deltaTime;
            coinCount -= Time.deltaTime;
            moveCount -= Time.deltaTime;
        }

        public void PlayFish()
        {
            if (sfxCount < 0)
            {
                // Plays at most one fish sound every 15 seconds. Random.Range with int bounds
                // excludes the upper bound and picks 0..Length-1, so an empty fishSfx array throws
                // on fishSfx[0].
                sfxCount = 15;
                int i = Random.Range(0, fishSfx.Length);
                StartCoroutine(PlaySfx(fishSfx[i]));
            }
        }

        public void PlayBoss()
        {
            int i = 0;
            StartCoroutine(PlaySfx(bossSfx[i]));
        }
        public void PlayCoin()
        {
            if (coinCount < 0)
            {
                // Plays at most one coin sound every 2 seconds, however often PlayCoin is called.
                coinCount = 2;
                StartCoroutine(PlaySfx(coinSfx));

            }
        }
        public void PlayMove()
        {
            if (moveCount < 0)
            {
                moveCount = 2;

            }
        }
    }
}
