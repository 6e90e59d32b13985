/*
 * Plays a big-win sequence for a coin mining slot: Setup hides it, Show resets state and starts
 * the Spine intro, and each completed Spine animation drives the next step in
 * HandleOnStateCompleted. The multiplier climbs a fixed list until it reaches the reward
 * multiplier, then a grand hit starts coin particles and a number slide up to RewardAmount.
 * Collect becomes clickable after the slide and plays the end animation, and OnHideCompleted hides
 * the object and calls the callback given to Show.
 */
using Spine;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining
{
    public class CoinMiningBigWin : MonoBehaviour
    {
        [SerializeField] ParticleSystem coinParticle;
        [SerializeField] SkeletonAnimation spineComponent;
        [SerializeField] SkeletonAnimation axeSpine;
        [SerializeField] new Animation animationComponent;
        [SerializeField] Text multiplierText;
        [SerializeField] Text betAmountText;
        [SerializeField] UITextNumberSlider amountTextSlider;
        [SerializeField] Button collectButton;

        /// <summary>
        /// Displayed multiplier steps; the climb walks this list by index, not by value.
        /// </summary>
        int[] multiplierSequence = { 1, 5, 10, 15, 20, 30, 50, 80, 100, 150, 200, 500 };

        AnimationState animState;
        int multiplierIndex;

        CheckPlayerRewardResponseData presentData;

        Action completedCallback;

        public void Setup()
        {
            gameObject.SetActive(false);
            coinParticle.Stop();
        }

        public void Show(long betAmount, CheckPlayerRewardResponseData data, Action completedCallback)
        {
            this.completedCallback = completedCallback;
           
            presentData = data;
            multiplierIndex = 0;

            axeSpine.gameObject.SetActive(false);

            // The displayed bet is capped, so any bet above 500 shows as 500.
            if(betAmount > 500)
            {
                betAmount = 500;
            }

            betAmountText.gameObject.SetActive(false);
            betAmountText.text = betAmount.ToString();

            gameObject.SetActive(true);
            spineComponent.AnimationName = "intro";

            // Subscribes only on the first Show, so repeated Shows do not add duplicate Complete
            // handlers.
            if (animState == null)
            {
                animState = spineComponent.AnimationState;
                animState.Complete += HandleOnStateCompleted;
            }

            animationComponent.Play("BigText_Show");
            collectButton.gameObject.SetActive(false);
            amountTextSlider.gameObject.SetActive(false);

        }

        /// <summary>
        /// State machine keyed on the name of the Spine animation that just completed; the names
        /// must match the skeleton's animation names exactly.
        /// </summary>
        void HandleOnStateCompleted(TrackEntry entry)
        {
            if(entry.Animation.Name == "intro")
            {
                spineComponent.loop = true;
                spineComponent.AnimationName = "multiplier_5-200_Normal hit";

                ApplyMultiplierText();

                axeSpine.gameObject.SetActive(true);
                axeSpine.loop = true;
                axeSpine.AnimationName = "multiplier_axe_loop";

                betAmountText.gameObject.SetActive(true);
            }
            else if(entry.Animation.Name == "multiplier_5-200_Normal hit")
            {
                // Stops climbing when the next step reaches the reward multiplier. For Multiplier
                // 20: x1 shows after the intro, then x5, x10 and x15; at index 3 the next step 20
                // is at least 20, so it shows x20 and switches to the non-looping grand hit. The
                // clamp keeps the index inside the list.
                if(multiplierSequence[multiplierIndex + 1] >= presentData.Multiplier)
                {
                    multiplierIndex++;
                    if (multiplierIndex >= multiplierSequence.Length)
                    {
                        multiplierIndex = multiplierSequence.Length - 1;
                    }
                    ApplyMultiplierText();
                    spineComponent.loop = false;
                    spineComponent.AnimationName = "multiplier_500_Grand hit";
                }
                else
                {
                    multiplierIndex++;
                    ApplyMultiplierText();
                }
            }
            else if(entry.Animation.Name == "multiplier_500_Grand hit")
            {
                // Collect is shown but disabled until OnAmountSlideCompleted enables it, so the
                // sequence cannot be ended mid-count.
                collectButton.interactable = false;
                spineComponent.AnimationName = "bigwin-start";

                collectButton.gameObject.SetActive(true);
                amountTextSlider.gameObject.SetActive(true);
                amountTextSlider.SlideNumber(0, presentData.RewardAmount, OnAmountSlideCompleted);

                axeSpine.gameObject.SetActive(false);
                betAmountText.gameObject.SetActive(false);

                coinParticle.Play();
            }
            else if(entry.Animation.Name == "bigwin-start")
            {
                spineComponent.loop = true;
                spineComponent.AnimationName = "bigwin-loop";
            }
            else if(entry.Animation.Name == "bigwin-end")
            {
                animationComponent.Play("BigText_Hide");
            }
        }

        void ApplyMultiplierText()
        {
            multiplierText.text = "x" + multiplierSequence[multiplierIndex];
        }

        /// <summary>
        /// Disables the button at once so a second click cannot restart the end animation; when
        /// bigwin-end completes, BigText_Hide plays.
        /// </summary>
        public void HandleOnCollectButtonClicked()
        {
            collectButton.interactable = false;
            spineComponent.loop = false;
            spineComponent.AnimationName = "bigwin-end"; 
        }

        /// <summary>
        /// Called by the slider with the final amount, which is not used here.
        /// </summary>
        void OnAmountSlideCompleted(long amount)
        {
            coinParticle.Stop();
            collectButton.interactable = true;
        }

        /// <summary>
        /// Hides the object and runs the callback saved by Show; the callback is not cleared, so
        /// calling this twice runs it twice.
        /// </summary>
        public void OnHideCompleted()
        {
            gameObject.SetActive(false);
            if(completedCallback != null)
            {
                completedCallback();
            }
        }
    }
}
