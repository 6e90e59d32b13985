// Joined from MinoDex.Fish4.TurtleBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.BranoNex.
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    /// <summary>
    /// Controls a turtle target inside a TurtleGroupBehavior: show and hide states, a hit tint, and
    /// a death fade that either shows a payout or triggers a bomb effect from the killing player's
    /// gun. The group calls InitCrocodile first, then ShowAnimation when its time window opens.
    /// HideAnimation and Death disable colliders and call gb.RemoveCrocodile. After a one-second
    /// tween they set the root animators to the null state and disable the group object. Awake
    /// splits sprites into images and shadows so fades can keep shadows black.
    /// </summary>
    public class TurtleBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        Animator[] crocodileAnimator;
        Animator[] crocodileChildAnimator;
        SpriteRenderer[] crocodileImage, crocodileShadow;
        TurtleGroupBehavior gb;
        PoolView pv;
        Vector3 startPosition, endPosition;
        AnimationCurve hitCurve;
        int tweenId = -1, childTweenId = -1;
        public bool isDeath { 
            get
            {
                return _isDeath;
            } 
        }
        bool _isDeath;
        public GameObject dimBg;

        private void Awake()
        {
            SpriteRenderer[] temp = GetComponentsInChildren<SpriteRenderer>();
            // Holds only the animators on this object itself; crocodileChildAnimator also includes
            // children.
            crocodileAnimator = GetComponents<Animator>();
            crocodileChildAnimator = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1f, 0, 0));

            List<SpriteRenderer> tempImageList = new List<SpriteRenderer>();
            List<SpriteRenderer> tempShadowList = new List<SpriteRenderer>();
            foreach (SpriteRenderer sr in temp)
            {
                // Sprites tagged Shadow are tinted black and faded separately; all others are
                // treated as images.
                if (sr.tag == "Shadow")
                    tempShadowList.Add(sr);
                else
                    tempImageList.Add(sr);
            }

            crocodileImage = tempImageList.ToArray();
            crocodileShadow = tempShadowList.ToArray();
        }

        public void InitCrocodile(TargetObject.TargetInfo fishInfo, TurtleGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target that arrives already dead unregisters its group at once.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrocodile(this);
            }
        }

        /// <summary>
        /// Swim animation
        /// </summary>
        public void ShowAnimation()
        {
            _isDeath = false;
            if (dimBg != null)
                dimBg.SetActive(false);
            LeanTween.cancel(tweenId);
            foreach (SpriteRenderer sr in crocodileImage)
            {
                sr.color = new Color(1, 1f, 1f, 1);
            }
            foreach (SpriteRenderer sr in crocodileShadow)
            {
                // Shadows return to opaque black in case a death fade left them transparent.
                sr.color = new Color(0, 0f, 0f, 1);
            }
            // Colliders are re-enabled under each child; colliders on this root object itself are
            // not touched here.
            foreach (Transform child in gameObject.transform)
            {
                Collider2D[] childCollider = child.GetComponentsInChildren<Collider2D>();

                foreach (Collider2D col in childCollider)
                {
                    col.enabled = true;
                }
            }
        }

        /// <summary>
        /// Not swimming animation
        /// </summary>
        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            // Unregistering happens before the tween, so the turtle leaves the group's bookkeeping
            // immediately rather than after the one-second delay.
            gb.RemoveCrocodile(this);

            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }

            foreach (SpriteRenderer sr in crocodileImage)
            {
                sr.color = new Color(1, 1f, 1f, 1);
            }
            LeanTween.value(gameObject, 0, 1f, 1f).setOnComplete(() =>
            {
                for (int i = 0; i < crocodileAnimator.Length; i++)
                {
                    crocodileAnimator[i].speed = 1;
                    crocodileAnimator[i].Play("null");
                    gb.DisableGameObject();
                }
            });
        }
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
            foreach (SpriteRenderer sr in crocodileImage)
            {
                sr.color = Color.white;
            }
            // Animators freeze on their current frame while sprites and shadows fade from alpha 1
            // to 0 over one second.
            foreach (Animator a in crocodileAnimator)
            {
                a.speed = 0;
            }
            LeanTween.value(gameObject, 1f, 0f, 1f)
                .setOnUpdate((t) =>
                {
                    foreach (SpriteRenderer sr in crocodileImage)
                    {
                        sr.color = new Color(1, 1f, 1f, t);
                    }
                    foreach (SpriteRenderer sr in crocodileShadow)
                    {
                        sr.color = new Color(0, 0f, 0f, t);
                    }
                }).setOnComplete(() =>
                {
                    for (int i = 0; i < crocodileAnimator.Length; i++)
                    {
                        crocodileAnimator[i].speed = 1;
                        crocodileAnimator[i].Play("null");
                        gb.DisableGameObject();
                    }
                });

            // seatId is one-based and gunList zero-based, so seat 1 uses gunList[0].
            int seatIndex = pv.playerDict[playerId].seatId - 1;
            // Types above 300 go to the gun's bomb effect with the third element of specialParam
            // as an int; 301 takes this path, while 300 shows the turtle payout.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatIndex].PreBossBombExplose(transform.position, ((JSONNode)deathInfo.specialParam)[2].AsInt, 
                    106);
            }
            else
            {
                pv.ShowTurtlePayout(deathInfo.payout, playerId);
            }

            gb.RemoveCrocodile(this);
        }
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);

            // Linear tint: green and blue rise from 0 to 1 over 0.7 s, so the turtle starts fully
            // red and returns to white. Cancelling first restarts the tint on each hit.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f)
                .setOnUpdate((t) =>
                {
                    foreach (SpriteRenderer sr in crocodileImage)
                    {
                        sr.color = new Color(1, t, t, 1);
                    }
                }).id;
        }
    }
}
