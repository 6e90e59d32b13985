/*
 * Drives one dragon target's visuals and its end under a DragonGroupBehavior. Awake splits the
 * child sprites into body parts and shadows by tag and builds the hit-flash curve. InitDragon
 * links the dragon to its group and pool view, ShowAnimation and HideAnimation open and close its
 * swim window, and Death plays the kill sequence. HideAnimation and Death both disable the
 * colliders and report to the group through RemoveDragon, which takes the group out of the pool
 * view and the game area.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class DragonBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        SpriteRenderer[] dragonImage, dragonShadow;
        Animator[] dragonAnimator;
        public bool isDeath { get { return _isDeath; } }

        DragonGroupBehavior gb;
        PoolView pv;
        Vector3 startPosition, endPosition;
        AnimationCurve hitCurve;
        bool _isDeath = false;

        int tweenId = -1;

        public GameObject dimBg;

        public GameObject lockIcon;
        float lockTimer;

        private void Awake()
        {
            var sr = GetComponentsInChildren<SpriteRenderer>();
            dragonAnimator = GetComponentsInChildren<Animator>();
            //Set default curve
            hitCurve = new AnimationCurve();
            // Keys at (0, 0.3), (0.6, 0.3) and (1, 1) with flat tangents hold the value at 0.3 for
            // the first 60% of a hit flash, then raise it to 1.
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1.0f, 0, 0));

            List<SpriteRenderer> parts = new List<SpriteRenderer>();
            List<SpriteRenderer> shadows = new List<SpriteRenderer>();

            foreach (SpriteRenderer r in sr)
            {
                // Renderers tagged Shadow are faded to black in Death; all the others are body
                // parts that are tinted and faded white.
                if (r.tag == "Shadow")
                {
                    shadows.Add(r);
                }
                else
                {
                    parts.Add(r);
                }
            }
            dragonImage = parts.ToArray();
            dragonShadow = shadows.ToArray();

            lockIcon.SetActive(false);
        }
        public void InitDragon(TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
        {
            lockIcon.SetActive(false);

            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target with no life left is handed straight back to the group, which clears its
            // exist flag, so SpawnDragon stops before registering it.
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
            _isDeath = false;

            lockIcon.SetActive(false);
            // Undoes what an earlier Death or hit left behind (animator speed, colour and disabled
            // colliders), so a reused dragon starts clean.
            foreach (var animator in dragonAnimator)
            {
                animator.speed = 1f;
                animator.Play("appear");
            }

            foreach (var sr in dragonImage)
            {
                sr.color = new Color(1f, 1f, 1f, 1f);
            }

            var colldiers = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D c in colldiers)
            {
                c.enabled = true;
            }
        }
        public void HideAnimation()
        {
            _isDeath = true;
            // Stops a running hit flash so it cannot tint the sprites after the dragon leaves.
            LeanTween.cancel(tweenId);

            var colldiers = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D c in colldiers)
            {
                c.enabled = false;
            }

            foreach (var animator in dragonAnimator)
            {
                animator.speed = 1f;
            }
            gb.DisableGameObject();
            gb.RemoveDragon(this);
        }
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            var colldiers = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D c in colldiers)
            {
                c.enabled = false;
            }
            foreach (var sr in dragonImage)
            {
                sr.color = Color.white;
            }
            foreach (var animator in dragonAnimator)
            {
                // Speed 0 freezes the animation on its current frame while the dragon fades.
                animator.speed = 0;
            }

            // Seat ids are treated as 1-based here, so seat 1 uses BurstCoin index 0.
            var seatId = pv.playerDict[playerId].seatId - 1;
            var go = gameObject;
            // A coin burst is placed under every grandchild of each active child; the closing
            // tween later destroys the children of these same transforms.
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    foreach (Transform process in child)
                    {
                        var vse = Instantiate(pv.BurstCoin(seatId));
                        vse.transform.parent = process;
                        vse.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
            }

            // Over 1 second, the alpha of the body parts (white) and the shadows (black) falls
            // from 1 to 0.
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((float t) =>
            {
                foreach (var sr in dragonImage)
                {
                    sr.color = new Color(1f, 1f, 1f, t);
                }

                foreach (var sr in dragonShadow)
                {
                    sr.color = new Color(0f, 0f, 0f, t);
                }

            });
            pv.ShowDragonPayout(deathInfo.payout, playerId);
            // This 2-second tween only times the cleanup. When it completes, it destroys every
            // child under those grandchildren, coin bursts included, and deactivates the group.
            LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() =>
            {
                foreach (Transform child in go.transform)
                {
                    if (child.gameObject.activeInHierarchy)
                    {
                        foreach (Transform process in child)
                        {
                            foreach (Transform obj in process)
                            {
                                Destroy(obj.gameObject);
                            }
                        }
                    }
                }
                gb.DisableGameObject();
            });
            // Runs at once rather than after the tweens, so the group leaves the pool view and
            // game area while the death effects still play.
            gb.RemoveDragon(this);
        }

        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            // Over 0.7 seconds, green and blue follow hitCurve while red stays at 1. That gives
            // about 0.42 seconds of red tint, then a return to white. The id is kept so that a new
            // hit, a hide or a death cancels it.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f)
                .setOnUpdate((float t) =>
                {
                    var c = hitCurve.Evaluate(t);

                    foreach (var sr in dragonImage)
                    {
                        sr.color = new Color(1, c, c, 1);
                    }

                }).id;
        }

        public Transform ActiveGragonPart()
        {
            // Transform.Find with a plain name searches only direct children and returns null when
            // none is named HitTarget.
            return gameObject.transform.Find("HitTarget");
        }

        public void EnableLockIcon()
        {
            lockTimer = 0;
            lockIcon.SetActive(true);
        }

        void Update()
        {
            if (lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer += Time.deltaTime;
                // The timer advances only while the icon is active, and EnableLockIcon resets it.
                // So the icon hides about 0.35 seconds after the last call.
                if (lockTimer > 0.35f)
                {
                    lockIcon.SetActive(false);
                }
            }

        }
    }
}
