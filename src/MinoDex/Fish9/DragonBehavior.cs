/*
 * Handles the visuals of one dragon target for its DragonGroupBehavior. Awake collects every
 * animator in the hierarchy and builds the curve used for hit flashes. ShowAnimation plays
 * "appear" and enables all child colliders. HideAnimation disables them and deactivates the group
 * after one second. Death freezes the dragon, spawns coin particles under each active part, shows
 * the payout at the last particle, and cleans up after two seconds. Both exits unregister through
 * the group's RemoveDragon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class DragonBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        public Image[] dragonImage;
        private Animator[] dragonAnimator;

        private DragonGroupBehavior gb;
        private PoolView pv;

        private Vector3 startPosition;
        private Vector3 endPosition;
        private AnimationCurve hitCurve;

        private bool _isDeath = false;
        public bool isDeath
        {
            get { return _isDeath; }
        }

        public GameObject dimBg;


        public GameObject lockIcon;
        private float lockTimer;

        int tweenId = -1;

        private void Awake()
        {
            SpriteRenderer[] images = GetComponentsInChildren<SpriteRenderer>();
            // This includes this object's own animators and those of every active child.
            dragonAnimator = this.GetComponentsInChildren<Animator>();

            // The curve keeps green and blue at 0.3 for the first 60% of a hit flash (0.42 of its
            // 0.7 seconds), then raises them to 1.
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1, 1));
        }
        public void InitDragon(TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // Zero or negative life unregisters the dragon straight away, so SpawnDragon skips
            // registration.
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

            foreach (var anim in dragonAnimator)
            {
                anim.speed = 1;
                anim.Play("appear");
            }

            foreach (var image in dragonImage)
            {
                image.color = new Color(1, 1, 1, 1);
            }

            // Colliders are switched on for every child, so each part can be hit again after a
            // previous hide or death.
            Collider2D[] col = this.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var c in col)
            {
                c.enabled = true;
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);

            Collider2D[] col = this.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var c in col)
            {
                c.enabled = false;
            }

            foreach (var anim in dragonAnimator)
            {
                anim.speed = 1;
            }
            // After one second every animator plays "null" and the group is deactivated once.
            // RemoveDragon below runs right away, before this callback.
            LeanTween.value(this.gameObject, 0, 1f, 1f)
                .setOnComplete(() =>
                {
                    foreach (var anim in dragonAnimator)
                    {
                        anim.Play("null");
                    }
                    gb.DisableGameObject();
                });

            gb.RemoveDragon(this);


        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
            _isDeath = true;

            LeanTween.cancel(tweenId);

            Collider2D[] col = this.gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var c in col)
            {
                c.enabled = false;
            }

            foreach (var image in dragonImage)
            {
                image.color = Color.white;
            }

            // The death state is entered at speed 0, so the animation does not advance while the
            // images fade.
            foreach (var anim in dragonAnimator)
            {
                anim.speed = 0;
                anim.Play("death");
            }
            GameObject temp = this.gameObject;
            Transform pTransform = this.gameObject.transform;

            // Active Coin Explosive Animation
            foreach (Transform child in temp.transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    foreach (Transform grandChild in child)
                    {
                        // Instantiate
                        GameObject dragonCoinParticle = Instantiate(pv.coinExplosive);
                        dragonCoinParticle.transform.parent = grandChild;                        
                        dragonCoinParticle.transform.localPosition = new Vector3(0, 0, 0);

                        pTransform = dragonCoinParticle.transform;

                        Destroy(dragonCoinParticle, 2f);
                    }
                }       
            }

            // The UI images fade from opaque to transparent over one second.
            LeanTween.value(this.gameObject, 1, 0, 1f)
                .setOnUpdate((float t) =>
                {
                    foreach (var image in dragonImage)
                    {
                        image.color = new Color(1, 1, 1, t);
                    }
                });

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Seat numbers start at 1 and the lists start at 0.
            int seatId = pv.playerDict[playerId].seatId - 1;

            // Types above 300 go to the seat gun's bomb effect with specialParam[2]. Other types
            // get the counting payout text, scaled 1.5 times.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(this.transform.position, deathInfo.specialParam[2].AsInt, 102);
            }
            else
            {
                // Point Animation
                GameObject payoutText = Instantiate(pv.ReturnPayoutText(playerId));
                payoutText.transform.position = pTransform.position;
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

                Text proceedsText = payoutText.GetComponentInChildren<Text>();
                LeanTween.value(this.gameObject, 0, 1, 1f)
                    .setOnUpdate((float t) =>
                    {
                        proceedsText.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                    })
                    .setOnComplete(() =>
                    {
                        proceedsText.text = deathInfo.payout.ToString("###,###,###,##0");

                    });

                // Type 0 is used when the kill is the local player's and 1 otherwise. The coin
                // effect starts 0.8 seconds later.
                int type = 1;
                if (isMySelf)
                {
                    type = 0;
                }

                LeanTween.delayedCall(this.gameObject, 0.8f, () =>
                {
                    pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type);
                });

                if (payoutText != null)
                {
                    Destroy(payoutText, 5f);
                }
            }

            // Remove Animation
            LeanTween.value(this.gameObject, 0, 1f, 2f)
                .setOnComplete(() =>
                {
                    foreach (Transform child in temp.transform)
                    {
                        if (child.gameObject.activeInHierarchy)
                        {
                            foreach (Transform grandChild in child)
                            {
                                foreach (Transform gGrandChild in grandChild)
                                {
                                    Destroy(gGrandChild.gameObject);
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
            tweenId = LeanTween.value(this.gameObject, 0, 1f, 0.7f)
                .setOnUpdate((float t) =>
                {
                    // p holds at 0.3 until t = 0.6 and then climbs to 1, so the red tint stays
                    // strong before fading back to white.
                    float p = hitCurve.Evaluate(t);
                    foreach (var image in dragonImage)
                    {
                        image.color = new Color(1, p, p, 1);
                    }
                }
                ).id;
        }

        /// <summary>
        /// Transform.Find looks for a direct child named "HitTarget" and returns null when there is
        /// none.
        /// </summary>
        public Transform ActiveGragonPart()
        {
            return this.gameObject.transform.Find("HitTarget");
        }

        /// <summary>
        /// Each lock resets the timer, and Update hides the icon after more than 0.35 seconds of
        /// visibility.
        /// </summary>
        public void EnableLockIcon()
        {
            lockTimer = 0;
            lockIcon.SetActive(true);
        }

        private void Update()
        {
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
