/*
 * Turns mouse drags into blade hits. While the left button is held, the Rigidbody follows the
 * pointer, and the circle collider is on only when the pointer moves fast enough. Targets it
 * touches play their hit effect, and for the player's own gun their ids are queued. FixedUpdate
 * sends the queued ids to GunView.HitSlashUnit in batches, then clears the list. Without a GunView
 * the object is parked at (-15, -15) and ignores input.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MinoDex.Fish9
{
public class Fish_SlashBehavior : MonoBehaviour
{
    public GameObject currentBladeTrail;

    private bool isCutting = false;
    private Vector2 previousPosition;
    private Rigidbody2D rb;
    private Camera cam;
    private CircleCollider2D circleCollider;
    public float minCuttingVelocity = .001f;

    private float timer = 0.1f;

    //the gun 
    public int gunType;
    public int betValue;
    public GunView gv;


    //note that每0.1秒發送一次
    public List<int> hitFishList = new List<int>();
    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
        rb = GetComponent<Rigidbody2D>();
        circleCollider = GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (gv == null)
        {
            gameObject.transform.position = new Vector2(-15, -15);
            return;
        }

        if (Input.GetMouseButtonDown(0))
            StartCutting();
        else if (Input.GetMouseButtonUp(0))
            StopCutting();
        if (isCutting)
            UpdateCut();
    }

    private void UpdateCut()
    {
        Vector2 newPosition = cam.ScreenToWorldPoint(Input.mousePosition);
        rb.position = newPosition;

        // Speed here is distance times Time.deltaTime. Moving 0.5 units in a 0.016 s frame gives
        // 0.008, above the 0.001 default, so the collider stays on.
        float velocity = (newPosition - previousPosition).magnitude * Time.deltaTime;

        if (velocity > minCuttingVelocity)
            circleCollider.enabled = true;
        else
            circleCollider.enabled = false;

        previousPosition = newPosition;
    }

    public void StartCutting()
    {
        isCutting = true;
        // Seeding previousPosition with the press point keeps the first UpdateCut from measuring a
        // jump from where the last stroke ended.
        previousPosition = cam.ScreenToWorldPoint(Input.mousePosition);

        circleCollider.enabled = true;
    }

    private void StopCutting()
    {
        isCutting = false;

        circleCollider.enabled = false;
    }

    private void FixedUpdate()
    {
        // The timer keeps counting down while nothing is queued, so after a quiet spell the first
        // hit is sent on the next fixed step. After a send, the next one waits 0.1 s.
        timer -= Time.deltaTime;
        if (timer <= 0 && hitFishList.Count > 0)
        {
            timer = 0.1f;
            if (gv != null)
            {
                gv.HitSlashUnit(betValue, gunType, hitFishList.ToArray(), 0);
            }
            // The list is cleared even when gv is null, so queued ids are dropped rather than
            // kept.
            hitFishList.Clear();
        }
    }

    public void SetValue(GunView _gv, int _bet, int _gunType)
    {
        gv = _gv;
        betValue = _bet;
        gunType = _gunType;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Fish")
        {
            FishBehavior fishBehavior = other.GetComponentInParent<FishBehavior>();
            if (fishBehavior != null)
            {
                // Each behaviour kind found on the parent chain is checked in turn against
                // hitFishList. An id already queued in this window neither queues again nor
                // replays its effect. For other players' guns nothing is queued, so the effect
                // plays on every entry. Only the FishBehavior branch skips targetId 0.
                if (!hitFishList.Contains(fishBehavior.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun) if(fishBehavior.fish.targetId != 0) hitFishList.Add(fishBehavior.fish.targetId);
                    fishBehavior.HitFishEffect();
                }
            }
            TacoBehavior tacoBehavior = other.GetComponentInParent<TacoBehavior>();
            if (tacoBehavior != null)
            {
                if (!hitFishList.Contains(tacoBehavior.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun) hitFishList.Add(tacoBehavior.fish.targetId);
                    tacoBehavior.HitFishEffect();
                }
            }
            DragonBehavior dragonBehavior = other.GetComponentInParent<DragonBehavior>();
            if (dragonBehavior != null)
            {
                if (!hitFishList.Contains(dragonBehavior.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun) hitFishList.Add(dragonBehavior.fish.targetId);
                    dragonBehavior.HitFishEffect();
                }
            }
            CrabBehavior crabBehavior = other.GetComponentInParent<CrabBehavior>();
            if (crabBehavior != null)
            {
                if (!hitFishList.Contains(crabBehavior.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun) hitFishList.Add(crabBehavior.fish.targetId);
                    crabBehavior.HitFishEffect();
                }
            }
            BulbFishBehavior bulbFishBehavior = other.GetComponentInParent<BulbFishBehavior>();
            if (bulbFishBehavior != null)
            {
                if (!hitFishList.Contains(bulbFishBehavior.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun) hitFishList.Add(bulbFishBehavior.fish.targetId);
                    bulbFishBehavior.HitFishEffect();
                }
            }
            CrocodileBehavior crocodileBehavior = other.GetComponentInParent<CrocodileBehavior>();
            if (crocodileBehavior != null)
            {
                if (!hitFishList.Contains(crocodileBehavior.fish.targetId))
                {
                    if (gv != null && gv.myOwnGun) hitFishList.Add(crocodileBehavior.fish.targetId);
                    crocodileBehavior.HitFishEffect();
                }

            }

        }
    }
}
}
