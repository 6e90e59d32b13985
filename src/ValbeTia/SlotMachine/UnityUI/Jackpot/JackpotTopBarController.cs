/*
 * Shows a bar of jackpot amounts per category and animates each change. UpdateJackpotData stores
 * new target values per category and a new bet multiplier. Update then eases each category's base
 * value along usualSlideCurve over usualSlideDuration, and moves the multiplier linearly over its
 * own duration, both timed by Time.deltaTime. Every frame, each text shows the current base value
 * times the current multiplier. Show and the toggle button slide the bar in or out through the
 * transition handler, and the transiting flag drops requests while a transition runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class JackPotTopBarController : MonoBehaviour
    {
        /// <summary>
        /// Binds one jackpot category to its text and holds its slide state: startBaseValue and
        /// finalBaseValue bound the running slide, and currentBaseValue is the point between them
        /// that Update displays.
        /// </summary>
        [Serializable]
        public class CategoryProperties
        {
            public JackpotCategory category;
            public Text textComponent;

            [HideInInspector] public long startBaseValue;
            [HideInInspector] public long finalBaseValue;
            [HideInInspector] public long currentBaseValue;

            /// <summary>
            /// The new slide starts from the previous target, not from the value on screen. A value
            /// that arrives mid-slide therefore moves the shown value at once to the old target,
            /// and it slides on from there.
            /// </summary>
            public void ApplyValue(long finalBaseValue)
            {
                startBaseValue = this.finalBaseValue;
                this.finalBaseValue = finalBaseValue;
            }

            public void ApplyProgress(float progress)
            {
                // Linear blend: start 1000, final 2000 and progress 0.25 give 1000 + 250 = 1250.
                // The cast truncates toward zero.
                currentBaseValue = startBaseValue + (long) ((finalBaseValue - startBaseValue) * progress);
            }
        }

        public class CategoryData
        {
            public JackpotCategory category;
            public long value;

            public CategoryData(JackpotCategory category, long value)
            {
                this.category = category;
                this.value = value;
            }
        }

        [SerializeField] private CategoryProperties[] categoryPropertieses;
        [SerializeField] private SpriteCollection iconImage;

        [SerializeField] private SpriteCollection pointingDirectionImage;

        [SerializeField] private Button toggleViewButton;

        [SerializeField] private UITransitionHandler transitionHandler;

        [SerializeField] private float usualSlideDuration;
        [SerializeField] private AnimationCurve usualSlideCurve;
        [SerializeField] private BetAmountSlidingProperties betAmountSlidingProperties;

        /// <summary>
        /// Records the last requested state; it is set when a show or hide is asked for, before the
        /// transition ends.
        /// </summary>
        private bool barShowed;
        /// <summary>
        /// Set by the first update that changes a value, so later updates never reopen the bar on
        /// their own.
        /// </summary>
        private bool initShowed;

        /// <summary>
        /// Elapsed time and running flag are shared by all categories, so any change restarts the
        /// slide for every category at once.
        /// </summary>
        private float executedDuration;
        private bool sliding;
        /// <summary>
        /// True from a Show request until the transition handler's completion callback clears it.
        /// </summary>
        private bool transiting;

        private void Awake()
        {
            barShowed = false;
            toggleViewButton.onClick.AddListener(ToggleViewButtonClicked);
            for (int i = 0; i < categoryPropertieses.Length; i++)
            {
                // Placeholder until Update's first frame writes the real values.
                categoryPropertieses[i].textComponent.text = "0";
            }
        }

        public void SetupIconSprite(string slotId)
        {
        }

        public void SetupIconSprite(Sprite sprite)
        {
            iconImage.ApplySprite(sprite);
        }

        private void Update()
        {
            // Progress is taken before this frame's time is added, so the first frame applies
            // progress 0. Once elapsed time reaches duration, the multiplier snaps to its target.
            // For example, duration 0.5 and elapsed 0.25 give progress 0.5, halfway from start to
            // target.
            if (betAmountSlidingProperties.sliding)
            {
                if (betAmountSlidingProperties.executedDuration >= betAmountSlidingProperties.duration)
                {
                    betAmountSlidingProperties.betAmountMultiplier =
                        betAmountSlidingProperties.targetedBetAmountMultiplier;
                    betAmountSlidingProperties.sliding = false;
                }
                else
                {
                    float progress = betAmountSlidingProperties.executedDuration /
                                     betAmountSlidingProperties.duration;
                    betAmountSlidingProperties.ApplyProgress(progress);
                    betAmountSlidingProperties.executedDuration += Time.deltaTime;
                }
            }

            if (sliding)
            {
                if (executedDuration >= usualSlideDuration)
                {
                    // Snap exactly to the targets and move start up to them, so a category that is
                    // not part of a later update stays still when the shared slide restarts.
                    for (int i = 0; i < categoryPropertieses.Length; i++)
                    {
                        categoryPropertieses[i].ApplyProgress(1.0f);
                        categoryPropertieses[i].startBaseValue = categoryPropertieses[i].finalBaseValue;
                    }

                    sliding = false;
                }
                else
                {
                    float progress = executedDuration / usualSlideDuration;
                    for (int i = 0; i < categoryPropertieses.Length; i++)
                    {
                        // The inspector curve maps linear time progress to slide progress, which
                        // sets the easing.
                        categoryPropertieses[i].ApplyProgress(usualSlideCurve.Evaluate(progress));
                    }

                    executedDuration += Time.deltaTime;
                }
            }

            for (int i = 0; i < categoryPropertieses.Length; i++)
            {
                // The format groups thousands with the culture's separator and still prints a
                // single 0 for zero. For example, base 1500 times multiplier 2 shows 3,000.
                categoryPropertieses[i].textComponent.text = ((long) (categoryPropertieses[i].currentBaseValue *
                                                                      betAmountSlidingProperties.betAmountMultiplier))
                    .ToString("###,###,###,##0");
            }
        }

        /// <summary>
        /// Each incoming type updates at most one category: the first entry with that category
        /// whose final value differs. The multiplier slide starts only when the new value differs
        /// from the current target, so repeating the same multiplier does not restart it.
        /// </summary>
        public void UpdateJackpotData(JackpotData jackpotData)
        {
            bool hasUpdated = false;
            for (int i = 0; i < jackpotData.typeDatas.Length; i++)
            {
                JackpotData.TypeData typeData = jackpotData.typeDatas[i];
                for (int j = 0; j < categoryPropertieses.Length; j++)
                {
                    CategoryProperties properties = categoryPropertieses[j];
                    if (typeData.type == properties.category && typeData.value != properties.finalBaseValue)
                    {
                        properties.ApplyValue(typeData.value);
                        hasUpdated = true;
                        break;
                    }
                }
            }

            if (hasUpdated)
            {
                executedDuration = 0;
                sliding = true;

                // Opens the bar just once; after that the bar stays as the user leaves it.
                if (!initShowed && jackpotData.typeDatas.Length > 0)
                {
                    initShowed = true;
                    Show(true);
                }
            }

            if (jackpotData.BetAmountMultiplier != betAmountSlidingProperties.targetedBetAmountMultiplier)
            {
                UpdateBetAmountMultiplier(jackpotData.BetAmountMultiplier);
            }
        }

        /// <summary>
        /// Requests made while a transition runs are dropped, including opposite ones. The arrow
        /// sprite changes at once, not when the transition ends.
        /// </summary>
        public void Show(bool toShow)
        {
            if (!transiting)
            {
                transiting = true;
                barShowed = toShow;
                if (toShow)
                {
                    transitionHandler.Show(delegate { transiting = false; });
                    pointingDirectionImage.ApplySprite("PointUp");
                }
                else
                {
                    transitionHandler.Hide(delegate { transiting = false; });
                    pointingDirectionImage.ApplySprite("PointDown");
                }
            }
        }

        /// <summary>
        /// Clears the transit flag first so the hide goes through even while a show is still
        /// running. Does nothing if the bar was last asked to hide.
        /// </summary>
        public void AttemptHide()
        {
            if (barShowed)
            {
                transiting = false;
                Show(false);
            }
        }

        public void SetIconInteractable(bool interactable)
        {
            toggleViewButton.interactable = interactable;
        }

        public void ToggleViewButtonClicked()
        {
            Show(!barShowed);
        }

        private void UpdateBetAmountMultiplier(float targetMultiplier)
        {
            // Starts from the multiplier now shown, so a new target that arrives mid-slide
            // continues from the current value.
            betAmountSlidingProperties.startingBetAmountMultiplier = betAmountSlidingProperties.betAmountMultiplier;
            betAmountSlidingProperties.targetedBetAmountMultiplier = targetMultiplier;
            betAmountSlidingProperties.executedDuration = 0;
            betAmountSlidingProperties.sliding = true;
        }

        [Serializable]
        public class BetAmountSlidingProperties
        {
            public float duration;

            [HideInInspector] public float executedDuration;
            [HideInInspector] public float betAmountMultiplier;
            [HideInInspector] public bool sliding;
            [HideInInspector] public float startingBetAmountMultiplier;
            [HideInInspector] public float targetedBetAmountMultiplier;

            public void ApplyProgress(float progress)
            {
                betAmountMultiplier =
                    startingBetAmountMultiplier +
                    (targetedBetAmountMultiplier - startingBetAmountMultiplier) * progress;
            }
        }
    }
}
