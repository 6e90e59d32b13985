/*
 * Presents the Room 204 muse bonus: three muses sit behind curtain masks, and each coin raises the
 * curtains of the muses it names by one step. Static tables map a coin value to its animation name
 * and to its muse flags, which MuseAlgorithm also reads. Call RunOnceToSaveDefaultState once,
 * PrepareAndResetCurtains at each round's start, then RevealCurtain per coin. When a muse's count
 * reaches totalMovePartition, losing muses rise away and winners glow and play their show
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Room204Muse
{
	public class Muses : MonoBehaviour
	{
        /// <summary>
        /// One bit per muse, so a coin can name several muses and each is tested with a mask.
        /// </summary>
        public enum MuseType
        {
            LEFT_PURPLE = 0x04,
            MIDDLE_GOLD = 0x02,
            RIGHT_GREEN = 0x01
        }

		private SM_Room204BonusManager _bonusManager;
        /// <summary>
        /// Keys are coin values 1 to 7; GetAnimationName and GetMuseType throw KeyNotFoundException
        /// for any other value.
        /// </summary>
        private static Dictionary<int, string> coinToAnimationDictionary = new Dictionary<int, string>()
        {
            {7, "coin1-Animate"},
            {3, "coin2-Animate"},
            {6, "coin3-Animate"},
            {5, "coin4-Animate"},
            {2, "coin5-Animate"},
            {1, "coin6-Animate"},
            {4, "coin7-Animate"}
        };

        /// <summary>
        /// Coin 7 lights all three muses, 3, 6 and 5 light two each, and 2, 1 and 4 one each.
        /// </summary>
        private static Dictionary<int, MuseType> coinToMuseTypeDictionary = new Dictionary<int, MuseType>()
        {
            { 7, MuseType.LEFT_PURPLE | MuseType.MIDDLE_GOLD | MuseType.RIGHT_GREEN},
            { 3, MuseType.LEFT_PURPLE | MuseType.MIDDLE_GOLD },
            { 6, MuseType.LEFT_PURPLE | MuseType.RIGHT_GREEN },
            { 5, MuseType.MIDDLE_GOLD | MuseType.RIGHT_GREEN },
            { 2, MuseType.MIDDLE_GOLD },
            { 1, MuseType.RIGHT_GREEN },
            { 4, MuseType.LEFT_PURPLE }
        };

		/// <summary>
		/// Index 0 is the left muse, 1 middle, 2 right, matching RevealCurtain's flag order;
		/// museAnimators and the bonus amounts use the same indices.
		/// </summary>
		public GameObject[] muses;
        public GameObject[] museAnimators;
        public float curtainStartPointY = 0.0f;
        public float curtainEndPointY = 0.0f;
        /// <summary>
        /// Number of reveals that lift a curtain from start to end, and the count that triggers the
        /// win.
        /// </summary>
        public float totalMovePartition = 5.0f;
        public float animationTime = 1.0f;
        public float glowAnimationTime = 1.5f;

        [HideInInspector]
        public bool isAnimating = false;
        [HideInInspector]
        public bool hasWon = false;

        private float[] defaultPositionXForMuses;
        private int[] distributedBonus;
        private float totalCurtainMoveLength;
        private float moveValue;

		
        private int leftMuseCount = 0;
        private int middleMuseCount = 0;
        private int rightMuseCount = 0;


        /// <summary>
        /// Must be set before any reveal, because the sounds are played through its soundClip.
        /// </summary>
        public SM_Room204BonusManager BonusManager
        {
			get
			{
				return _bonusManager;
			}
			set
			{
				_bonusManager = value;
			}
		}

        public static string GetAnimationName(int coinValue)
        {
            return coinToAnimationDictionary[coinValue];
        }

        public static MuseType GetMuseType(int coinValue)
        {
            return coinToMuseTypeDictionary[coinValue];
        }

        /// <summary>
        /// Must run before PrepareAndResetCurtains, which reads these saved X positions.
        /// </summary>
        public void RunOnceToSaveDefaultState()
        {
            defaultPositionXForMuses = new float[muses.Length];
            for (int i = 0; i < muses.Length; ++i)
            {
                defaultPositionXForMuses[i] = muses[i].transform.localPosition.x;
            }
        }

        /// <summary>
        /// Each muse needs children named Mask, Glow and Amount, and museAnimators and
        /// indicatedBonusAmount need at least as many entries as muses.
        /// </summary>
        public void PrepareAndResetCurtains(int[] indicatedBonusAmount)
        {
            for (int i = 0; i < muses.Length; ++i)
            {
                // Reveal the Muse
                muses[i].SetActive(true);

                // Reset the position for the Muse
                muses[i].transform.localPosition = new Vector3(
                    defaultPositionXForMuses[i],
                    0.0f,
                    muses[i].transform.localPosition.z
                );

                // Reset the curtain
                GameObject mask = muses[i].transform.Find("Mask").gameObject;
                mask.transform.localPosition = new Vector3(
                    0.0f,
                    curtainStartPointY,
                    mask.transform.localPosition.z
                );

                GameObject glow = muses[i].transform.Find("Glow").gameObject;
                var bgSpriteRenderer = glow.GetComponent<SpriteRenderer>();
                // Only alpha is zeroed, keeping the glow's colour for the later fade-in.
                bgSpriteRenderer.color = new Color(bgSpriteRenderer.color.r, bgSpriteRenderer.color.g, bgSpriteRenderer.color.b, 0.0f);

                var museAnimatorSpriteRenderer = museAnimators[i].GetComponent<SpriteRenderer>();
                museAnimatorSpriteRenderer.sprite = null;
                Debug.Log("reset the sprite render sprite to 'none'");


                // Reset the label
                var amount = muses[i].transform.Find("Amount").gameObject;
                amount.GetComponent<EasyFontTextMesh>().Text = indicatedBonusAmount[i].ToString("###,###,###,##0");
            }

            // Reset helper variable
            isAnimating = false;
            // Clearing hasWon lets the end animation start again in the new round.
            hasWon = false;
            leftMuseCount = middleMuseCount = rightMuseCount = 0;

            totalCurtainMoveLength = curtainEndPointY - curtainStartPointY;
            // Fixed lift per reveal: start 0, end 5 and 5 partitions give 1.0, so the fifth reveal
            // reaches the end point as the count reaches the win threshold.
            moveValue = totalCurtainMoveLength / totalMovePartition;
        }

        /// <summary>
        /// A coin naming several muses lifts each of their curtains and plays the lift sound once
        /// per muse; counts rise at once, while the win check waits for the tween to finish.
        /// </summary>
        public void RevealCurtain(MuseType theMuses = MuseType.LEFT_PURPLE)
        {
            if ((theMuses & MuseType.LEFT_PURPLE) == MuseType.LEFT_PURPLE)
            {
                RevealCurtainForMuse(0);
                BonusManager.soundClip.curtainLift.PlaySfx(null, SoundDuckingSetting.DoNotDuck);

                ++leftMuseCount;
            }

            if ((theMuses & MuseType.MIDDLE_GOLD) == MuseType.MIDDLE_GOLD)
            {
                RevealCurtainForMuse(1);
                BonusManager.soundClip.curtainLift.PlaySfx(null, SoundDuckingSetting.DoNotDuck);

                ++middleMuseCount;
            }

            if ((theMuses & MuseType.RIGHT_GREEN) == MuseType.RIGHT_GREEN)
            {
                RevealCurtainForMuse(2);
                BonusManager.soundClip.curtainLift.PlaySfx(null, SoundDuckingSetting.DoNotDuck);

                ++rightMuseCount;
            }
        }

        private void RevealCurtainForMuse(int maskIndex = 0)
        {
            isAnimating = true;
            GameObject mask = muses[maskIndex].transform.Find("Mask").gameObject;

            // The target is the mask's current Y plus one step, so each reveal builds on the last.
            LeanTween.moveLocalY(
                mask,
                mask.transform.localPosition.y + moveValue,
                animationTime
            ).setEase(LeanTweenType.easeInBack)
            .setOnComplete(
                () => {
                isAnimating = false;
                VerifyWinCondition();
            });
        }

        private void VerifyWinCondition()
        {
            // Integer counts are compared with the float totalMovePartition; with 5.0, a muse with
            // 5 reveals qualifies.
            if (leftMuseCount >= totalMovePartition ||
               middleMuseCount >= totalMovePartition ||
               rightMuseCount >= totalMovePartition)
            {
                // Several tweens can finish after a win; hasWon limits the coroutine to one start
                // per round.
                if (!hasWon)
                {
                    hasWon = true;
                    StartCoroutine(BeginsTheEndGameAnimation());
                }

            }
        }

        IEnumerator BeginsTheEndGameAnimation()
        {
            // Only three counts exist, so muses must not hold more than three entries; the literal
            // 5 picks the same winners as the trigger while totalMovePartition is 5.
            int[] winCounts = new int[3] { leftMuseCount, middleMuseCount, rightMuseCount };
            ArrayList winMuseIndex = new ArrayList();
            for (int i = 0; i < muses.Length; ++i)
            {
                if (winCounts[i] < 5)
                {
                    MoveTheMusesAndDisappear(muses[i]);
                }
                else
                {
                    winMuseIndex.Add(i);
                }
            }

            // Winners start glowing only once the losers' rise, which also lasts animationTime, is
            // over.
            yield return new WaitForSeconds(this.animationTime);
            foreach (int index in winMuseIndex)
            {
                GlowAndAnimateMuse(index);
            }

            yield return new WaitForSeconds(this.glowAnimationTime);
        }

        private void MoveTheMusesAndDisappear(GameObject muse)
        {
            // Moves the muse 1.5 units above its current Y and deactivates it when the tween ends.
            LeanTween.moveLocalY(
                muse,
                muse.transform.localPosition.y + 1.5f,
                animationTime
            ).setEase(LeanTweenType.easeInBack)
            .setOnComplete(
                () => {
                muse.SetActive(false);
            });
        }

        private void GlowAndAnimateMuse(int targetInput)
        {
            int target = targetInput;
            GameObject glow = muses[target].transform.Find("Glow").gameObject;
            BonusManager.soundClip.museAppear.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
            // Once the glow has faded in, the muse is hidden, its animator gets the show trigger
            // and the winning sound plays with DuckAll, unlike the DoNotDuck sounds before it.
            LeanTween.alpha(glow, 1.0f, glowAnimationTime)
                .setOnComplete(
                () => {
                    muses[target].SetActive(false);
                    Animator museAnimator = museAnimators[target].GetComponent<Animator>();
                    museAnimator.SetTrigger("show");
                    BonusManager.soundClip.winningSound.PlaySfx(null, SoundDuckingSetting.DuckAll);
                }
            );
        }
    }
}
