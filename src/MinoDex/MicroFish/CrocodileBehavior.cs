/*
 * Animates one crocodile target: appear, a delayed bite, hit flash, hide, death with payout, and a
 * brief lock icon. ShowAnimation starts the appear state on this object's Animators and schedules
 * the bite on the inspector-assigned child animators five seconds later. Hide and death cancel
 * both the flash and the bite timers, disable the colliders, and ask the CrocodileGroupBehavior to
 * unregister. They then deactivate the group object after a tween. Death also chooses which coin
 * effect to show and reports the payout to the PoolView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
  public class CrocodileBehavior : MonoBehaviour
  {
    public TargetObject.TargetInfo fish;
    Animator[] crocodileAnimator;
    public Animator[] crocodileChildAnimator;
    SpriteRenderer[] crocodileImage;
    SpriteRenderer[] crocodileShadow;

    CrocodileGroupBehavior gb;
    PoolView pv;

    Vector3 startPosition;
    Vector3 endPosition;
    AnimationCurve hitCurve;

    bool _isDeath;

    public GameObject dimBg;
    public bool isDeath { get { return _isDeath; } }

    int tweenId = -1;
    int childTweenId = -1;

    public GameObject lockIcon;
    public GameObject myCoins;
    public GameObject otherCoins;
    float lockTimer;

    void Awake()
    {
      SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
      // Collects only the Animators on this object. The child animators come from the inspector.
      crocodileAnimator = GetComponents<Animator>();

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
      crocodileImage = images.ToArray();
      crocodileShadow = shadows.ToArray();
    }

    public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
    {
      lockIcon.SetActive(false);

      fish = fishInfo;
      this.gb = gb;
      this.pv = pv;

      // A crocodile that arrives already dead is unregistered straight away through its group.
      if (fish.lifePoint <= 0)
      {
        gb.RemoveCrocodile(this);
      }
    }

    public void ShowAnimation()
    {
      lockIcon.SetActive(false);

      _isDeath = false;
      if (dimBg != null)
        dimBg.SetActive(false);
      LeanTween.cancel(tweenId);
      foreach (Animator animator in crocodileAnimator)
      {
        animator.enabled = true;
        animator.speed = 1f;
        animator.Play("appear");
      }

      // The id is kept so HideAnimation and Death can cancel the bite. Without that, the bite
      // could fire on a hidden or dead crocodile up to 5 seconds later.
      childTweenId = LeanTween.delayedCall(gameObject, 5, () =>
      {
        foreach (Animator animator in crocodileChildAnimator)
        {
          animator.speed = 1;
          animator.Play("bite");
        }
      }).id;

      foreach (SpriteRenderer img in crocodileImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
        c.enabled = true;
    }

    public void HideAnimation()
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      LeanTween.cancel(childTweenId);
      gb.RemoveCrocodile(this);

      foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
        c.enabled = false;

      foreach (SpriteRenderer img in crocodileImage)
      {
        img.color = new Color(1f, 1f, 1f, 1f);
      }

      // Serves only as a 1 second timer before the group object is deactivated.
      LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() =>
      {
        foreach (Animator animator in crocodileAnimator)
        {
          animator.speed = 1f;
          gb.DisableGameObject();
        }
      });
    }

    public void Death(int playerId, TargetObject.TargetInfo deathInfo)
    {
      _isDeath = true;
      LeanTween.cancel(tweenId);
      LeanTween.cancel(childTweenId);

      foreach (Collider2D c in gameObject.GetComponentsInChildren<Collider2D>())
        c.enabled = false;

      foreach (SpriteRenderer img in crocodileImage)
      {
        img.color = Color.white;
      }

      // The children play the death state while this object's own animators are disabled, so only
      // the child animation moves.
      foreach (Animator animator in crocodileChildAnimator)
      {
        animator.Play("death");
      }
      foreach (Animator animator in crocodileAnimator)
      {
        animator.enabled = false;
      }

      // Waits 5 seconds for the death animation, then resets the animators to "null" and
      // deactivates the group.
      LeanTween.value(gameObject, 1f, 0f, 5)
        .setOnUpdate((float t) =>
        {
        })
        .setOnComplete(() =>
        {
          foreach (Animator animator in crocodileAnimator)
          {
            animator.speed = 1f;
            animator.Play("null");
            gb.DisableGameObject();
          }
        });
      // Exactly one coin effect is active: the local one when this player made the kill, the other
      // one otherwise.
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

      pv.ShowCrocodilePayout(deathInfo.payout, playerId);
      gb.RemoveCrocodile(this);
    }

    public void HitFishEffect()
    {
      LeanTween.cancel(tweenId);
      // Plays a 0.7 second flash from red (1, 0, 0) at t = 0 back to white at t = 1. Starting a
      // new flash cancels the previous one.
      tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
      {
        foreach (SpriteRenderer img in crocodileImage)
        {
          img.color = new Color(1f, t, t, 1f);
        }
      }).id;
    }

    /// <summary>
    /// Each call restarts the 0.35 second display.
    /// </summary>
    public void EnableLockIcon()
    {
      lockTimer = 0;
      lockIcon.SetActive(true);
    }

    void Update()
    {
      // Counts only while the icon is visible, and hides it once 0.35 seconds have passed.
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
