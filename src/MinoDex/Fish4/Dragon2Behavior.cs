/*
 * Controls one dragon target's look and hit state for Dragon2GroupBehavior. The group passes it
 * data in InitDragon and calls ShowAnimation and HideAnimation as its time window opens and
 * closes, while Death and HitFishEffect respond to kills and hits. Awake splits the child sprites
 * into body images and shadows and builds the curve that shapes the hit tint. Each path that ends
 * the dragon calls RemoveDragon on the group and, after a delay, has the group deactivate its
 * object.
 */
using MinoDex.Fish4;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class Dragon2Behavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        private SpriteRenderer[] dragonImage;
        private SpriteRenderer[] dragonShadow;
        private Animator[] dragonAnimator;
        private Dragon2GroupBehavior gb;
        private PoolView pv;
        private int tweenId = -1;
        private Vector3 startPosition, endPosition;
        private AnimationCurve hitCurve;
        private bool _isDeath = false;
        public bool isDeath { get { return _isDeath; } }
        public GameObject dimBg;

        private void Awake()
        {
            SpriteRenderer[] spriteArray = GetComponentsInChildren<SpriteRenderer>();
            // Includes animators on this object as well as its children.
            dragonAnimator = GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();
            // Green and blue stay at 0.3 for the first 60% of a hit and then ease up to 1, with
            // flat tangents at each key.
            hitCurve.AddKey(new Keyframe(0.0f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0, 0));

            List<SpriteRenderer> sr = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowSr = new List<SpriteRenderer>();
            foreach (SpriteRenderer s in spriteArray)
            {
                // Shadow-tagged sprites fade as black on death; the rest are body sprites.
                if (s.tag == "Shadow")
                {
                    shadowSr.Add(s);
                }
                else
                {
                    sr.Add(s);
                }
            }

            dragonImage = sr.ToArray();
            dragonShadow = shadowSr.ToArray();
        }

        public void InitDragon(TargetObject.TargetInfo fishInfo, Dragon2GroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A dragon with no life left is unregistered as soon as it is initialised.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveDragon(this);
            }
        }

        public void ShowAnimation()
        {
            if (dimBg != null) dimBg.SetActive(false);
            _isDeath = false;

            foreach (Animator animator in dragonAnimator)
            {
                // Speed is set back to 1 because Death leaves the animators at 0.
                animator.speed = 1;
                animator.Play("appear");
            }
            foreach (var image in dragonImage)
            {
                image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }

            // Colliders are re-enabled so hits register again.
            foreach (Collider2D cc in gameObject.GetComponentsInChildren<Collider2D>())
            {
                cc.enabled = true;
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            foreach (Collider2D cc in gameObject.GetComponentsInChildren<Collider2D>())
            {
                cc.enabled = false;
            }
            // Speed is restored in case Death froze the animators, so "null" can play when the
            // timer ends.
            foreach (Animator animator in dragonAnimator)
            {
                animator.speed = 1;
            }

            // A one-second value tween works as a timer before the switch to "null" and the group
            // object's deactivation.
            LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setOnComplete(() =>
            {
                foreach (Animator animator in dragonAnimator)
                {
                    animator.Play("null");
                }
                gb.DisableGameObject();
            });
            // Unregistering happens now; only the visual wind-down waits.
            gb.RemoveDragon(this);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);

            foreach (Collider2D cc in gameObject.GetComponentsInChildren<Collider2D>())
            {
                cc.enabled = false;
            }

            foreach (var image in dragonImage)
            {
                image.color = Color.white;
            }

            foreach (Animator animator in dragonAnimator)
            {
                // Freezing the animators keeps the pose still while it fades.
                animator.speed = 0;
            }

            // The coin effect is parented to the dragon at its local origin with unit scale, then
            // destroyed after 2 seconds, the same delay as the group deactivation below.
            GameObject coin = Instantiate(pv.coinExplosive);
            coin.transform.parent = transform;
            coin.transform.localPosition = new Vector3(0, 0, 0);
            coin.transform.localScale = new Vector3(1f, 1f, 1f);

            Destroy(coin, 2.0f);

            LeanTween.value(gameObject, 1.0f, 0.0f, 1.0f).setOnUpdate((float t) =>
            {
                foreach (var image in dragonImage)
                {
                    // Alpha goes from 1 to 0 over one second, and the shadows stay black while
                    // they fade.
                    image.color = new Color(1.0f, 1.0f, 1.0f, t);
                }

                foreach (var shadow in dragonShadow)
                {
                    shadow.color = new Color(0.0f, 0.0f, 0.0f, t);
                }
            });

            // seatId is one above the gun index, so seat 2 uses gunList[1].
            var seatId = pv.playerDict[playerId].seatId - 1;
            // Types above 300 take the boss-bomb path with specialParam[2] as an integer; lower
            // types show the dragon payout.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, (int)FishType.DRAGON2);
            }
            else
            {
                pv.ShowDragon2Payout(deathInfo.payout, playerId);
            }
            // The object stays active for 2 seconds, past the 1-second fade, before the group
            // hides it.
            LeanTween.value(gameObject, 0.0f, 1.0f, 2.0f).setOnComplete(() =>
            {
                gb.DisableGameObject();
            });
            gb.RemoveDragon(this);
        }

        public void HitFishEffect()
        {
            // Cancelling first makes a repeated hit restart the tint.
            LeanTween.cancel(tweenId);

            tweenId = LeanTween.value(gameObject, 0.0f, 1.0f, 0.7f).setOnUpdate((float t) =>
            {
                // hitCurve maps progress to green and blue. At t = 0.3 the value is 0.3, giving
                // (1, 0.3, 0.3); by t = 1 it is white again.
                var color = hitCurve.Evaluate(t);

                foreach (var image in dragonImage)
                {
                    image.color = new Color(1.0f, color, color, 1.0f);
                }
            }).id;
        }

        /// <summary>
        /// Transform.Find with a plain name searches only direct children, and it returns null when
        /// no child is named "HitTarget".
        /// </summary>
        public Transform ActiveGragonPart()
        {
            return gameObject.transform.Find("HitTarget");
        }
    }
}
