/*
 * Animates a single bulb fish target through its life: showing, hit flash, timed hide, death with
 * payout, and a brief lock marker. Awake sorts the child sprite renderers into body images and
 * shadows, skipping any object named Light. Both hide and death disable the colliders, ask the
 * owning BulbFishGroupBehavior to unregister the fish, and let a tween deactivate the group object
 * after a delay. Hit flashes share tweenId, so a new hit, show, hide or death cancels the running
 * flash first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
  public class BulbFishBehavior : MonoBehaviour
  {
    public TargetObject.TargetInfo fish;
    public GameObject selfLight;
    public Animator[] bulbFishAnimator;
    Animator[] bulbChildAnimator;
    SpriteRenderer[] bulbFishImage;
    SpriteRenderer[] bulbFishShadow;

    BulbFishGroupBehavior gb;
    PoolView pv;

    Vector3 startPosition;
    Vector3 endPosition;
    AnimationCurve hitCurve;

    bool _isDeath;

    public GameObject dimBg;
    public bool isDeath { get { return _isDeath; } }

    int tweenId = -1;

    public GameObject lockIcon;
    public GameObject myCoins;
    public GameObject otherCoins;
    float lockTimer;

    void Awake()
    {
      SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
      // Replaces any inspector value with the Animators on this object only. bulbChildAnimator
      // also picks up descendants.
      bulbFishAnimator = GetComponents<Animator>();
      bulbChildAnimator = GetComponentsInChildren<Animator>();

      hitCurve = new AnimationCurve();
      hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(1, 1f, 0, 0));

      var images = new List<SpriteRenderer>();
      var shadows = new List<SpriteRenderer>();
      foreach (SpriteRenderer r in spriteRenderers)
      {
        if (r.gameObject.name == "Light")
          continue;
        if (r.tag == "Shadow")
          shadows.Add(r);
        else
          images.Add(r);
      }

      bulbFishImage = images.ToArray();
      bulbFishShadow = shadows.ToArray();
    }

    public void InitBulbFish(TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv, int fishId)
    {
      lockIcon.SetActive(false);

      fish = fishInfo;
      this.gb = gb;
      this.pv = pv;

      // A target that arrives already dead is unregistered at once. This clears the group's exist
      // flag, so SpawnBulbFish stops before registering it.
      if (fish.lifePoint <= 0)
      {
        gb.RemoveBulbFish(this);
      }
    }

    public void ShowAnimation()
    {
      _isDeath = false;
      lockIcon.SetActive(false);
      LeanTween.cancel(tweenId);

      foreach (Animator animator in bulbFishAnimator)
      {
        animator.enabled = true;
        animator.speed = 1f;
      }

      foreach (SpriteRenderer img in bulbFishImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      foreach (Collider2D c in gameObject.GetComponents<Collider2D>())
        c.enabled = true;

      if (selfLight != null)
        selfLight.SetActive(true);
      if (dimBg != null)
        dimBg.SetActive(false);
    }

    public void HideAnimation()
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      gb.RemoveBulbFish(this);
      foreach (Collider2D c in gameObject.GetComponents<Collider2D>())
        c.enabled = false;

      // Serves only as a 1 second timer before the group object is deactivated.
      LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
        {
          foreach (Animator animator in bulbFishAnimator)
          {
            animator.speed = 1f;
            gb.DisableGameObject();
          }
        });

      if (selfLight != null)
        selfLight.SetActive(false);
      if (dimBg != null)
        dimBg.SetActive(true);
    }

    public void Death(int playerId, TargetObject.TargetInfo deathInfo)
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);

      foreach (Collider2D c in gameObject.GetComponents<Collider2D>())
      {
        c.enabled = false;
      }

      foreach (SpriteRenderer img in bulbFishImage)
      {
        img.color = Color.white;
      }

      foreach (Animator animator in bulbFishAnimator)
      {
        animator.enabled = false;
      }

      foreach (Animator animator in bulbChildAnimator)
      {
        animator.Play("death");
      }
      // A 5 second timer lets the death animation play before the animators reset to "null" and
      // the group is deactivated.
      LeanTween.value(gameObject, 1f, 0f, 5)
        .setOnUpdate((float t) =>
        {
        })
        .setOnComplete(() =>
        {
          foreach (Animator animator in bulbFishAnimator)
          {
            animator.speed = 1f;
            animator.Play("null");
            gb.DisableGameObject();
          }
        });
      // Shows the local coin effect when this player made the kill and the other coin effect
      // otherwise, so exactly one of the two is active.
      if (playerId == pv.ThisPlayerId)
      {
        myCoins.SetActive(true);
        otherCoins.SetActive(false);
      }
      else
      {
        otherCoins.SetActive(true);
        myCoins.SetActive(false);
      }

      pv.ShowBulbFishPayout(deathInfo.payout, playerId);
      gb.RemoveBulbFish(this);

      if (selfLight != null)
        selfLight.SetActive(false);
      if (dimBg != null)
        dimBg.SetActive(true);
    }

    /// <summary>
    /// Each hit restarts a 0.7 second flash. At t = 0 the colour is (1, 0, 0), pure red; at t = 0.5
    /// it is (1, 0.5, 0.5); at the end it is back to white.
    /// </summary>
    public void HitFishEffect()
    {
      LeanTween.cancel(tweenId);
      tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in bulbFishImage)
        {
          img.color = new Color(1f, t, t, 1f);
        }
      }).id;
    }

    /// <summary>
    /// Resetting the timer keeps the icon up for 0.35 seconds after the latest call.
    /// </summary>
    public void EnableLockIcon()
    {
      lockTimer = 0;
      lockIcon.SetActive(true);
    }

    void Update()
    {
      // The timer runs only while the icon is visible in the hierarchy, and the icon is hidden
      // once the timer exceeds 0.35 seconds.
      if (lockIcon != null && lockIcon.activeInHierarchy)
      {
        lockTimer += Time.deltaTime;
        if (lockTimer > 0.35f)
        {
          lockIcon.SetActive(false);
        }
      }
    }

  }
}
