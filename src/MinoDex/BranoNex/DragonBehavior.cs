/*
 * Drives one dragon target's visuals: the appear animation, a red flash when hit, a retire
 * sequence, and a death sequence with coin effects and a payout. Awake splits the child sprites
 * into body images and Shadow-tagged sprites, so death can fade the two sets with different
 * colours. InitDragon links the dragon to its DragonGroupBehavior and PoolView. HideAnimation and
 * Death both disable colliders and cancel the hit tween. Both also have the group remove the
 * dragon at once and deactivate the group object after a timed delay.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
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
        /// The curve holds 0.3 from t = 0 to 0.6, then rises to 1. It is used for the green and
        /// blue channels, so a hit turns the dragon red, keeps it red, then fades it back to white.
        /// </summary>
        private AnimationCurve hitCurve;
        public GameObject dimBg;
        /// <summary>
        /// Id of the running hit-flash tween, so that a new hit, a death or a hide can cancel it
        /// before it overwrites the colours.
        /// </summary>
        private int tweenId = -1;

        public bool isDeath { get { return _isDeath; } }
        private bool _isDeath;

        void Awake()
        {
            SpriteRenderer[] spriteArray = GetComponentsInChildren<SpriteRenderer>();
            dragonAnimator = GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1, 0, 0));

            var image = new List<SpriteRenderer>();
            var shadow = new List<SpriteRenderer>();

            foreach (var e in spriteArray)
            {
                if (e.tag == "Shadow")
                {
                    shadow.Add(e);
                }
                else
                {
                    image.Add(e);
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


            // A target that arrives with no life points left is removed at once; the group sees
            // exist cleared and skips registering it.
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
            // Death leaves animators at speed 0 and images faded, so speed and colour are restored
            // here before the colliders are switched back on.
            foreach (var e in dragonAnimator)
            {
                //clear previous setting
                e.speed = 1;
                e.Play("appear");
            }
            foreach (var image in dragonImage)
            {
                image.color = new Color(1, 1, 1, 1);
            }
            foreach (var collider in gameObject.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = true;
            }
        }


        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (var i in gameObject.GetComponentsInChildren<Collider2D>())
            {
                i.enabled = false;
            }

            foreach (var e in dragonAnimator)
            {
                e.speed = 1;
            }

            // This one-second tween serves only as a timer. When it ends, the animators switch to
            // the "null" state and the group object is deactivated, while the group is removed
            // from the pool right away below.
            LeanTween.value(gameObject, 0, 1, 1).setOnComplete(() =>
            {
                foreach (var e in dragonAnimator)
                {
                    e.Play("null");
                }

                gb.DisableGameObject();
            });
            gb.RemoveDragon(this);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            foreach (var i in gameObject.GetComponentsInChildren<Collider2D>())
            {
                i.enabled = false;
            }

            foreach (var image in dragonImage)
            {
                image.color = Color.white;
            }

            // Animators freeze on their current frame while the coin effects and the fade play.
            foreach (var e in dragonAnimator)
            {
                e.speed = 0;
            }


            GameObject thisDragon = gameObject;

            // Places one coin effect on each grandchild of every active child, at that part's
            // local origin.
            foreach (Transform parent in thisDragon.transform)
            {
                if (parent.gameObject.activeInHierarchy)
                {
                    foreach (Transform part in parent)
                    {
                        GameObject goldEffect = Instantiate(pv.coinExplosive);
                        goldEffect.transform.parent = part;
                        goldEffect.transform.localPosition = new Vector3(0, 0, 0);
                    }
                }
            }

            // Fades body sprites and shadows from alpha 1 to 0 over one second; shadows keep black
            // RGB.
            LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float t) =>
            {
                foreach (var image in dragonImage)
                {
                    image.color = new Color(1, 1, 1, t);
                }
                foreach (var image in dragonShadow)
                {
                    image.color = new Color(0, 0, 0, t);
                }
            });

            pv.ShowDragonPayout(deathInfo.payout, playerId);

            // After two seconds, every great-grandchild under the active children is destroyed,
            // including the coin effects parented to the parts above. The group object is then
            // deactivated.
            LeanTween.value(gameObject, 0, 1, 2).setOnComplete(() =>
            {
                foreach (Transform parent in thisDragon.transform)
                {
                    if (parent.gameObject.activeInHierarchy)
                    {
                        foreach (Transform payoutPanel in parent)
                        {
                            foreach (Transform text in payoutPanel)
                            {
                                Destroy(text.gameObject);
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
            // Over 0.7 s the tint stays at (1, 0.3, 0.3) for about the first 0.42 s, then eases
            // back to white.
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
            {
                float e = hitCurve.Evaluate(t);
                foreach (var image in dragonImage)
                {
                    image.color = new Color(1, e, e, 1);
                }
            }).id;
        }


        public Transform ActiveGragonPart()
        {
            // Transform.Find looks for a direct child named HitTarget and returns null if there is
            // none.
            var activeObj = gameObject.transform.Find("HitTarget");
            return activeObj;
        }
    }
}
