/*
 * Runs a jackpot minigame. InitializeJackpot finishes at once for an invalid request; otherwise it
 * stores the result, starts the background music and shows the game. Start spawns a FuDai every
 * second for 50 repeats. Each one is placed at a random height, pushed left by a constant force
 * and rocked by a looping shake tween. FixedUpdate lets a dragged touch set the player's y,
 * clamped to -2..3. OnTriggerExit2D moves departing clouds back with a new height and scale and
 * destroys departing bags.
 */
using System;
using ValbeTia.SlotMachine.Game;
using UnityEngine;

public class Room800JPGameController : JackpotGameManager
{
    public GameObject player;
    GameObject currentPrize;

    [Header("Instantiate FuDai")]
    [Tooltip("Spawns FuDai")]
    public GameObject fuDai;
    public GameObject spawnContainer;
    public Vector2 minMaxSpawnPointPositionY;

    [Header("Instantiate Cloud")]
    [Tooltip("Spawns Clouds")]
    public GameObject[] clouds;
    public GameObject spawnCloudContainer;
    public Vector2 minMaxSpawnCloudPointPositionY;

    public float fuDaiForce = 5.0f;
    public float cloudForce = 5.0f;

    //possible reusable variable for all shakes
    float jumpIter = .95f * 10.0f;

    public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
    {
        // A type of -1 or a non-positive amount skips the game, but the callback still runs so the
        // caller can continue.
        if (jackpotType == -1 || jackpotWinAmount <= 0)
        {
            if (onFinishedAction != null)
            {
                onFinishedAction();
            }
            return;
        }

        SoundManager.Play(jackpotBgm, true);
        SoundManager.SetVolumeMusic(100);

        this.jackpotType = jackpotType;
        this.jackpotWinAmount = jackpotWinAmount;
        onCompleteAction = onFinishedAction;

        PrepareJackpotGame(jackpotType, 20, 5);

        jackpotBackground.SetActive(true);
        jackpotGame.SetActive(true);
    }


    // Run physics code in this method to ensure return result stays consistent
    void FixedUpdate()
    {
        // Player Movement Controller Touch based
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 curPlayerPos = new Vector3(0.0f, mousePos.y, 0.0f);                
                // Example: a drag mapped to world y 4.5 clamps to 3, while x and z are forced to
                // 0.
                float clampY = Mathf.Clamp(curPlayerPos.y, -2f, 3f);
                curPlayerPos = new Vector3(curPlayerPos.x, clampY, curPlayerPos.z);

                // For a none physics movement.
                player.GetComponent<Rigidbody2D>().MovePosition(curPlayerPos);
            }
        }
    }

	void Start()
    {
        // The repeat count of 50 caps the spawns at one per second for fifty seconds.
        LeanTween.delayedCall(1.0f, () => 
        {
           SpawnPrize();
        }).setRepeat(50);

        SpawnClouds();
	}

    void SpawnClouds()
    {
        foreach (GameObject cloud in clouds)
        {
            float curCloudPosY = UnityEngine.Random.Range(minMaxSpawnCloudPointPositionY.x, minMaxSpawnCloudPointPositionY.y);
            // x is read from the world position but written as a local x, so it stays put only
            // when the parent adds no offset.
            cloud.transform.localPosition = new Vector3(cloud.transform.position.x, curCloudPosY, 0);
            cloud.GetComponent<ConstantForce2D>().force = new Vector2(cloudForce, 0);
        }
    }

    void SpawnPrize()
    {
        GameObject curPrize = Instantiate(fuDai, spawnContainer.transform.localPosition, Quaternion.identity);
        Vector3 vect = spawnContainer.GetComponent<Transform>().localPosition;
        
        vect.y = UnityEngine.Random.Range(minMaxSpawnPointPositionY.x, minMaxSpawnPointPositionY.y);

        curPrize.transform.SetParent(spawnContainer.transform);

        curPrize.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
        curPrize.GetComponent<Transform>().localPosition = vect;
        MovePrize(curPrize);
    }

    void MovePrize(GameObject curPrize)
    {
        // The constant force keeps accelerating the bag leftward each physics step instead of
        // giving it a fixed speed.
        curPrize.AddComponent<ConstantForce2D>().force = new Vector2(-fuDaiForce, 0);

        ShakePrize(curPrize);
    }

    void ShakePrize(GameObject curPrize)
    {
        float jumpPower = Mathf.PerlinNoise(jumpIter, 0) * 10;
        float toBy = jumpPower * .2f;
        float time = .42f;
        // easeShake with a clamped loop and repeat -1 rocks the bag around its local x axis for as
        // long as it exists.
        LeanTween.rotateAroundLocal(curPrize, Vector3.right, toBy, time).setEase(LeanTweenType.easeShake).setLoopClamp().setRepeat(-1);
    }

    void OnTriggerExit2D(Collider2D target)
    {
        Debug.Log("on trigger exit being called");
        // Objects are told apart by name prefix; clones take the prefab's name, so the FuDai
        // prefab's name must start with FuDai.
        if (target.name.StartsWith("cloud"))
        {
            //Clouds exit the field
            Vector3 vect = target.gameObject.transform.localPosition;

            vect.y = UnityEngine.Random.Range(minMaxSpawnCloudPointPositionY.x, minMaxSpawnCloudPointPositionY.y);
            // Clouds restart at local x 0 with a new random height and a scale between 1 and 1.3.
            target.gameObject.transform.localPosition = new Vector3(0, vect.y, 0);
            target.gameObject.transform.localScale = Vector3.one * (UnityEngine.Random.Range(1, 1.3f));
        }
        else if (target.name.StartsWith("FuDai"))
        {
            Destroy(target.gameObject);
        }
    }
}
