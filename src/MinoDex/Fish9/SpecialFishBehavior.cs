// Joined from MinoDex.Fish5.SpecialFishBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish9.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9 {
    /// <summary>
    /// Runs a chain of special fish units: AnimateFish spawns them one by one from the fishTypeList
    /// and fishPosList queues, and Update ends the show with AllDie once the queue is empty,
    /// reporting the total payout to the gun.
    /// </summary>
    public class SpecialFishBehavior : MonoBehaviour {
        [System.Serializable]
        public class FishType {
            public GameObject prefab;
            public int fishType;
        }
        public FishType[] fishType;
        public GameObject testPrefab;
        public List<int> fishTypeList = new List<int>();
        public List<Vector3> fishPosList = new List<Vector3>();
        public List<int> fishPayout = new List<int>();
        public float fishTimeCount;
        public GameObject currentFish;
        public bool isMoving = false;
        public GameObject laserEffect;
        public int fishCount=0;
        public Vector3 gunPos;
        public PoolView pv;
        public GunView gv;

        public List<GameObject> spawnFishList2 = new List<GameObject>();
        public int total=0;
        public GameObject coin;
        public Vector3 coinPos;
        public int specialEffectType = 1;

        public float destroyTimer = 0; // 혹시 모를 버그 대응을 위해

        public bool isPlayer = false;

        public bool allDie = false;

        void Start() {

        }

        void Update() {
            if (isMoving || spawnFishList2.Count > 0) {
                fishTimeCount += Time.deltaTime;
                // The 13 s count runs only while units are moving or spawned, and the finish needs
                // the queue empty and no unit moving; with a specialEffectType other than 1 or 2
                // nothing is reported.
                if (fishTimeCount >= 13.0f && fishTypeList.Count == 0 && !isMoving && !allDie) {
                    AllDie();
                    if (specialEffectType == 1) {
                        // OnFinishSpecialFish runs only once, because this branch is skipped
                        // after allDie is set.
                        gv.OnFinishSpecialFish(total);
                    } else if (specialEffectType == 2) {
                        gv.OnFinishSpecialFish2(total);
                    }
                }
            }

            // This timer runs from the first frame regardless of state, so after 20 s the gun is
            // reset and the object removed even mid-show.
            destroyTimer += Time.deltaTime;
            if (destroyTimer >= 20f) { // 혹시 모를 버그 대응을 위해
                gv.ResetGunAfterSpecial();
                Destroy(gameObject);
            }

        }

        public void AllDie() {
            if (allDie) {
                return;
            }
            allDie = true;
            isMoving = false;
            // Payouts pair with spawned units by index, so fishPayout needs at least as many
            // entries as spawnFishList2; every payout is added to total before the finish callback
            // reads it.
            for (int i = 0; i < spawnFishList2.Count; i++) {
                // Each unit gets the shared coin prefab before its death animation plays with its
                // payout.
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);
                total += fishPayout[i];
            }
            PlayWinSfx();
            // The object, and the units parented under it, are destroyed 4 s later.
            Destroy(gameObject, 4.0f);
        }

        public void AnimateFish() {
            if (isMoving) {
                return;
            }
            if (fishTypeList.Count == 0) {
                isMoving = false;
                return;
            } 
            // fishCount is incremented before spawning, so units are numbered from 1 in spawn
            // order.
            fishCount += 1;
            isMoving = true;
            GameObject fish = null;
            // When several entries share the queued type the last one wins; with no match fish
            // stays null.
            for (int i = 0; i < fishType.Length; i++) {
                if (fishTypeList[0] == fishType[i].fishType) {
                    fish = fishType[i].prefab;
                }
            }

            // Only the first unit heads for gunPos by itself; after 1 s it gets effect 2, isMoving
            // is cleared and AnimateFish runs again for the next queued fish.
            if(currentFish == null) {
                GameObject tempFishPrefab = Instantiate(fish, gameObject.transform);

                tempFishPrefab.transform.position = fishPosList[0];
                spawnFishList2.Add(tempFishPrefab);
                currentFish = tempFishPrefab;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
                if (specialEffectType == 1) {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(1);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move(gunPos);
                } else {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(0);
                    currentFish.GetComponent<SpecialFishUnitBehavior>().Move2(gunPos);
                }
                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
                LeanTween.delayedCall(gameObject, 1.0f, () => {
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);
                    isMoving = false;
                    AnimateFish();
                });
            } else {
                // Later units follow the current fish (type 1) or head for gunPos (type 2); this
                // branch leaves isMoving true, so further calls return early until it is cleared.
                GameObject tempFishPrefab = Instantiate(fish, gameObject.transform);

                tempFishPrefab.transform.position = fishPosList[0];
                tempFishPrefab.GetComponent<SpecialFishUnitBehavior>().SetParent(this);
                if (specialEffectType == 1) {
                    tempFishPrefab.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);
                } else {
                    tempFishPrefab.GetComponent<SpecialFishUnitBehavior>().Move2(gunPos);
                    // The position overload leaves the unit unmarked, so it is marked here for its
                    // trigger to spawn the next fish.
                    tempFishPrefab.GetComponent<SpecialFishUnitBehavior>().isMoving = true;
                }
                spawnFishList2.Add(tempFishPrefab);
                currentFish = tempFishPrefab;
                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = coinPos;
                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }
            
            // Both queues are popped together, so they must stay the same length.
            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);
        }

        public void playSfx() {
            if (!isPlayer) {
                return;
            }
            FishSfxController findSfx = FindObjectOfType<FishSfxController>();
            if (findSfx != null) {
                if (specialEffectType == 1) {
                    findSfx.PlaySpecialFish();
                } else {
                    findSfx.PlaySpecialFish2();
                }
            }
        }

        public void PlayWinSfx() {
            if (!isPlayer) {
                return;
            }
            FishSfxController findSfx = FindObjectOfType<FishSfxController>();
            if (findSfx != null) {
                findSfx.PlaySpecialFishWin();
            }
        }

        



    }

}
