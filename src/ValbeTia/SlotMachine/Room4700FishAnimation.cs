/*
 * Animates a fish crossing the reels over one to three rows. AnimateFish queues the active rows in
 * a nested Fish object, sometimes in reverse order. A coroutine then sends the fish alternately
 * rightward and leftward, one 2-second pass per row. Each pass moves fishAppear and the water
 * splashes to that row's height, starts a wobble tween and a splash sound, and asks the spin
 * manager to play the wild appear for the row. The return value tells the caller how long to wait.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room4700FishAnimation : MonoBehaviour
    {
        public UnityArmatureComponent fishAlpha;
        public UnityArmatureComponent fish;

        public GameObject waterSplashLeft;
        public GameObject waterSplashRight;

        [SerializeField]
        private GameObject fishAppear;
        [SerializeField]
        private GameObject fishObject;
        /// <summary>
        /// posLeft and posRight are the local x values where each crossing starts and ends. The two
        /// directions use them in opposite order.
        /// </summary>
        [SerializeField]
        private float posLeft = -1200;
        [SerializeField]
        private float posRight = 1200;

        /// <summary>
        /// These heights must equal the values in Fish.positionIndex, because DefineRow compares
        /// floats for exact equality.
        /// </summary>
        private float fishAppearPosY1 = 300;
        private float fishAppearPosY2 = 150;
        private float fishAppearPosY3 = 0;

        /// <summary>
        /// These splash heights pair one-to-one with the fishAppear heights above inside DefineRow.
        /// </summary>
        private float waterSplashPosY1 = 288;
        private float waterSplashPosY2 = 75;
        private float waterSplashPosY3 = -140;
        

        /// <summary>
        /// These hold the LeanTween ids of the ping-pong wobble loops. A value of 0 means no loop
        /// has started, and CleanWaterSplash checks for that.
        /// </summary>
        private int tweenLeft;
        private int tweenRight;

        private  Room4700AudioManager audioManager;
        private Room4700SpinManager spinManager;

        private class Fish
        {
            /// <summary>
            /// The heights are queued in the order Swim is called. isLeft flips after each pass, so
            /// the first pass always goes rightward.
            /// </summary>
            private List<float> swimPositionList;
            private Room4700FishAnimation fishAnim;
            private bool isLeft = true;
            /// <summary>
            /// Row 0 maps to 300, row 1 to 150 and row 2 to 0. Any row outside 0 to 2 throws.
            /// </summary>
            private float[] positionIndex = new float[]{300, 150, 0};

            public Fish(Room4700FishAnimation fish)
            {
                fishAnim = fish;
                swimPositionList = new List<float>();
            }

            public void Swim(int row)
            {
                swimPositionList.Add(positionIndex[row]);
            }

            public IEnumerator StartSwimming()
            {
                foreach (float position in swimPositionList)
                {
                    if (isLeft)
                    {
                        fishAnim.FishMoveRight(position);
                    }
                    else
                    {
                        fishAnim.FishMoveLeft(position);
                    }
                    isLeft = !isLeft;
                    //Waiting time
                    yield return new WaitForSeconds(2);
                }
            }
        }

        private void Awake()
        {
            audioManager = FindObjectOfType<Room4700AudioManager>();
            spinManager = FindObjectOfType<Room4700SpinManager>();
            // The tween ids are still 0 here, so this only hides both splashes.
            CleanWaterSplash();
        }

        private void Start()
        {
            fishAlpha.unityData.dataName = "fish_swimming_alpha";
            fish.unityData.dataName = "fish_swimming";
        }

        public float AnimateFish(int totalRow, bool row1, bool row2, bool row3)
        {
            float waitTime = 2f;
            Fish fish = new Fish(this);
            if(totalRow > 1)
            {
                // One row takes one 2-second pass. With two or three rows the caller waits 6
                // seconds, which covers up to three passes.
                waitTime = 6.0f;
            }
           this.fish.animation.Play("idle", -1);
           this.fishAlpha.animation.Play("idle", -1);

            List<bool> isRowActiveList;

            isRowActiveList = new List<bool>() {row1, row2, row3};
            // The integer Random.Range excludes its upper bound, so this returns 0 or 1, and the
            // rows are reversed about half the time.
            int randomIndex = Random.Range(0, 2);
            if(randomIndex > 0)
            {
                isRowActiveList = new List<bool>() {row1, row2, row3};
            }
            else
            {
                 isRowActiveList = new List<bool>() {row3, row2, row1};
            }
            // For example, with row1 and row3 active and randomIndex 0, the list is {row3, row2,
            // row1}. i=0 queues Swim(2) at height 0 first, then i=2 queues Swim(0) at height 300.
            for(int i = 0; i < isRowActiveList.Count; i++)
            {
                if(isRowActiveList[i])
                {
                    // The index is mapped back to the original row so reversing only changes
                    // the order, not the height each row swims at.
                    fish.Swim(randomIndex > 0 ? i : isRowActiveList.Count - 1 - i);
                }
            }

            // The coroutine runs on this component, and the method returns right away with the
            // wait time.
            StartCoroutine(fish.StartSwimming());

            return waitTime;
        }

        private void SetFishPosition(float pos)
        {
            fishAppear.transform.localPosition = new Vector3(fishAppear.transform.localPosition.x, pos, fishAppear.transform.localPosition.z);
        }

        private void SetWaterSplashPosY(float posY)
        {
             waterSplashLeft.transform.localPosition = new Vector3(waterSplashLeft.transform.localPosition.x, posY, waterSplashLeft.transform.localPosition.z);
             waterSplashRight.transform.localPosition = new Vector3(waterSplashRight.transform.localPosition.x, posY, waterSplashRight.transform.localPosition.z);
        }

        /// <summary>
        /// DefineRow numbers rows in the opposite order to Fish.positionIndex. Height 300, which
        /// Swim(0) queues, returns 2, and 150 returns 1. Any other height, including 0, returns 0
        /// and uses the lowest splash height.
        /// </summary>
        private int DefineRow(float pos)
        {
            int rowPos = 0;
            if(pos == fishAppearPosY1)
            {
                SetWaterSplashPosY(waterSplashPosY1);
                return rowPos = 2;
            }
            else if(pos == fishAppearPosY2)
            {
                SetWaterSplashPosY(waterSplashPosY2);
                return rowPos = 1;
            }
            SetWaterSplashPosY(waterSplashPosY3);
            return rowPos = 0;
        }
        private void FishMoveRight(float posY)
        {
            // This cancels the previous pass's wobble loop before a new one starts, so the loops
            // never stack.
            CleanWaterSplash();

            SetFishPosition(posY);
            waterSplashLeft.SetActive(true);
            int row = DefineRow(posY);

            // The row number from DefineRow, not the original Swim index, is what the spin manager
            // receives.
            StartCoroutine(spinManager.PlayWildAppearObject(row));

            fishObject.transform.localRotation = new Quaternion(0,0,0,fishObject.transform.localRotation.w);
            fishObject.transform.localPosition = new Vector3(posLeft, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z);

            LeanTween.moveLocal(fishObject, new Vector3(posRight, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z), 2.0f);
            audioManager.PlaySfx(audioManager.splash1);

            // The fish rocks between its current angle and -30 degrees every 0.2 seconds until the
            // next pass cancels it.
            tweenRight = LeanTween.rotateZ(fishObject, -30, 0.2f).setLoopPingPong().id;

            // The splash at the far side appears at 1.8 seconds, just before the 2-second move
            // ends.
            LeanTween.delayedCall(gameObject, 1.8f, ()=>
                {
                    waterSplashRight.SetActive(true);
                });
        }

        private void FishMoveLeft(float posY)
        {
            CleanWaterSplash();
            SetFishPosition(posY);

            int row = DefineRow(posY);

            // Passing true marks this as the leftward crossing for the wild appear effect.
            StartCoroutine(spinManager.PlayWildAppearObject(row, true));
            
            waterSplashRight.SetActive(true);

            fishObject.transform.localRotation = new Quaternion(0,180,-30,fishObject.transform.localRotation.w);
            fishObject.transform.localPosition = new Vector3(posRight, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z);

            LeanTween.moveLocal(fishObject, new Vector3(posLeft, fishObject.transform.localPosition.y, fishObject.transform.localPosition.z), 2.0f);
            audioManager.PlaySfx(audioManager.splash2);

            tweenLeft = LeanTween.rotateZ(fishObject, -70, 0.2f).setLoopPingPong().id;

            LeanTween.delayedCall(gameObject, 1.8f, ()=>
                {
                    waterSplashLeft.SetActive(true);
                });
        }

        /// <summary>
        /// This is called at the start of every pass and in Awake, so only the current pass's
        /// splashes are visible.
        /// </summary>
        private void CleanWaterSplash()
        {
            if(tweenLeft != 0) LeanTween.cancel(tweenLeft);
            if(tweenRight != 0) LeanTween.cancel(tweenRight);

            waterSplashLeft.SetActive(false);
            waterSplashRight.SetActive(false);
        }
       
    }
}
