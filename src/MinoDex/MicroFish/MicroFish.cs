/*
 * Runs a timed chain of special fish. Queued types and positions become prefab instances one at a
 * time, and each new fish flies toward the previous one. When the queue is empty and no fish is
 * moving, every spawned fish dies at once and their payouts are summed for the gun view.
 * AnimateFish starts the chain, and SpecialFishUnitBehavior calls it again when a moving fish
 * touches another, while Update ends the round by time. ShakeCamera shakes the camera and one
 * object with looping LeanTween moves and then restores their positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class SpecialFishBehavior : MonoBehaviour
    {
        [System.Serializable]
        public class FishType
        {
            public GameObject prefab;
            public int fishType;
        }

        /// <summary>
        /// Lookup table from a type number to its prefab; AnimateFish scans all of it, and if
        /// several entries share a number the last one wins.
        /// </summary>
        public FishType[] fishType;

        public GameObject testPrefab;

        /// <summary>
        /// Counts seconds only while the chain is moving or has spawned fish; reaching 13 with an
        /// empty queue and nothing moving ends the round.
        /// </summary>
        public float fishTimeCount = 0f;


        private void Start()
        {

        }

        private void Update()
        {
            if (isMoving || spawnFishList2.Count > 0)
            {
                fishTimeCount += Time.deltaTime;

                // The allDie check lets this branch run once, since AllDie sets it, and total is
                // read only after AllDie has added every payout.
                if (fishTimeCount >= 13 && fishTypeList.Count == 0 && !isMoving && !allDie)
                {
                    AllDie();

                    gv.OnFinishSpecialFish(total);
                }
            }

            // Runs every frame whatever the chain state, so after 20 accumulated seconds the gun
            // is reset and this object removed even if the round never finished.
            destroyTimer += Time.deltaTime;

            if (destroyTimer >= 20f)
            {
                gv.ResetGunAfterSpecial();

                Destroy(gameObject);
            }
        }

        public GameObject currentFish;
        /// <summary>
        /// fishTypeList and fishPosList are parallel queues consumed from the front; fishPayout is
        /// read by index against spawnFishList2, so entry i must belong to the i-th spawned fish.
        /// </summary>
        public List<int> fishTypeList = new List<int>();
        public List<Vector3> fishPosList = new List<Vector3>();
        public List<int> fishPayout = new List<int>();
        public List<GameObject> spawnFishList2 = new List<GameObject>();

        /// <summary>
        /// Repeated calls return early; each fish gets the coin prefab before its death animation
        /// starts, because that animation spawns coins from it.
        /// </summary>
        public void AllDie()
        {
            if (allDie)
                return;

            allDie = true;

            isMoving = false;

            for (int i = 0; i < spawnFishList2.Count; i++)
            {
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().coin = coin;
                spawnFishList2[i].GetComponent<SpecialFishUnitBehavior>().PlayDeathAnimation(fishPayout[i]);

                // Example: payouts 10, 20 and 5 give total 35, which Update then passes to
                // OnFinishSpecialFish.
                total += fishPayout[i];                
            }

            PlayWinSfx();

            Destroy(gameObject, 4f);
        }

        public bool isMoving;
        public GameObject laserEffect;
        public int fishCount;

        /// <summary>
        /// Returns at once while a fish is travelling, so each call spawns at most one fish; the
        /// next call comes from the one-second callback for the first fish or from a unit's trigger
        /// for later ones.
        /// </summary>
        public void AnimateFish()
        {
            if (isMoving)
                return;

            if (fishTypeList.Count == 0)
            {
                isMoving = false;

                return;
            }

            // Numbers fish 1, 2, 3 in spawn order; each fish shows its number via SetNumber.
            fishCount += 1;
            isMoving = true;

            GameObject targetPrefab = null;

            for (int i = 0; i < fishType.Length; i++)
            {
                if (fishTypeList[0] == fishType[i].fishType)
                {
                    targetPrefab = fishType[i].prefab;
                }
            }

            // The first fish flies to gunPos over one second, then switches to the second effect
            // and clears isMoving so the recursive call can spawn the next fish.
            if (currentFish == null)
            {
                //first fish.

                GameObject tempFish = Instantiate(targetPrefab, gameObject.transform);
                tempFish.transform.position = fishPosList[0];

                spawnFishList2.Add(tempFish);

                currentFish = tempFish;

                currentFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

                //laser
                currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(1);

                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = this.coinPos;

                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);

                currentFish.GetComponent<SpecialFishUnitBehavior>().Move(gunPos);

                LeanTween.delayedCall(gameObject, 1f, () => {

                    //laser
                    currentFish.GetComponent<SpecialFishUnitBehavior>().EnableEffect(2);

                    isMoving = false;
                    AnimateFish();
                });
            }
            else
            {
                // Later fish chase the previous one, and isMoving here stays true until that
                // fish's trigger clears it; SetParent must come before Move because Move plays
                // sound through the parent.
                GameObject tempFish = Instantiate(targetPrefab, gameObject.transform);
                tempFish.transform.position = fishPosList[0];

                tempFish.GetComponent<SpecialFishUnitBehavior>().SetParent(this);

                tempFish.GetComponent<SpecialFishUnitBehavior>().Move(currentFish);

                spawnFishList2.Add(tempFish);

                currentFish = tempFish;

                currentFish.GetComponent<SpecialFishUnitBehavior>().coinPos = this.coinPos;

                currentFish.GetComponent<SpecialFishUnitBehavior>().SetNumber(fishCount);
            }

            // Both queue heads are dropped only after spawning; in the first-fish branch this
            // happens before the delayed recursion fires a second later.
            fishTypeList.RemoveAt(0);
            fishPosList.RemoveAt(0);
        }

        public Vector3 gunPos;
        public PoolView pv;
        public GunView gv;

        public int total;

        public GameObject coin;
        public Vector3 coinPos;
        public float destroyTimer;
        public bool isPlayer;

        /// <summary>
        /// Plays only for the player's own round; the controller is looked up on every call and
        /// skipped if absent.
        /// </summary>
        public void playSfx()
        {
            if (!isPlayer)
                return;

            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.PlaySpecialFish();
            }
        }

        public void PlayWinSfx()
        {
            if (!isPlayer)
                return;

            FishSfxController sfxController = FindObjectOfType<FishSfxController>();
            if (sfxController != null)
            {
                sfxController.PlaySpecialFishWin();
            }

        }

        public bool allDie;
    }
}

/// <summary>
/// Start must run before Reset so that obj1's starting local position is known.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public GameObject camera1;
    public GameObject obj1;
    public float time;
    public int count;
    private Vector3 objOriginPos;
    private Vector3 objOriginPos2;

    public void Start()
    {

        objOriginPos = obj1.transform.localPosition;
    }

    public void Shake()
    {
        if (camera1 == null)
        {
            camera1 = FindObjectOfType<Camera>().gameObject;
        }
        LeanTween
          .moveLocal(camera1, new Vector3(0.2f, 0.2f, -100), time)
          .setLoopCount(count);

        LeanTween
          .moveLocal(obj1, new Vector3(10, 10, 0), time)
          .setLoopCount(count);

        // Example: time 0.1 and count 5 restore positions at 0.55 seconds, just after the loops
        // end.
        LeanTween.delayedCall(gameObject, time * count + 0.05f, () => {

            Reset();
        });
    }

    public void Reset()
    {
        // The camera returns to a fixed world position, while obj1 returns to the local position
        // saved in Start.
        camera1.transform.position = new Vector3(0, 0, -100);
        obj1.transform.localPosition = objOriginPos;
    }

    /// <summary>
    /// Cancelling tweens on this object also drops a pending Reset from Shake; positions are then
    /// restored at once.
    /// </summary>
    public void StopLoop()
    {
        if (camera1 != null)
            LeanTween.cancel(camera1);

        if (obj1 != null)
            LeanTween.cancel(obj1);

        if (gameObject != null)
        {
            LeanTween.cancel(gameObject);
        }

        Reset();
    }

    /// <summary>
    /// Uses a smaller offset than Shake and schedules no Reset, so StopLoop is what restores
    /// positions afterward.
    /// </summary>
    public void ShakeLoop()
    {
        if (camera1 == null)
        {
            camera1 = FindObjectOfType<Camera>().gameObject;
        }

        if (camera1 != null)
        {

            LeanTween
              .moveLocal(camera1, new Vector3(0.1f, 0.1f, -100), time)
              .setLoopCount(0);

        }

        if (obj1 != null)
        {
            LeanTween
             .moveLocal(obj1, new Vector3(5f, 5f, 0), time)
             .setLoopCount(0);
        }


    }
}
