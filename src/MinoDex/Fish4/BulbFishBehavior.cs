/*
 * Drives one bulb-fish target inside a BulbFishGroupBehavior. Awake sorts child sprites into body
 * and shadow lists, leaving out any object named "Light". InitBulbFish must run before Hide or
 * Death, because those use the stored group and PoolView. ShowAnimation makes the fish visible and
 * hittable. HideAnimation (timeout) and Death (kill) both turn off colliders and the light, show
 * dimBg, unregister through the group, and deactivate the group about a second later. Death also
 * freezes the animators, fades the sprites, and sends the win to PoolView as either a bulb-fish
 * payout or a boss bomb explosion. HitFishEffect flashes the body red.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4 {
    public class BulbFishBehavior : MonoBehaviour {
        public TargetObject.TargetInfo fish;
        public GameObject selfLight;

        /// <summary>
        /// Only Animators on this object itself, not on its children.
        /// </summary>
        private Animator[] bulbFishAnimator;
        private SpriteRenderer[] bulbFishImage;
        private SpriteRenderer[] bulbFishShadow;

        private BulbFishGroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;

        private AnimationCurve hitCurve;
        private bool _isDeath;

        public GameObject dimBg;

        /// <summary>
        /// Id of the running hit-flash tween, −1 before any hit. Show, hide and death cancel it so
        /// a flash cannot recolour sprites afterwards.
        /// </summary>
        private int tweenId = -1;

        public bool isDeath {
            get { return _isDeath; }
        }

        private void Awake() {
            SpriteRenderer[] allSprite = GetComponentsInChildren<SpriteRenderer>();
            bulbFishAnimator = GetComponents<Animator>();
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1.0f, 0, 0));
            List<SpriteRenderer> sprList = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowList = new List<SpriteRenderer>();
            foreach (SpriteRenderer sr in allSprite) {
                // Sprites on "Light" objects stay out of both lists, so fades and hit tints do not
                // touch them; selfLight is toggled separately.
                if (sr.gameObject.name != "Light") {
                    if (sr.tag == "Shadow") {
                        shadowList.Add(sr);
                    } else {
                        sprList.Add(sr);
                    }
                }
            }
            bulbFishImage = sprList.ToArray();
            bulbFishShadow = shadowList.ToArray();
        }

        public void InitBulbFish(TargetObject.TargetInfo fishInfo, BulbFishGroupBehavior gb, PoolView pv, int fishId) {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target that arrives already dead is unregistered at once. This clears the group's
            // exist flag, so SpawnBulbFish skips registration.
            if (fish.lifePoint <= 0) {
                gb.RemoveBulbFish(this);
            }
        }

        public void ShowAnimation() {
            _isDeath = false;
            LeanTween.cancel(tweenId);
            foreach (Animator anim in bulbFishAnimator) {
                anim.speed = 1;
                anim.Play("appear");
            }
            foreach (SpriteRenderer sr in bulbFishImage) {
                sr.color = new Color(1, 1, 1, 1);
            }
            // Colliders are re-enabled by walking each child transform and its descendants,
            // whereas hide and death disable them through GetComponentsInChildren on this object.
            foreach (Transform child in gameObject.transform) {
                foreach (Collider2D col in child.GetComponentsInChildren<Collider2D>()) {
                    col.enabled = true;
                }
            }
            if (selfLight != null) {
                selfLight.SetActive(true);
            }
            if (dimBg != null) {
                dimBg.SetActive(false);
            }
        }

        public void HideAnimation() {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            gb.RemoveBulbFish(this);
            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>()) {
                col.enabled = false;
            }
            foreach (SpriteRenderer sr in bulbFishImage) {
                // Clears any red hit tint by resetting green and blue, but keeps each sprite's
                // current alpha.
                sr.color = new Color(1, 1, 1, sr.color.a);
            }
            // The 0→1 value tween serves only as a one-second timer before the reset.
            LeanTween.value(gameObject, 0, 1, 1f).setOnComplete(() => {
                foreach (Animator anim in bulbFishAnimator) {
                    anim.speed = 1;
                    anim.Play("null");
                    // Runs once per animator, so with no Animator on this object the group is
                    // never deactivated here.
                    gb.DisableGameObject();
                }
            });
            if (selfLight != null) {
                selfLight.SetActive(false);
            }
            if (dimBg != null) {
                dimBg.SetActive(true);
            }
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo) {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (Collider2D col in gameObject.GetComponentsInChildren<Collider2D>()) {
                col.enabled = false;
            }
            foreach (SpriteRenderer sr in bulbFishImage) {
                sr.color = Color.white;
            }
            foreach (Animator anim in bulbFishAnimator) {
                // Speed 0 freezes the animation on its current frame while the sprites fade.
                anim.speed = 0;
            }
            // Body sprites fade from opaque white to transparent, and shadows from opaque black to
            // transparent, over one second.
            LeanTween.value(gameObject, 1, 0, 1f).setOnUpdate((float t) => {
                foreach (SpriteRenderer sr in bulbFishImage) {
                    sr.color = new Color(1, 1, 1, t);
                }
                foreach (SpriteRenderer sr in bulbFishShadow) {
                    sr.color = new Color(0, 0, 0, t);
                }
            }).setOnComplete(() => {
                foreach (Animator anim in bulbFishAnimator) {
                    anim.speed = 1;
                    anim.Play("null");
                    gb.DisableGameObject();
                }
            });

            // Player seat ids are 1-based while gunList is 0-based; seatId 3 uses gunList[2].
            int seatId = pv.playerDict[playerId].seatId - 1;
            // Target types above 300 explode as a boss bomb at this position, using
            // specialParam[2]; 104 is the same type code the group registers with the game area.
            if (deathInfo.targetType > 300) {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 104);
            } else {
                pv.ShowBulbFishPayout(deathInfo.payout, playerId);
            }

            gb.RemoveBulbFish(this);
            if (selfLight != null) {
                selfLight.SetActive(false);
            }
            if (dimBg != null) {
                dimBg.SetActive(true);
            }
        }

        public void HitFishEffect() {
            LeanTween.cancel(tweenId);
            // Green and blue rise from 0 to 1 over 0.7 s, so the tint goes from full red back to
            // white; a new hit restarts the flash.
            this.tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) => {
                foreach (SpriteRenderer sr in bulbFishImage) {
                    sr.color = new Color(1, t, t, 1);
                }
            }).id;
        }
    }
}
