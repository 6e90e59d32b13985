/*
 * Runs a big-win celebration with a looping particle effect, an elastic star and a pulsing asset.
 * ShowBigWinContent fades in the backdrop, fires a one-shot explosion, starts the looping
 * particles and scales in the star. After one second, BigWinTextAnimation plays a ratio-based
 * jingle with SFX ducked to 30% and spins and scales the title. The title scale starts the amount
 * count-up. When the count finishes, HideBigWinContent stops the pulse and, 2.5 seconds later,
 * destroys the loop, resets visuals and flags, and restores mode audio.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom700 : BaseBigWin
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
            /// The sideways force lies between -1 and 1 with forcePower 10. The upward force tweens
            /// from +forceY to -forceY over 2 seconds so the gem arcs up and falls. The prefab
            /// needs a ConstantForce, and the gem is destroyed after 4 seconds.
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
            /// Spawns repetition gems per round until the summed gaps pass durationSeconds, roughly
            /// 30 rounds with the defaults. gemVariation picks from the first gemVariation prefabs
            /// only and must not exceed the array length.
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
        /// Holds the one live instance of particleLoopObject from PlayParticleEffect until
        /// StopBigWinAnimation destroys it.
        /// </summary>
        GameObject pSObjectLoop;
        public GameObject explosionContainer;
        [SerializeField] protected ParticleSystem explosion;
        public AudioClip explosionSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;
        public AudioClip bigWin25;

        System.Action finishOnCompleteAction = null;
        protected SlotAudioCore currentAudioCore;
        /// <summary>
        /// Set by PlayBigWinSound and read by the restore callback so the ducked SFX volume can be
        /// put back.
        /// </summary>
        float sfxVolumeBeforeBigWin = 1f;

        protected override void Awake()
        {
            base.Awake();

            currentAudioCore = GameObject.FindObjectOfType<SlotAudioCore>();

            transform.localPosition = Vector3.zero;
        }

        private void Start()
        {
            // Needed before DisableBigWinContent, whose StopBigWinAnimation tweens this object's
            // alpha.
            fadeBackground = GameObject.Find("FadeBackground");
            DisableBigWinContent();
        }

        public virtual void ShowBigWinContent(float targetValue, float initialValue = 0)
        {
            bigWinContent.SetActive(true);
            bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);

            currentAudioCore.RestoreBGMStateAccordingly(true);
            SoundManager.SetVolumeMusic(100);
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            LeanTween.alpha(fadeBackground, 0.5f, 0.5f);

            SoundManager.PlaySFX(explosionSfx, false);
            ParticleSystem pSObject = Instantiate(explosion);
            pSObject.gameObject.transform.SetParent(explosionContainer.transform);
            pSObject.transform.localPosition = Vector3.zero;
            pSObject.Play();

            PlayParticleEffect(particleLoopObject);

            // Destroys the one-shot explosion after its main duration; the looping effect stays
            // until StopBigWinAnimation.
            LeanTween.delayedCall(gameObject, pSObject.main.duration, () =>
            {
                Destroy(pSObject.gameObject);
            });


            //star animation
            LeanTween.scale(starObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);

            // Text and jingle wait one second, the same time the star's elastic scale-in takes.
            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {
                BigWinTextAnimation(targetValue, initialValue);
            });
        }

        /// <summary>
        /// Clones the prefab under explosionContainer at its origin and plays the first
        /// ParticleSystem in its hierarchy, so the prefab must contain one.
        /// </summary>
        void PlayParticleEffect(GameObject particleObjInstantiate)
        {
            pSObjectLoop = Instantiate(particleObjInstantiate);
            pSObjectLoop.gameObject.transform.SetParent(explosionContainer.transform);
            pSObjectLoop.transform.localPosition = Vector3.zero;
            pSObjectLoop.GetComponentInChildren<ParticleSystem>().Play();
        }

        /// <summary>
        /// Two tweens run on the title at once. The 0.5-second scale to 1.1 reveals the amount and
        /// starts the count-up. The 1-second spin shrinks bigWinAsset to 0.7 and starts the pulse 1
        /// second later, repeating every 3 seconds.
        /// </summary>
        void BigWinTextAnimation(float targetValue, float initialValue)
        {
            PlayBigWinSound();

            bigWinTitleContent.SetActive(true);
            LeanTween.rotateAround(bigWinTitleContent, Vector3.forward, 360.0f, 1).setOnComplete(() =>
            {
                LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeInBack);
                // The method is named by string, so renaming RepeatTweenBigWin stops the pulse
                // without a compile error; HideBigWinContent cancels it by the same name.
                InvokeRepeating("RepeatTweenBigWin", 1.0f, 3.0f);
            });
            LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        /// <summary>
        /// Each pulse grows the asset to full size in 0.5 s and shrinks it back to 0.7 in 1 s, so
        /// it finishes well inside the 3-second repeat.
        /// </summary>
        void RepeatTweenBigWin()
        {
            LeanTween.scale(bigWinAsset, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeInBack);
            });
        }

        void PlayBigWinSound()
        {
            AudioClip bwClip;
            // A win from 15x up to, but not including, 25x the bet uses bigWin15; all other wins
            // use bigWin25. A bet of 100 with a win of 1800 picks bigWin15.
            if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet * 15 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 25)
            {
                bwClip = bigWin15;
            }
            else
            {
                bwClip = bigWin25;
            }
            sfxVolumeBeforeBigWin = SoundManager.GetVolumeSFX();
            // Ducks effects under the jingle: a saved volume of 0.8 becomes 0.24 until
            // ResumeVolumneAfterBigWin runs.
            SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin * 0.3f);
            SoundManager.Play(bwClip, true, ResumeVolumneAfterBigWin);
        }

        /// <summary>
        /// The callback sets SFX volume back to the level it had before the drop.
        /// </summary>
        void ResumeVolumneAfterBigWin()
        {
            SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin);
        }

        void PlayCoinLoop()
        {
            SoundManager.PlaySFX(coinSfx, false);
        }
        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }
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
            bigWinTitleContent.transform.localScale = new Vector3(0f, 0f, 1f);
            // The loop instance from the last ShowBigWinContent is removed here, so each show
            // starts a fresh one.
            Destroy(pSObjectLoop);


            starObject.transform.localScale = new Vector3(0, 0, 1);
            // The amount text needs a tk2dTextMesh component.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
            LeanTween.alpha(fadeBackground, 0f, 0.5f);
        }

        /// <summary>
        /// The count-up lasts 9 s for amounts up to 1000, 12 s up to 10000, 15 s up to 100000, 18 s
        /// up to 1000000, 20 s up to 10000000, and 22 s above that. Counting 500 to 8500 (diff
        /// 8000) therefore takes 12 s. Returns the chosen duration.
        /// </summary>
        protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0)
        {
            var diff = targetValue - initialValue;
            float animationDurationSeconds = 10;
            if (diff <= 1000)
            {
                animationDurationSeconds = 9f;
            }
            else if (diff >= 1001 && diff <= 10000)
            {
                animationDurationSeconds = 12f;
            }
            else if (diff >= 10001 && diff <= 100000)
            {
                animationDurationSeconds = 15f;
            }
            else if (diff >= 100001 && diff <= 1000000)
            {
                animationDurationSeconds = 18f;
            }
            else if (diff >= 1000001 && diff <= 10000000)
            {
                animationDurationSeconds = 20f;
            }
            else
            {
                animationDurationSeconds = 22f;
            }

            LeanTween.value(bigWinContent, initialValue, targetValue, animationDurationSeconds).setOnUpdate((float val) =>
            {
                var valLong = (long)val;
                // Truncates to a whole number; the format inserts group separators and prints 0
                // for zero.
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = valLong.ToString("###,###,###,##0");
            }).setOnComplete(HideBigWinContent);

            return animationDurationSeconds;
        }

        void HideBigWinContent()
        {
            // Stops the pulse first so it cannot fire during the 2.5-second hold or after the
            // reset.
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
                // Mode 1 goes back to free-spin audio; all other modes go back to default audio.
                if (spinManager.currentMode != 1)
                {
                    SM_AudioManager.Instance.EnterDefault();
                }
                else
                {
                    SM_AudioManager.Instance.EnterFreeSpin();
                }
            });
        }
    }
}
