/*
 * Animates one crab target: appear, hit flash, fade-out hide, and a fading death with payout.
 * Awake gathers every child sprite renderer and splits those tagged Shadow from the body images.
 * It also collects the Animators on this object and its parents. Hide and death both disable the
 * colliders, tell the owning CrabGroupBehavior to unregister the crab, and deactivate the group
 * object when a 1 second tween completes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
  public class CrabBehavior : MonoBehaviour
  {
    public TargetObject.TargetInfo fish;
    Animator[] crabAnimator;
    SpriteRenderer[] crabImage;
    SpriteRenderer[] crabShadow;

    CrabGroupBehavior gb;
    PoolView pv;

    Vector3 startPosition;
    Vector3 endPosition;
    AnimationCurve hitCurve;

    bool _isDeath;

    public GameObject dimBg;
    public bool isDeath { get { return _isDeath; } }

    int tweenId = -1;

    void Awake()
    {
      SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
      // Collects Animators on this object and every ancestor, so an Animator on a parent object
      // also receives these speeds and states.
      crabAnimator = GetComponentsInParent<Animator>();

      hitCurve = new AnimationCurve();
      hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
      hitCurve.AddKey(new Keyframe(1, 1f, 0, 0));

      var images = new List<SpriteRenderer>();
      var shadows = new List<SpriteRenderer>();
      foreach (SpriteRenderer r in spriteRenderers)
      {
        if (r.tag == "Shadow")
          shadows.Add(r);
        else
          images.Add(r);
      }

      crabImage = images.ToArray();
      crabShadow = shadows.ToArray();
    }

    public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId)
    {
      fish = fishInfo;
      this.gb = gb;
      this.pv = pv;

      // A crab that arrives already dead is unregistered immediately, which makes SpawnCrab stop
      // before adding it.
      if (fish.lifePoint <= 0)
      {
        gb.RemoveCrab(this);
      }
    }

    public void ShowAnimation()
    {
      if (dimBg != null)
        dimBg.SetActive(false);

      _isDeath = false;
      LeanTween.cancel(tweenId);
      foreach (Animator animator in crabAnimator)
      {
        animator.speed = 1;
        animator.Play("appear");
      }

      foreach (SpriteRenderer img in crabImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }
      // Only colliders on child objects and their descendants are re-enabled. A collider on this
      // object itself stays as it was.
      foreach (Transform c in gameObject.transform)
      {
        foreach (var col in c.GetComponentsInChildren<Collider2D>())
          col.enabled = true;
      }
    }

    public void HideAnimation()
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      gb.RemoveCrab(this);
      foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
        c.enabled = false;
      foreach (Animator animator in crabAnimator)
      {
        animator.speed = 1;
        animator.Play("fadeout");
      }

      foreach (SpriteRenderer img in crabImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      // Acts as a timer only. After 1 second, which gives the fadeout state time to play, the
      // animators reset to "null" and the group deactivates.
      LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
      {
        foreach (Animator animator in crabAnimator)
        {
          animator.speed = 1f;
          animator.Play("null");
          gb.DisableGameObject();
        }
      });
    }

    public void Death(int playerId, TargetObject.TargetInfo deathInfo)
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);

      foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
        c.enabled = false;

      foreach (SpriteRenderer img in crabImage)
        img.color = Color.white;

      // Speed 0 freezes the crab in its current pose while it fades.
      foreach (Animator animator in crabAnimator)
        animator.speed = 0;

      // Over 1 second the body alpha goes from 1 to 0. Shadows stay black with the same alpha, so
      // at t = 0.5 both are half transparent.
      LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate(
         (float t) =>
         {
           foreach (SpriteRenderer img in crabImage)
            {
              img.color = new Color(1f, 1f, 1f, t);
            }
           foreach (SpriteRenderer img in crabShadow)
            {
              img.color = new Color(0f, 0f, 0f, t);
            }
         }
       ).setOnComplete(() =>
       {
         foreach (Animator animator in crabAnimator)
         {
           animator.speed = 1f;
           animator.Play("null");
           gb.DisableGameObject();
         }
       });

      pv.ShowCrabPayout(deathInfo.payout, playerId);
      gb.RemoveCrab(this);
    }

    /// <summary>
    /// Plays the same 0.7 second red-to-white flash as the other targets. A new hit cancels the
    /// previous flash through tweenId.
    /// </summary>
    public void HitFishEffect()
    {
      LeanTween.cancel(tweenId);
      tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in crabImage)
        {
          img.color = new Color(1f, t, t, 1f);
        }
      }).id;
    }
  }
}
