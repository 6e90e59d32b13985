// Joined from MinoDex.Fish4.CrabBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish {
    /// <summary>
    /// Handles one crab's visuals and life cycle: appearing, being hit, fading out when its time
    /// ends, and dying with a payout or a boss bomb. It reports back to its CrabGroupBehavior so
    /// the group is deregistered.
    /// </summary>
    public class CrabBehavior : MonoBehaviour {
        public TargetObject.TargetInfo fish; 
        
        /// <summary>
        /// Filled by GetComponentsInParent, so it holds this object's own Animator and any
        /// Animators on its parents.
        /// </summary>
        private Animator[] crabAnimator;
        private Animator[] crabAnimatorChild;
        private SpriteRenderer[] crabImage;
        private SpriteRenderer[] crabShadow;

        private CrabGroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;

        private AnimationCurve hitCurve;
        private bool _isDeath;

        public GameObject dimBg;

        private int tweenId = -1;

        public bool isDeath {
            get { return _isDeath; }
        }

        /// <summary>
        /// Splits the child sprites by the "Shadow" tag, because fades turn shadows black and
        /// everything else white.
        /// </summary>
        private void Awake() {
            SpriteRenderer[] allSprite = GetComponentsInChildren<SpriteRenderer>();
            crabAnimator = GetComponentsInParent<Animator>();
            crabAnimatorChild = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1.0f, 0, 0));
            List<SpriteRenderer> sprList = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowList = new List<SpriteRenderer>();
            foreach (SpriteRenderer sr in allSprite) {
                if (sr.tag == "Shadow") {
                    shadowList.Add(sr);
                } else {
                    sprList.Add(sr);
                }
            }
            crabImage = sprList.ToArray();
            crabShadow = shadowList.ToArray();
        }

        public void InitCrab(TargetObject.TargetInfo fishInfo, CrabGroupBehavior gb, PoolView pv, int fishId) {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A crab that arrives with no life left is removed at once; the group then sees exist
            // cleared and skips registering it.
            if (fish.lifePoint <= 0) {
                gb.RemoveCrab(this);
            }
        }

        public void ShowAnimation() {
            if (dimBg != null) {
                dimBg.SetActive(false);
            }
            _isDeath = false;
            // Stops any running hit flash so it cannot tint the sprites after they are reset to
            // opaque white below.
            LeanTween.cancel(tweenId);
            foreach (Animator anim in crabAnimator) {
                anim.speed = 1;
                anim.Play("appear");
            }
            foreach (SpriteRenderer sr in crabImage) {
                sr.color = new Color(1, 1, 1, 1);
            }
            // Only colliders under the child transforms are re-enabled here, which makes the crab
            // hittable again.
            foreach (Transform child in gameObject.transform) {
                foreach (Collider2D col in child.GetComponentsInChildren<Collider2D>()) {
                    col.enabled = true;
                }
            }
        }

        public void HideAnimation() {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            // Deregisters the crab before the fade, so it can no longer be targeted while it
            // disappears.
            gb.RemoveCrab(this);
            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>()) {
                col.enabled = false;
            }
            foreach (Animator anim in crabAnimator) {
                anim.speed = 1;
                anim.Play("fadeout");
            }
            foreach (SpriteRenderer sr in crabImage) {
                sr.color = new Color(1, 1, 1, 1);
            }
            // The 0-to-1 value tween works only as a one-second timer; when it completes, the
            // group object is deactivated.
            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() => {
                foreach (Animator anim in crabAnimator) {
                    anim.speed = 1;
                    anim.Play("null");
                    gb.DisableGameObject();
                }
            });
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo) {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>()) {
                col.enabled = false;
            }
            foreach (SpriteRenderer sr in crabImage) {
                sr.color = Color.white;
            }

            foreach (Animator anim in crabAnimator) {
                // The speed is set to 0 to freeze the body animation, while the child Animators
                // play "die".
                anim.speed = 0;
            }
            foreach (Animator anim in crabAnimatorChild) {
                anim.Play("die");
            }
            // The body stays visible for 2 seconds, then sprites fade from alpha 1 to 0 over 1
            // second and shadows fade as black; after that the group is deactivated.
            LeanTween.delayedCall(gameObject, 2f, () => {
                LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) => {
                    foreach (SpriteRenderer sr in crabImage) {
                        sr.color = new Color(1, 1, 1, t);
                    }
                    foreach (SpriteRenderer sr in crabShadow) {
                        sr.color = new Color(0, 0, 0, t);
                    }
                }).setOnComplete(() => {
                    foreach (Animator anim in crabAnimator) {
                        anim.speed = 1;
                        anim.Play("null");
                        gb.DisableGameObject();
                    }
                });
            });

            // seatId is 1-based, so seat 1 maps to gunList[0].
            int seatId = pv.playerDict[playerId].seatId - 1;
            // Example: targetType 301 triggers the boss bomb effect with specialParam[2];
            // targetType 300 or lower shows a normal payout for the player.
            if (deathInfo.targetType > 300) {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 101);
            } else {
                pv.ShowCrabPayout(deathInfo.payout, playerId);
            }

            gb.RemoveCrab(this);
        }
        public void HitFishEffect() {
            LeanTween.cancel(tweenId);
            // The tint starts pure red (green and blue at 0) and returns to white over 0.7
            // seconds; the id is stored so that a new hit restarts the flash.
            this.tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) => {
                foreach (SpriteRenderer sr in crabImage) {
                    sr.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
