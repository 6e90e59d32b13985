/*
 * Runs one crocodile target's visuals and hit state inside its group object.
 * CrocodileGroupBehavior passes it data through InitCrocodile. The group then calls ShowAnimation
 * when the time window opens and HideAnimation when it closes. Death and HitFishEffect are called
 * from outside on kills and hits. Awake splits the sprites once into body images and shadows, and
 * every fade or tint loops over those arrays, while the two tween ids let a new state cancel the
 * previous tint or delayed bite.
 */
using MinoDex.Fish4;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class CrocodileBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        /// <summary>
        /// Animators on this object only; they play "appear" on show and "null" when a hide or
        /// death finishes.
        /// </summary>
        private Animator[] crocodileAnimator;
        /// <summary>
        /// GetComponentsInChildren also returns animators on this object itself, so the delayed
        /// "bite" reaches the root as well as its children.
        /// </summary>
        private Animator[] crocodileChildAnimator;
        private SpriteRenderer[] crocodileImage;
        private SpriteRenderer[] crocodileShadow;
        private CrocodileGroupBehavior gb;
        private PoolView pv;
        /// <summary>
        /// Id of the running hit tint, -1 until HitFishEffect first stores one; both ids are passed
        /// to LeanTween.cancel before a new state starts.
        /// </summary>
        private int tweenId = -1;
        private int childTweenId = -1;
        private Vector3 startPosition, endPosition;
        private AnimationCurve hitCurve;
        private bool _isDeath = false;
        /// <summary>
        /// True from HideAnimation or Death until the next ShowAnimation.
        /// </summary>
        public bool isDeath { get { return _isDeath; } }
        public GameObject dimBg;

        private void Awake()
        {
            SpriteRenderer[] spriteArray = GetComponentsInChildren<SpriteRenderer>();
            crocodileAnimator = GetComponents<Animator>();
            crocodileChildAnimator = GetComponentsInChildren<Animator>();

            // Holds 0.3 from 0 to 0.6 and then rises to 1 at the end, with flat tangents at every
            // key.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0.0f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0, 0));

            List<SpriteRenderer> sr = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowSr = new List<SpriteRenderer>();
            foreach (SpriteRenderer s in spriteArray)
            {
                // Sprites tagged "Shadow" fade toward black on death; all others are body sprites
                // that get reset to white or tinted.
                if (s.tag == "Shadow")
                {
                    shadowSr.Add(s);
                }
                else
                {
                    sr.Add(s);
                }
            }

            crocodileImage = sr.ToArray();
            crocodileShadow = shadowSr.ToArray();
        }

        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target that arrives with no life left is unregistered at once; the group's
            // SpawnCrocodile then sees exist cleared and returns before registering it.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrocodile(this);
            }
        }

        public void ShowAnimation()
        {
            _isDeath = false;
            if (dimBg != null) dimBg.SetActive(false);

            // Cancelling the hit tint first keeps an old tween from writing colors over the white
            // reset below.
            LeanTween.cancel(tweenId);

            foreach (Animator animator in crocodileAnimator)
            {
                animator.speed = 1;
                animator.Play("appear");
            }
            // The bite starts 3 seconds after the appear animation. Its id is kept so that
            // HideAnimation and Death can cancel it if the crocodile leaves first.
            childTweenId = LeanTween.delayedCall(gameObject, 3, () =>
                {
                    foreach (Animator animator in crocodileChildAnimator)
                    {
                        animator.speed = 1;
                        animator.Play("bite");
                    }
                }).id;
            // Restores full opacity after an earlier death fade or hit tint.
            foreach (var image in crocodileImage)
            {
                image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }

            // Re-enables the colliders on each direct child and everything under it, so the
            // crocodile can be hit again.
            foreach (Transform crocodileObject in gameObject.transform)
            {
                foreach (Collider2D cc in crocodileObject.GetComponentsInChildren<Collider2D>())
                {
                    cc.enabled = true;
                }
            }
        }

        public void HideAnimation()
        {
            // Marked dead first, so code that reads isDeath stops treating it as a live target
            // during the one-second wait.
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);
            gb.RemoveCrocodile(this);

            foreach (Collider2D cc in gameObject.GetComponentsInChildren<Collider2D>())
            {
                cc.enabled = false;
            }

            foreach (var image in crocodileImage)
            {
                image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }

            // A 0-to-1 value tween over one second serves only as a timer. When it ends, the
            // animators switch to "null" and the group object is deactivated.
            LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setOnComplete(() =>
            {
                foreach (Animator animator in crocodileAnimator)
                {
                    animator.speed = 1;
                    animator.Play("null");
                    gb.DisableGameObject();
                }
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            foreach (Collider2D cc in gameObject.GetComponentsInChildren<Collider2D>())
            {
                cc.enabled = false;
            }

            foreach (var image in crocodileImage)
            {
                image.color = Color.white;
            }

            // Speed 0 freezes the current pose, so the fade below runs on a still image.
            foreach (Animator animator in crocodileAnimator)
            {
                animator.speed = 0;
            }
            // death crocodile

            LeanTween.value(gameObject, 1.0f, 0.0f, 1.0f).setOnUpdate((float t) =>
            {
                // Alpha follows t from 1 down to 0 over one second; body sprites fade as white and
                // shadows as black.
                foreach (var image in crocodileImage)
                {
                    image.color = new Color(1.0f, 1.0f, 1.0f, t);
                }

                foreach (var shadow in crocodileShadow)
                {
                    shadow.color = new Color(0.0f, 0.0f, 0.0f, t);
                }
            }).setOnComplete(() =>
            {
                // Speed is restored so the "null" state actually plays once the fade is done.
                foreach (Animator animator in crocodileAnimator)
                {
                    animator.speed = 1;
                    animator.Play("null");
                    gb.DisableGameObject();
                }
            });

            // seatId is one more than the gun index, so seat 1 uses gunList[0].
            var seatId = pv.playerDict[playerId].seatId - 1;
            // Target types above 300, such as 301, take the boss-bomb path with the integer in
            // specialParam[2]; other types show the crocodile payout for that player.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, (int)FishType.CROC);
            }
            else
            {
                pv.ShowCrocodilePayout(deathInfo.payout, playerId);
            }
            gb.RemoveCrocodile(this);
        }

        public void HitFishEffect()
        {
            // A repeated hit restarts the tint instead of stacking tweens.
            LeanTween.cancel(tweenId);

            // Over 0.7 seconds, green and blue rise from 0 to 1, so the sprites go from pure red
            // back to white; at t = 0.5 the color is (1, 0.5, 0.5, 1).
            tweenId = LeanTween.value(gameObject, 0.0f, 1.0f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (var image in crocodileImage)
                {
                    image.color = new Color(1.0f, t, t, 1.0f);
                }
            }).id;
        }
    }
}
