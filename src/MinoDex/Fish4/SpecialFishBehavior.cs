/*
 * Runs one special-fish sequence. AnimateFish turns queued fish types and positions into spawned
 * fish one at a time: the first heads toward gunPos and each later one follows the fish spawned
 * before it. Update counts time while fish are moving or spawned. Once 13 seconds have passed with
 * the queue empty and nothing moving, AllDie plays each spawned fish's death with its matching
 * payout, sums those payouts into total, and the total is reported to the gun view. A separate
 * 20-second timer resets the gun and destroys the object, and AllDie also schedules destruction 4
 * seconds after it runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Fish4
{
    public class SpecialFishBehavior : MonoBehaviour
    {
        /// <summary>
        /// Queue of fish type ids still to spawn. AnimateFish reads and removes index 0, in step
        /// with fishPosList.
        /// </summary>
        public List<int> fishTypeList = new List<int>();
        
        /// <summary>
        /// Spawn positions, consumed from the front in parallel with fishTypeList, so the two lists
        /// are expected to stay the same length.
        /// </summary>
        public List<Vector3> fishPosList = new List<Vector3>();

        /// <summary>
        /// Payouts matched by index to spawnFishList2 in spawn order. AllDie reads fishPayout[i]
        /// for every spawned fish, so it needs at least as many entries as there are spawned fish.
        /// </summary>
        public List<int> fishPayout = new List<int>();

        /// <summary>
        /// Every fish spawned so far, in spawn order. While this list is non-empty, Update's
        /// 13-second count keeps running.
        /// </summary>
        public List<GameObject> spawnFishList2 = new List<GameObject>();

        [System.Serializable]
        public class FishType
        {
            public GameObject prefab;
            public int fishType;
        }

        /// <summary>
        /// Lookup table from type id to prefab. When several entries share an id, the last matching
        /// entry wins.
        /// </summary>
        public FishType[] fishType;

        public GameObject testPrefab;

        public float fishTimeCount;

        public GameObject currentFish;

        public bool isMoving;

        public GameObject laserEffect;

        /// <summary>
        /// Incremented before each spawn, so the first fish gets number 1 through SetNumber.
        /// </summary>
        public int fishCount;

        public Vector3 gunPos;

        public PoolView pv;

        public GunView gv;

        public int total;

        public GameObject coin;

        public Vector3 coinPos;

        public float destroyTimer;

        /// <summary>
        /// A value of 1 selects the Move path with a one-second step. Any other value takes the
        /// Move2 path, but only 2 gets a follow-up spawn call and a finish report.
        /// </summary>
        public int specialEffectType = 1;

        public bool isPlayer;

        public bool allDie = false;

        void Start()
        {

        }


        void Update()
        {
            if (isMoving == true || spawnFishList2.Count > 0)
            {
                // Accumulates only while something is moving or has been spawned, so idle time
                // before the first spawn is not counted.
                fishTimeCount += Time.deltaTime;
                if (fishTimeCount >= 13)
                {
                    // The allDie check stops the finish report from being sent again on later
                    // frames, because AllDie sets that flag.
                    if (fishTypeList.Count == 0 && isMoving == false && allDie == false)
                    {
                        AllDie();
                        if (specialEffectType == 1)
                        {
                            // Called after AllDie, so total already holds the summed payouts.
                            gv.OnFinishSpecialFish(total);
                        }
                        else if (specialEffectType == 2)
                        {
                            gv.OnFinishSpecialFish2(total);
                        }
                    }
                }
            }

            // Runs every frame regardless of state. At 20 seconds it ends the sequence even if
            // AllDie never ran.
            destroyTimer += Time.deltaTime;

            if (destroyTimer >= 20)
            {
                gv.ResetGunAfterSpecial();
                Destroy(gameObject);
            }
        }

        public void AllDie()
        {
            if (allDie == true)
            {
                return;
            }
            allDie = true;
            isMoving = false;
               // Example: payouts 10, 20 and 5 for three spawned fish give a total of 35. Each
               // fish receives the coin prefab before its death animation starts.
               for (int i = 0; i < spawnFishList2.Count; i++)
               {
                   spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
                   spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);
                   total += fishPayout[i];
               }

            PlayWinSfx();

            Destroy(gameObject, 4);
        }

        public void AnimateFish()
        {
            // Only one spawn step runs at a time. The delayed calls below are what clear isMoving.
            if (isMoving == true)
            {
                return;
            }

            if (fishTypeList.Count == 0)
            {
                isMoving = false;
                return;
            }

            fishCount++;

            isMoving = true;
            GameObject temp = null;

            for (int i = 0; i < fishType.Length; i++)
            {
                if (fishTypeList[0] == fishType[i].fishType)
                {
                    temp = fishType[i].prefab;
                }
            }

            // The first fish heads for gunPos and schedules the next step. For type 1 this happens
            // after 1 second and also switches that fish to effect 2; for type 2 it happens after
            // 0.2 seconds. Each delayed call clears isMoving and re-enters AnimateFish.
            if (currentFish == null)
            {
                GameObject newFish = Instantiate(temp, gameObject.transform);
                newFish.transform.position = fishPosList[0];
                spawnFishList2.Add(newFish);
                currentFish = newFish;

                currentFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

                if (specialEffectType == 1)
                {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(1);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move(gunPos);
                }
                else
                {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(0);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move2(gunPos);
                }

                

                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);

                if (specialEffectType == 1)
                {
                        LeanTween.delayedCall(gameObject, 1f, () => {
                            currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                            isMoving = false;
                            AnimateFish();
                        });
                }
                else if (specialEffectType == 2)
                {
                    LeanTween.delayedCall(gameObject, 0.2f, () => {
                        isMoving = false;
                        AnimateFish();
                    });
                }
            }
            else
            {
                // Later fish follow the previous fish instead of the gun, forming a chain. This
                // branch schedules no follow-up call, so isMoving is still true when it returns.
                GameObject newFish = Instantiate(temp, gameObject.transform);
                newFish.transform.position = fishPosList[0];
                newFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

                if (specialEffectType == 1)
                {
                    newFish.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
                }
                else
                {
                    newFish.GetComponent<SpecialFishUnitBehavior>().Move2(currentFish);
                }

                spawnFishList2.Add(newFish);
                currentFish = newFish;

                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }

            // Removing the heads of both queues here keeps types and positions aligned for the
            // next call.
            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);
        }

        public void playSfx()
        {
            if (isPlayer)
            {
                // Looks up the sound controller on every call. Nothing plays if none exists or if
                // this sequence does not belong to the player.
                FishSfxController sfx = GameObject.FindObjectOfType<FishSfxController>();
                if (sfx != null)
                {
                    sfx.PlaySpecialFish();
                }
            }
        }

        public void PlayWinSfx()
        {
            if (isPlayer)
            {
                FishSfxController sfx = GameObject.FindObjectOfType<FishSfxController>();
                if (sfx != null)
                {
                    sfx.PlaySpecialFishWin();
                }
            }
        }
    }
}
