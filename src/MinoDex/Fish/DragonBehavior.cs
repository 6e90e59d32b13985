/*
 * Drives one dragon sprite set and its effects. Awake splits the child sprites into body images
 * and shadows by tag, and it builds the curve used for the hit flash. The owning
 * DragonGroupBehavior calls InitDragon and ShowAnimation. HideAnimation (time-out) and Death
 * (kill) both disable the colliders, tell the group to remove this dragon at once, and deactivate
 * the group through a delayed tween. tweenId holds only the hit-flash tween, so a later hit, hide
 * or death cancels any flash still running.
 */
using RalmeNo.Common.Connection;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
    public class DragonBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        private SpriteRenderer[] dragonImage;
        private SpriteRenderer[] dragonShadow;
        private Animator[] dragonAnimator;
        private DragonGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        /// <summary>
        /// Green and blue multiplier over the hit flash: held at 0.3 for the first 60% of the
        /// tween, then rising to 1.0 at the end.
        /// </summary>
        private AnimationCurve hitCurve;
        /// <summary>
        /// -1 until the first hit flash starts.
        /// </summary>
        private int tweenId = -1;
        public bool isDeath
        {
            get
            {
                return _isDeath;
            }
        }
        private bool _isDeath = false;

        public GameObject dimBg;
        private void Awake()
        {
            var tmp = GetComponentsInChildren<SpriteRenderer>();
            dragonAnimator = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0, 0));

            List<SpriteRenderer> image = new List<SpriteRenderer>();
            List<SpriteRenderer> shadow = new List<SpriteRenderer>();
            foreach (var t in tmp)
            {
                // Renderers tagged "Shadow" are faded toward transparent black on death. Every
                // other renderer is a body image.
                if (t.tag == "Shadow")
                {
                    shadow.Add(t);
                }
                else
                {
                    image.Add(t);
                }
            }
            dragonImage = image.ToArray();
            dragonShadow = shadow.ToArray();

        }
        public void InitDragon(TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A dragon with no life left is removed right away. RemoveDragon clears the group's
            // exist flag, so SpawnDragon returns before registering it.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveDragon(this);
            }

        }

        public void ShowAnimation()
        {
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
            // Undoes any earlier Death or HideAnimation: clears the death flag, replays "appear"
            // at normal speed, restores opaque white colour and re-enables hits.
            _isDeath = false;
            foreach (var da in dragonAnimator)
            {
                da.speed = 1;
                da.Play("appear");
            }

            foreach (var d in dragonImage)
            {
                d.color = new Color(1, 1, 1, 1);

            }
            var collider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var c in collider)
            {
                c.enabled = true;
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            // Stops any running hit flash so it cannot recolour the dragon during the exit.
            LeanTween.cancel(tweenId);


            var collider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var c in collider)
            {
                c.enabled = false;
            }

            foreach (var da in dragonAnimator)
            {
                da.speed = 1;
            }


            // Waits one second, then switches every animator to the "null" state and deactivates
            // the whole group object.
            LeanTween.value(gameObject, 0f, 1.0f, 1.0f).setOnComplete(() =>
            {
                foreach (var da in dragonAnimator)
                {
                    da.Play("null");
                }
                gb.DisableGameObject();
            });

            // Runs at once, before the delayed deactivation, so the group is unregistered straight
            // away.
            gb.RemoveDragon(this);

        }
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {

            _isDeath = true;
            LeanTween.cancel(tweenId);

            var collider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var c in collider)
            {
                c.enabled = false;
            }
            foreach (var d in dragonImage)
            {
                d.color = Color.white;
            }

            //Stop all animation
            foreach (var da in dragonAnimator)
            {
                // Speed 0 freezes every animator on its current frame for the fade-out.
                da.speed = 0;
            }

            var bubbleBg = gameObject;

            // Places one coin effect on each grandchild under every direct child that is active in
            // the hierarchy. The effect is parented there and zeroed to its local origin.
            foreach (Transform t1 in bubbleBg.transform)
            {
                if (t1.gameObject.activeInHierarchy)
                {
                    foreach (Transform t in t1)
                    {
                        var coin = Instantiate<GameObject>(pv.coinExplosive);
                        coin.transform.parent = t;
                        coin.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
            }
            // Fades over one second: body images go from opaque white to transparent, and shadows
            // go from opaque black to transparent.
            LeanTween.value(gameObject, 1.0f, 0f, 1.0f).setOnUpdate(t =>
            {

                foreach (var d in dragonImage)
                {
                    d.color = new Color(1, 1, 1, t);

                }
                foreach (var d in dragonShadow)
                {
                    d.color = new Color(0, 0, 0, t);

                }
            });
            pv.ShowDragonPayout(deathInfo.payout, playerId);
            // After two seconds, destroys every child of the same grandchildren, which includes
            // the coins placed above, and then deactivates the group.
            LeanTween.value(gameObject, 0f, 1f, 2.0f).setOnComplete(() =>
            {
                foreach (Transform t1 in bubbleBg.transform)
                {
                    if (t1.gameObject.activeInHierarchy)
                    {
                        foreach (Transform t in t1)
                        {
                            foreach (Transform coin in t)
                            {
                                Destroy(coin.gameObject);
                            }
                        }
                    }
                }
                gb.DisableGameObject();
            });

            gb.RemoveDragon(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);

            // The tween runs 0.7 s. Example: at t = 0.5, the curve gives 0.3, so the colour is (1,
            // 0.3, 0.3), a red tint. The tint stays until about 0.42 s and returns to white at 0.7
            // s.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                float scale = hitCurve.Evaluate(t);
                foreach (var d in dragonImage)
                {
                    d.color = new Color(1, scale, scale, 1);

                }
            }).id;
        }

        /// <summary>
        /// Transform.Find with a plain name searches only direct children, so this returns null
        /// unless "HitTarget" sits directly under the dragon root.
        /// </summary>
        public Transform ActiveGragonPart()
        {
            return gameObject.transform.Find("HitTarget");
        }
    }
}
