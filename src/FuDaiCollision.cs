/*
 * Handles the catcher's trigger. When an object tagged Slot800/FuDai enters, the CaiShen face
 * changes and one of four treasure types is picked at random. Matching CaiShen and pot glows are
 * shown, a treasure of that type is spawned, and the bag is destroyed. Any trigger entry restarts
 * a 0.5 second delayed call that restores the face and hides the glows, so the effect lasts until
 * half a second after the latest entry.
 */
using UnityEngine;

public class FuDaiCollision : MonoBehaviour
{
    /// <summary>
    /// Random index from 0 to 3 shared by the glow and treasure sprite arrays, so each array needs
    /// four entries.
    /// </summary>
    int treasureType;
    /// <summary>
    /// Id of the pending reset call, kept so that the next entry can cancel it.
    /// </summary>
    int chaiShenFaceTween;
    int capturedCount;

    [Header("Instantiation Treasure")]
    [Tooltip("Spawns Treasures")]
    public GameObject treasure;
    public Sprite[] treasureSprite;
    public GameObject treasureContainer;
    public Vector2 minMaxTreasureSpawnPointPositionY;

    [Header("CaiShen Face Change")]
    [Tooltip("Change CaiShen facial expressions")]
    public GameObject caiShenFace;
    public Sprite[] playerFace;
    public GameObject sadSweat;

    [Header("CaiShen Glow Effect")]
    [Tooltip("Change CaiShen and Pot Glow Effect")]
    public GameObject caiShenGlow;
    public Sprite[] caiShenGlowType;
    public GameObject potGlow;
    public Sprite[] potGlowType;

    void Awake()
    {
        ResetCaiShenFace();
        ResetGlowEffects();
    }

	void Start()
	{

	}

    // Event on Trigger collision 
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Slot800/FuDai")
        {
            caiShenFace.transform.GetComponent<SpriteRenderer>().sprite = playerFace[1];
            sadSweat.SetActive(false);
            // Integer Range excludes 4, giving 0 to 3.
            treasureType = UnityEngine.Random.Range(0, 4);
            CreateGlowEffect(treasureType);
            SpawnPrize(treasureType);
            Debug.Log("capture count" + (capturedCount += 1));
            Destroy(col.gameObject);
        }

        // Cancelling first keeps only one reset pending, so repeated entries push the reset back.
        LeanTween.cancel(chaiShenFaceTween);
        chaiShenFaceTween = LeanTween.delayedCall(0.5f, () =>
        {
            ResetCaiShenFace();
            ResetGlowEffects();
        }).id;
    }

    void ResetCaiShenFace()
    {
        caiShenFace.transform.GetComponent<SpriteRenderer>().sprite = playerFace[0];
        sadSweat.SetActive(false);
    }

    void ResetGlowEffects()
    {
        caiShenGlow.SetActive(false);
        potGlow.SetActive(false);
    }

    void CreateGlowEffect(int type)
    {
        caiShenGlow.transform.GetComponent<SpriteRenderer>().sprite = caiShenGlowType[type];
        potGlow.transform.GetComponent<SpriteRenderer>().sprite = potGlowType[type];
        caiShenGlow.SetActive(true);
        potGlow.SetActive(true);
    }

    void SpawnPrize(int type)
    {
        // The sprite is set on the prefab itself before cloning, so the new treasure copies it.
        treasure.transform.GetComponent<SpriteRenderer>().sprite = treasureSprite[type];
        GameObject curTreasure = Instantiate(treasure, treasureContainer.transform.localPosition, Quaternion.identity);
        Vector3 vect = treasureContainer.GetComponent<Transform>().localPosition;

        // Only y is randomised within the inspector range; x and z keep the container's local
        // position.
        vect.y = UnityEngine.Random.Range(minMaxTreasureSpawnPointPositionY.x, minMaxTreasureSpawnPointPositionY.y);
        
        // Parenting first and then setting scale and local position places the clone relative to
        // the container.
        curTreasure.transform.SetParent(treasureContainer.transform);

        curTreasure.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
        curTreasure.GetComponent<Transform>().localPosition = vect;
    }
}
