/*
 * Drives one boss dinosaur's visuals, sound and hit colliders for its BrachiosaurusGroupBehavior.
 * InitFish binds it to its server target data, group and PoolView. ShowAnimation plays "appear",
 * restores opacity and enables the colliders. HideAnimation (leaving) and Death (killed) disable
 * the colliders and end the boss sound. Both then unregister through the group and deactivate the
 * group object after a wait. HitFishEffect spawns a blood effect, throttled by a cooldown that
 * Update counts down.
 */
using RalmeNo.Common.Connection;
using UnityEngine;

namespace MinoDex.Dino2 {
    public class BrachiosaurusBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        private Animator[] fishAnimator;
        public Animator animator;
        private Animator[] childAnimator;
        private SpriteRenderer[] images;
        private BrachiosaurusGroupBehavior gb;
        private PoolView pv;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private int fishId;
        private int tweenId = -1;
        private bool _isDeath;
        public bool isDeath
        {
            get { return _isDeath; }
        }
        public AudioClip appearSfx;
        public AudioClip killedSfx;
        private bool delayBlood;
        private float countBlood;

        public Vector3 bloodSize;

        /// <summary>
        /// Only renderers whose object is not named "Light" or "shadow" go into images, so the
        /// tinting and fading below leave those two alone.
        /// </summary>
        private void Awake()
        {
            SpriteRenderer[] temp = GetComponentsInChildren<SpriteRenderer>();
            fishAnimator = GetComponents<Animator>();
            childAnimator = GetComponentsInChildren<Animator>();

            var tempList = new System.Collections.Generic.List<SpriteRenderer>();
            var tempList2 = new System.Collections.Generic.List<SpriteRenderer>();
            foreach (var item in temp)
            {
                if (item.gameObject.name != "Light" &&
                    item.gameObject.name != "shadow")
                {
                    tempList.Add(item);
                }
            }

            images = tempList.ToArray();
        }

        public void InitFish(TargetObject.TargetInfo fishInfo, BrachiosaurusGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.fishId = fishId;
            this.gb = gb;
            this.pv = pv;

            // A target that arrives with no life points is removed at once. RemoveFish clears the
            // group's exist flag, which SpawnFish checks straight after this call so that it skips
            // registering the boss.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveFish(this);
            }
        }
        public void ShowAnimation()
        {
            _isDeath = false;
            LeanTween.cancel(tweenId);
            var sfx = FindObjectOfType<FishSfxController>();
            sfx.PlayLoopBossFish(appearSfx);
            foreach (var item in fishAnimator)
            {
                item.speed = 1;
                item.Play("appear");
            }
            // Full opacity is restored because an earlier Death fade leaves alpha at 0.
            foreach (var item in images)
            {
                item.color = new Color(1, 1, 1, 1);
            }

            foreach (var item in gameObject.GetComponentsInChildren<Collider2D>())
            {
                item.enabled = true;
            }
        }

        /// <summary>
        /// Used when the boss leaves without being killed. It keeps each sprite's current alpha and
        /// deactivates the group after a one-second wait.
        /// </summary>
        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            gb.RemoveFish(this);
            var sfx = FindObjectOfType<FishSfxController>();
            sfx.PlayBossFish(null, true);

            foreach (var item in gameObject.GetComponentsInChildren<Collider2D>())
            {
                item.enabled = false;
            }

            foreach (var item in fishAnimator)
            {
                item.speed = 1;
            }
            foreach (var item in images)
            {
                item.color = new Color(1, 1, 1, item.color.a);
            }

            // This 0-to-1 value tween has no update callback; it serves only as a one-second timer
            // before the group object is disabled.
            LeanTween.value(gameObject, 0f, 1, 1f).setOnComplete(() =>
            {
                foreach (var item in fishAnimator)
                {
                    item.speed = 1;
                    gb.DisableGameObject();
                }
            });
        }

        /// <summary>
        /// The root animators are frozen at speed 0 while animator plays "death". After 1.3 s the
        /// sprites fade from alpha 1 to 0 over 1 s. Then the speeds return to 1 and the group is
        /// deactivated, about 2.3 s in total. The payout and the removal happen immediately,
        /// without waiting for the animation.
        /// </summary>
        public void Death(int playerId, TargetObject.TargetInfo deathInfo)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            var sfx = FindObjectOfType<FishSfxController>();
            sfx.PlayBossFish(null, true);

            foreach (var item in gameObject.GetComponentsInChildren<Collider2D>())
            {
                item.enabled = false;
            }

            foreach (var item in images)
            {
                item.color = Color.white;
            }


            foreach (var item in fishAnimator)
            {
                item.speed = 0;
            }

            pv.CheckVoDeathPrefab(deathInfo.targetType);
            animator.Play("death");

            LeanTween.delayedCall(gameObject, 1.3f, () =>
            {
                LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((float t) =>
                {
                    foreach (var item in images)
                    {
                        item.color = new Color(1, 1, 1, t);
                    }
                }).setOnComplete(() =>
                {
                    foreach (var item in fishAnimator)
                    {
                        item.speed = 1;
                        gb.DisableGameObject();
                    }
                });
            });

            pv.ShowBrachiosaurusPayout(deathInfo.payout, playerId);
            gb.RemoveFish(this);
        }

        /// <summary>
        /// Counts down the blood cooldown. It reopens HitFishEffect 0.5 s after the last blood
        /// spawn.
        /// </summary>
        private void Update()
        {
            if (delayBlood)
            {
                countBlood += Time.deltaTime;

                if (countBlood >= 0.5f)
                {
                    countBlood = 0f;
                    delayBlood = false;
                }
            }
        }

        /// <summary>
        /// Spawns at most one blood effect per 0.5 s. Each effect is placed at this object's
        /// position under its parent, scaled to bloodSize, and destroyed after 0.5 s, matching the
        /// cooldown.
        /// </summary>
        public void HitFishEffect()
        {
            if (delayBlood)
            {
                return;
            }

            delayBlood = true;
            countBlood = 0f;

            var blood = Instantiate(pv.GetBloodPrefab());
            blood.transform.position = gameObject.transform.position;
            blood.transform.parent = gameObject.transform.parent;
            blood.transform.localScale = bloodSize;

            Destroy(blood, 0.5f);
        }
    }
}
