/*
 * Shows a big-win celebration and routes each sound through GameAudioManager when one is found at
 * Awake, falling back to SoundManager otherwise. ShowBigWinContent fades in the backdrop, fires
 * the explosion and a looping particle effect, and scales in the star. One second later,
 * BigWinTextAnimation plays the jingle and spins and scales the title. The count-up always lasts 8
 * seconds. When it completes, HideBigWinContent stops the pulse and, 2.5 seconds later, resets
 * visuals and flags and hands back to the mode music.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom800 : BaseBigWin
    {
        [System.Serializable]
        public class BurstSprite
        {
            [SerializeField] private GameObject[] prefabGemObject;
            [SerializeField] private GameObject spawnPoint;
            [SerializeField] private float forcePower = 10.0f;

            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
            }

            /// <summary>
            /// Sideways force lies between -1 and 1 with forcePower 10, and upward force tweens
            /// from +forceY to -forceY over 2 seconds for a rise-and-fall arc. Prefabs need a
            /// ConstantForce, and each gem is destroyed after 4 seconds.
            /// </summary>
            void BurstObject(GameObject targetObj)
            {
                float xforce = Random.Range(-0.1f, 0.1f) * forcePower;
                float forceY = Random.Range(1.5f, 3.5f);
                LeanTween.value(targetObj, forceY, -forceY, 2.0f).setOnUpdate((float val) =>
                {
                    Vector3 currVal = new Vector3(xforce, val, 0);
                    targetObj.GetComponent<ConstantForce>().force = currVal;
                });
                LeanTween.delayedCall(targetObj, 4.0f, () =>
                {
                    Destroy(targetObj);
                });
            }

            /// <summary>
            /// Spawns repetition gems per round until the summed gaps exceed durationSeconds.
            /// gemVariation must be between 1 and the prefab count, because the upper bound of the
            /// integer Random.Range is excluded.
            /// </summary>
            System.Collections.IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3.0f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0;
                while (tempDuration <= durationSeconds)
                {
                    for (int i = 0; i < repetition; i++)
                    {
                        var gem = prefabGemObject[Random.Range(0, gemVariation)];
                        GameObject targetObj = Instantiate(gem, spawnPoint.transform.position, Quaternion.identity);
                        targetObj.transform.SetParent(spawnPoint.transform);
                        BurstObject(targetObj);
                    }
                    yield return new WaitForSeconds(spawnGapDurationSeconds);
                    tempDuration += spawnGapDurationSeconds;
                }
            }
        }

        [SerializeField] protected BurstSprite burstSprite;
        protected GameObject fadeBackground;
        [SerializeField] protected GameObject bigWinTitleContent;
        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;
        public GameObject bigWinAsset;
        public GameObject starObject;
        public GameObject particleLoopObject;
        /// <summary>
        /// The single live looping-particle instance, created by PlayParticleEffect and destroyed
        /// by StopBigWinAnimation.
        /// </summary>
        GameObject pSObjectLoop;
        public GameObject explosionContainer;
        [SerializeField] protected ParticleSystem explosion;
        public AudioClip explosionSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;

        System.Action finishOnCompleteAction = null;
        protected SlotAudioCore currentAudioCore;
        /// <summary>
        /// Found once in Awake; when it is null, every sound call here falls back to SoundManager
        /// or SM_AudioManager.
        /// </summary>
        private GameAudioManager audioManager;
        private float sfxVolumeBeforeBigWin = 1f;
        protected override void Awake()
        {
            base.Awake();

            currentAudioCore = GameObject.FindObjectOfType<SlotAudioCore>();
            audioManager = GameObject.FindObjectOfType<GameAudioManager>();

            transform.localPosition = Vector3.zero;
        }

        private void Start()
        {
            // Must be found before DisableBigWinContent, whose StopBigWinAnimation fades this
            // object.
            fadeBackground = GameObject.Find("FadeBackground");
            DisableBigWinContent();
        }

        public virtual void ShowBigWinContent(float targetValue, float initialValue = 0)
        {
            bigWinContent.SetActive(true);
            bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);

            // Music is restored through the audio core only when AudioManager.IsAvailable is
            // false.
            if (!AudioManager.IsAvailable)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
                SoundManager.SetVolumeMusic(100);
            }

            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            LeanTween.alpha(fadeBackground, 0.5f, 0.5f);

            // The explosion sound goes through GameAudioManager when present, otherwise through
            // SoundManager.
            if (audioManager != null)
            {
                audioManager.PlaySfx(explosionSfx, null, false);
            }
            else
            {
                SoundManager.PlaySFX(explosionSfx, false);
            }

            ParticleSystem pSObject = Instantiate(explosion);
            pSObject.gameObject.transform.SetParent(explosionContainer.transform);
            pSObject.transform.localPosition = Vector3.zero;
            pSObject.Play();
            PlayParticleEffect(particleLoopObject);

            // The one-shot explosion is destroyed after its main duration; the loop lives until
            // StopBigWinAnimation.
            LeanTween.delayedCall(gameObject, pSObject.main.duration, () =>
            {
                Destroy(pSObject.gameObject);
            });
            //star animation
            LeanTween.scale(starObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);
            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {
                BigWinTextAnimation(targetValue, initialValue);
            });
        }

        /// <summary>
        /// Clones the prefab under explosionContainer and plays the first ParticleSystem found in
        /// it; the prefab must contain one.
        /// </summary>
        void PlayParticleEffect(GameObject particleObjInstantiate)
        {
            pSObjectLoop = Instantiate(particleObjInstantiate);
            pSObjectLoop.gameObject.transform.SetParent(explosionContainer.transform);
            pSObjectLoop.transform.localPosition = Vector3.zero;
            pSObjectLoop.GetComponentInChildren<ParticleSystem>().Play();
        }
        /// <summary>
        /// The 0.5-second title scale reveals the amount and starts the count. The 1-second spin
        /// shrinks bigWinAsset to 0.7 and then starts the pulse every 3 seconds after a 1-second
        /// delay.
        /// </summary>
        void BigWinTextAnimation(float targetValue, float initialValue)
        {
            PlayBigWinSound();

            bigWinTitleContent.SetActive(true);
            LeanTween.rotateAround(bigWinTitleContent, Vector3.forward, 360.0f, 1).setOnComplete(() =>
            {
                LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeInBack);
                // Called by name; HideBigWinContent cancels it with the same string.
                InvokeRepeating("RepeatTweenBigWin", 1.0f, 3.0f);
            });
            LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        /// <summary>
        /// One pulse takes 1.5 seconds, growing to full size and easing back to 0.7, inside the
        /// 3-second repeat.
        /// </summary>
        void RepeatTweenBigWin()
        {
            LeanTween.scale(bigWinAsset, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeInBack);
            });
        }

        /// <summary>
        /// With GameAudioManager the jingle comes from its own clip set and SFX volume is left
        /// unchanged. Without it, bigWin15 plays for every win, with SFX ducked to 30% (1.0 becomes
        /// 0.3) until the callback restores it.
        /// </summary>
        void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }
            else
            {
                sfxVolumeBeforeBigWin = SoundManager.GetVolumeSFX();
                SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin * 0.3f);
                SoundManager.Play(bigWin15, true, ResumeVolumneAfterBigWin);
            }
        }

        void ResumeVolumneAfterBigWin()
        {
            // Restores SFX volume to the level saved before the big win.
            SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin);
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }
        /// <summary>
        /// Runs at Start so every piece starts hidden and the flags start cleared.
        /// </summary>
        void DisableBigWinContent()
        {
            StopBigWinAnimation();

            bigWinTitleContent.SetActive(false);
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);
        }
        void StopBigWinAnimation()
        {
            // Title scale zero lets the next show tween it back up; the star is reset to zero
            // scale the same way.
            bigWinTitleContent.transform.localScale = new Vector3(0f, 0f, 1f);
            Destroy(pSObjectLoop);


            starObject.transform.localScale = new Vector3(0, 0, 1);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
            LeanTween.alpha(fadeBackground, 0f, 0.5f);
        }

        /// <summary>
        /// Every amount counts up in 8 seconds, so counting 0 to 1000000 climbs about 125000 per
        /// second. The text is truncated and separator-formatted, and the method returns 8.
        /// </summary>
        protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0)
        {
            float animationDurationSeconds = 8;

            LeanTween.value(bigWinContent, initialValue, targetValue, animationDurationSeconds).setOnUpdate((float val) =>
            {
                var valLong = (long)val;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = valLong.ToString("###,###,###,##0");
            }).setOnComplete(HideBigWinContent);

            return animationDurationSeconds;
        }

        void HideBigWinContent()
        {
            // Stops the pulse before the hold so it cannot fire after the reset.
            CancelInvoke("RepeatTweenBigWin");
            LeanTween.delayedCall(gameObject, 2.5f, () =>
            {
                StopBigWinAnimation();

                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;

                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                // Mode music is chosen only after the spin flags are cleared.
                PlayCurrentModeBGM(spinManager.currentMode);
            });
        }


        /// <summary>
        /// Mode 1 selects free-spin audio and any other mode selects default, through
        /// GameAudioManager when it was found and SM_AudioManager otherwise.
        /// </summary>
        void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode != 1)
                {
                    audioManager.EnterDefault();
                }
                else
                {
                    audioManager.EnterFreeSpin();
                }
            }
            else
            {
                if (mode != 1)
                {
                    SM_AudioManager.Instance.EnterDefault();
                }
                else
                {
                    SM_AudioManager.Instance.EnterFreeSpin();
                }
            }

        }
    }
}
