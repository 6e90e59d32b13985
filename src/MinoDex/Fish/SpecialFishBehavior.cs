/*
 * Plays a timed special-fish sequence and pays it out. AnimateFish takes the front of the parallel
 * fishTypeList and fishPosList queues, spawns the matching prefab as a child at that position, and
 * sends it toward gunPos or after the previous unit (currentFish). Update counts time once a unit
 * is moving or spawned; when 13 seconds have passed and the queue is empty, AllDie plays every
 * unit's death with its payout and the sum goes to the GunView. Separately, 20 seconds after the
 * first Update, the gun is reset and the object destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace MinoDex.Fish
{
    public class SpecialFishBehavior : MonoBehaviour
    {
        /// <summary>
        /// Pairs a type id with its prefab; AnimateFish matches these ids against the entries of
        /// fishTypeList.
        /// </summary>
        [System.Serializable]
        public class FishType
        {
            public GameObject prefab;
            public int fishType;
        }

        public FishType[] fishType;
        public GameObject testPrefab;

        /// <summary>
        /// Consumed from the front, one entry per spawn, in step with fishPosList, so both lists
        /// need the same length.
        /// </summary>
        public List<int> fishTypeList = new List<int>();
        public List<Vector3> fishPosList = new List<Vector3>();
        public float fishTimeCount;

        public GameObject currentFish;
        public bool isMoving;
        public GameObject laserEffect;
        public int fishCount;
        /// <summary>
        /// A value of 1 chains each unit behind the previous one and reports through
        /// OnFinishSpecialFish; any other value uses Move2, and only 2 reports at all, through
        /// OnFinishSpecialFish2.
        /// </summary>
        public int specialEffectType = 1;
        public Vector3 gunPos;
        /// <summary>
        /// Indexed in parallel with spawnFishList2, so it needs at least one entry per spawned
        /// unit.
        /// </summary>
        public List<int> fishPayout = new List<int>();
        public List<GameObject> spawnFishList2 = new List<GameObject>();
        public PoolView pv;
        public GunView gv;
        public int total;

        public GameObject coin;
        public Vector3 coinPos;

        /// <summary>
        /// Grows every frame from the first Update, whatever the sequence state, unlike
        /// fishTimeCount.
        /// </summary>
        public float destroyTimer;
        public bool isPlayer;

        public bool allDie;
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (isMoving || spawnFishList2.Count > 0)
            {
                fishTimeCount += Time.deltaTime;
                // fishTimeCount only grows while a unit exists or is moving, so the 13 seconds
                // count from the first spawn, not from creation.
                if (fishTimeCount >= 13f && fishTypeList.Count == 0 && !isMoving && !allDie)
                {
                    // AllDie sets allDie, so Update reaches this only once.
                    AllDie();
                    if (specialEffectType == 1)
                    {
                        gv.OnFinishSpecialFish(total);
                    }
                    else if (specialEffectType == 2)
                    {
                        gv.OnFinishSpecialFish2(total);
                    }
                }
            }

            // If AllDie's four-second delayed Destroy lands first, this reset never runs.
            destroyTimer += Time.deltaTime;
            if (destroyTimer >= 20f)
            {
                gv.ResetGunAfterSpecial();
                Destroy(gameObject);
            }
            
        }

        public void AllDie()
        {
            // The guard lets both Update and outside callers invoke AllDie without paying out
            // twice.
            if (allDie)
            {
                return;
            }
            allDie = true;
            isMoving = false;

            for (int a = 0; a < spawnFishList2.Count; a++)
            {
                spawnFishList2[a].GetComponent<SpecialFishUnitBehavior>().coin = coin;
                spawnFishList2[a].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[a]);
                // For example, payouts 10, 20 and 30 give a total of 60, which Update then passes
                // to the GunView.
                total += fishPayout[a];
            }

            PlayWinSfx();
            // The delay gives the death animations four seconds before this object and its
            // instantiated children go away.
            Destroy(gameObject, 4f);
        }

        public void AnimateFish()
        {
            // Blocks a second spawn while one is still in flight.
            if (isMoving)
            {
                return;
            }

            if (fishTypeList.Count <= 0)
            {
                isMoving = false;
                return;
            }

            fishCount++;
            isMoving = true;

            GameObject prefab = null;
            // The loop has no break, so if two entries share an id the last one wins.
            for (int a = 0; a < fishType.Length; a++)
            {
                if (fishTypeList[0] == fishType[a].fishType)
                {
                    prefab = fishType[a].prefab;
                }
            }

            // The first unit is aimed at gunPos and starts the chain; later units take the other
            // branch.
            if (currentFish == null)
            {
                GameObject fish = GameObject.Instantiate(prefab, gameObject.transform);
                fish.transform.position = fishPosList[0];
                spawnFishList2.Add(fish);
                currentFish = fish;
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
                // After one second this clears isMoving and calls AnimateFish again, which spawns
                // the second unit.
                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                    isMoving = false;
                    AnimateFish();
                });
            }
            else
            {
                // isMoving stays true after this branch, so further AnimateFish calls return at
                // once until isMoving is set false.
                GameObject fish = GameObject.Instantiate(prefab, gameObject.transform);
                fish.transform.position = fishPosList[0];
                fish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
                if (specialEffectType == 1)
                {
                    // With type 1 the unit follows the previous unit's object instead of a fixed
                    // point.
                    fish.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
                }
                else
                {
                    fish.GetComponent<SpecialFishUnitBehavior>().Move2(gunPos);
                    // The position overload leaves the unit unmarked, so it is marked here for its
                    // trigger to spawn the next fish.
                    fish.GetComponent<SpecialFishUnitBehavior>().isMoving = true;
                }

                spawnFishList2.Add(fish);
                currentFish = fish;
                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }

            // Removing both fronts only after the spawn keeps type and position lists aligned for
            // the next call.
            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);
        }

        public void playSfx()
        {
            // Only the local player's instance makes sound; FindObjectOfType searches the scene on
            // every call.
            if(isPlayer == false)
            {
                return;
            }
            FishSfxController sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
                sfx.PlaySpecialFish();
        }

        public void PlayWinSfx()
        {
            if (isPlayer == false)
            {
                return;
            }
            FishSfxController sfx = FindObjectOfType<FishSfxController>();
            if (sfx != null)
                sfx.PlaySpecialFishWin();
        }
    }
}
