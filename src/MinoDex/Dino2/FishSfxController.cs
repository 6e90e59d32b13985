/*
 * Plays the game's sound effects: one-shot clips through VOSource, boss clips on bossSource, and
 * looping clips on AudioSources added at run time. sfxVolume, read from GameImpl, acts as an
 * on/off switch: zero silences one-shots and boss clips and mutes new PlayLoop loops. Three
 * countdown fields, lowered every frame in Update, throttle voice-overs, fish sounds and shots, so
 * calls that arrive during a cooldown are dropped, not queued.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;
    using System.Collections;

    public class FishSfxController : MonoBehaviour {
        #region VO
        #region Sfx
        /// <summary>
        /// Random clip pools per language; the shared static GameImpl.LANGUAGECODE picks the pool.
        /// </summary>
        [System.Serializable]
        public class VoiceOver {
            public AudioClip[] englishVO;
            public AudioClip[] chineseVO;

            /// <summary>
            /// Code 0 draws from englishVO, 1 from chineseVO, and any other code returns null.
            /// Random.Range with int bounds excludes the upper bound, so the index stays inside the
            /// array; an empty pool for the active language fails on indexing.
            /// </summary>
            public AudioClip GetAudioClip() {
                if (GameImpl.LANGUAGECODE == 0) {
                    int clipIndex = UnityEngine.Random.Range(0, englishVO.Length);
                    return englishVO[clipIndex];
                }
                else if (GameImpl.LANGUAGECODE == 1) {
                    int clipIndex = UnityEngine.Random.Range(0, chineseVO.Length);
                    return chineseVO[clipIndex];
                }
                return null;
            }

        }
        #endregion
        public AudioClip[] swEnterSfx;
        public VoiceOver newPlayer;
        public VoiceOver normalAppear;
        public VoiceOver normalDead;
        public VoiceOver normalLeave;
        public VoiceOver highPayAppear;
        public VoiceOver highPayDead;
        public VoiceOver highPayLeave;
        public VoiceOver bossAppear;
        public VoiceOver bossDead;
        public VoiceOver bossLeave;
        public AudioClip[] bossTitleSfx;
        public AudioClip[] bullet1Sfx;
        public AudioClip[] bullet2Sfx;
        public AudioClip[] swSfx;
        public AudioClip bullet3Sfx;
        public AudioClip buttonClickSfx;

        public AudioSource bossSource;
        public AudioSource VOSource;

        bool mute;
        AudioSource loopsource;
        AudioSource loopSWsource;
        float sfxVolume=1;
        /// <summary>
        /// Cooldowns in seconds; a call plays only once its counter is below zero, and playing
        /// resets the counter.
        /// </summary>
        float sfxCount;
        float voCount;
        float bulletCount;


        void Start() {
            CheckSfxStatus();
        }

        public void CheckSfxStatus() {
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            sfxVolume = (int)gameImpl.sfxVolume;
        }

        public void PlaySfxAudio(AudioClip a) {
            StartCoroutine(PlaySfx(a));
        }

        /// <summary>
        /// Waits out the clip's length after starting it; callers start this coroutine without
        /// waiting on it, so the wait holds nothing else back.
        /// </summary>
        public IEnumerator PlaySfx(AudioClip a) {
            if (sfxVolume != 0) {
                VOSource.PlayOneShot(a);
            }
            yield return new WaitForSeconds(a.length);
        }

        public void ChangeScene() {
            VOSource.Stop();
        }

        private void Update() {
            sfxCount -= Time.deltaTime;
            voCount -= Time.deltaTime;
            bulletCount -= Time.deltaTime;
        }

        /// <summary>
        /// At most one voice-over per 15 seconds: after a play at t=0, calls are dropped until the
        /// counter falls below zero.
        /// </summary>
        public void PlayVO(AudioClip sfx) {
            if (voCount < 0) {
                voCount = 15;
                StartCoroutine(PlaySfx(sfx));
            }
        }

        /// <summary>
        /// Same scheme with a 1-second cooldown for fish sounds.
        /// </summary>
        public void PlayFish(AudioClip sfx) {
            if (sfxCount < 0) {
                sfxCount = 1;
                StartCoroutine(PlaySfx(sfx));
            }
        }

        public void PlayBossFish(AudioClip sfx) {
            // Like the other boss methods, this overload plays nothing while sfxVolume is zero.
            if (sfxVolume == 0)
                return;
            bossSource.loop = false;
            StartCoroutine(PlayBossSfx(sfx));
        }

        public void StopBossFish() {
            bossSource.loop = false;
            bossSource.Stop();
        }

        public void PlayLoopBossFish(AudioClip sfx) {
            if (sfxVolume == 0)
                return;
            bossSource.loop = true;
            StartCoroutine(PlayBossSfx(sfx));
        }

        /// <summary>
        /// With isForceStop the current boss clip is cut first; a null sfx then only stops it and
        /// starts no new clip.
        /// </summary>
        public void PlayBossFish(AudioClip sfx, bool isForceStop) {
            if (sfxVolume == 0) {
                return;
            }
            if (isForceStop) {
                bossSource.Stop();
            }
            bossSource.loop = false;
            if (sfx != null) {
                StartCoroutine(PlayBossSfx(sfx));
            }
        }

        /// <summary>
        /// If bossSource is busy it waits a single frame, then replaces the clip and plays it. The
        /// loop flag is set by the caller beforehand.
        /// </summary>
        public IEnumerator PlayBossSfx(AudioClip a) {
            if (bossSource.isPlaying) {
                yield return null;
            }
            bossSource.clip = a;
            bossSource.ignoreListenerVolume = true;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            bossSource.Play();
            yield return new WaitForSeconds(a.length);
        }
        /// <summary>
        /// Index 0 draws from bullet1Sfx, 1 from bullet2Sfx, and any other value uses bullet3Sfx;
        /// the clip is chosen before the cooldown check. bulletCount is shared with PlayLaser: a
        /// shot with i 0 blocks further shots for 0.2 s, other shots for 0.1 s, and a laser for 1
        /// s.
        /// </summary>
        public void PlayBulletSfx(int i) {
            AudioClip clip;
            if (i == 0) {
                clip = bullet1Sfx[UnityEngine.Random.Range(0, bullet1Sfx.Length)];
            }
            else if (i == 1) {
                clip = bullet2Sfx[UnityEngine.Random.Range(0, bullet2Sfx.Length)];
            }
            else
                clip = bullet3Sfx;
            if (bulletCount < 0) {
                if (i == 0) {
                    bulletCount = 0.2f;

                }
                else {
                    bulletCount = 0.1f;
                }
               
                StartCoroutine(PlaySfx(clip));
            }
        }

        public void PlayLaser() {
            if (bulletCount < 0) {
                bulletCount = 1;
                StartCoroutine(PlaySfx(bullet3Sfx));
            }
        }

        /// <summary>
        /// When sfxVolume is zero the volume is set to 0 instead of skipping the call, so the loop
        /// source still exists and StopLoop still has something to remove.
        /// </summary>
        public void PlayLoop(AudioClip clip, float volume = 1, float pitch = 1) {
            // Each call adds a new AudioSource and destroys the previous one kept in loopsource.
            if (loopsource != null) {
                Destroy(loopsource);
            }
            AudioSource newAS = gameObject.AddComponent<AudioSource>();
            newAS.clip = clip;
            newAS.ignoreListenerVolume = true;
            newAS.volume = sfxVolume == 0 ? 0 : volume;
            newAS.pitch = pitch;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            newAS.Play();
            newAS.loop = true;
            loopsource = newAS;


        }
        public void StopLoop() {
            Destroy(loopsource);
        }

        /// <summary>
        /// Uses its own field, loopSWsource, so a super-weapon loop can run beside the PlayLoop
        /// loop.
        /// </summary>
        public void PlaySuperWeaponLoop(int superWeaponIndex, float volume = 1, float pitch = 1) {
            if (loopSWsource != null) {
                Destroy(loopSWsource);
            }
            AudioSource newAS = gameObject.AddComponent<AudioSource>();
            // superWeaponIndex must be a valid index into swSfx.
            newAS.clip = swSfx[superWeaponIndex];
            newAS.ignoreListenerVolume = true;
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            newAS.Play();
            newAS.loop = true;
            loopSWsource = newAS;


        }

        public void StopSuperWeaponLoop() {
            if (loopSWsource != null) {
                Destroy(loopSWsource);
            }
        }

        #endregion
    }
}
