/*
 * Handles the visuals of one crocodile target and reports its removal to the owning
 * CrocodileGroupBehavior. Awake sorts the child sprites into body and shadow sets, and
 * InitCrocodile binds the target data, the group and the pool view. The group calls ShowAnimation
 * when its window opens and HideAnimation when it closes. Death takes the place of HideAnimation
 * on a kill: it fades the sprites, pays out through the seat's gun or user entry, and unregisters
 * through the group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class CrocodileBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        private Animator[] crocodileAnimator;
        private Animator[] crocodileChildAnimator;

        private SpriteRenderer[] crocodileImage;
        private SpriteRenderer[] crocodileShadow;

        private CrocodileGroupBehavior gb;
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
        public CapsuleCollider2D bossCollider;
        public GameObject[] coinBlast;
        public FishSfxController sfx;

        public GameObject lockIcon;
        private float lockTimer;

        int tweenId = -1;
        int childTweenId = -1;

        private void Awake()
        {
            // Sprites tagged "Shadow" go to the shadow set, which Death fades as black. Every
            // other child sprite is tinted as body.
            SpriteRenderer[] images = GetComponentsInChildren<SpriteRenderer>();
            // GetComponents reads only this object's animators, which are the ones Death freezes
            // and the hide callbacks reset.
            crocodileAnimator = this.GetComponents<Animator>();
            crocodileChildAnimator = this.GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f));
            hitCurve.AddKey(new Keyframe(1, 1));

            List<SpriteRenderer> tmpImage = new List<SpriteRenderer>();
            List<SpriteRenderer> tmpShadow = new List<SpriteRenderer>();
            foreach (SpriteRenderer image in images)
            {
                if (image.tag == "Shadow")
                {
                    tmpShadow.Add(image);
                }
                else
                {
                    tmpImage.Add(image);
                }
            }
            crocodileImage = tmpImage.ToArray();
            crocodileShadow = tmpShadow.ToArray();
        }
        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target with no life left unregisters at once. This clears the group's exist flag,
            // so SpawnCrocodile skips registration.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveCrocodile(this);
            }

            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }
        }

        public void ShowAnimation()
        {
            _isDeath = false;

            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }


            // Cancelling the hit tween keeps a running red tint from overwriting the colour reset
            // below.
            LeanTween.cancel(tweenId);

            foreach (var image in crocodileImage)
            {
                image.color = new Color(1, 1, 1, 1);
            }

            if (bossCollider != null)
            {
                bossCollider.enabled = true;
            }

            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }

            if (sfx != null)
            {
                sfx.PlayBoss3();
            }
        }

        public void HideAnimation()
        {

            _isDeath = true;

            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            gb.RemoveCrocodile(this);

            if (bossCollider != null)
            {
                bossCollider.enabled = false;
            }

            foreach (var image in crocodileImage)
            {
                image.color = new Color(1, 1, 1, 1);
            }
            // This one-second tween only delays the reset. On completion each animator on this
            // object goes back to speed 1 and the "null" state. The group is deactivated inside
            // that loop, so this needs at least one Animator on this object.
            LeanTween.value(gameObject, 0, 1f, 1f)
                .setOnComplete(() =>
                {
                    foreach (var anim in crocodileAnimator)
                    {
                        anim.speed = 1;
                        anim.Play("null");
                        gb.DisableGameObject();
                    }
                });

            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }

            sfx.StopBoss3();
        }

        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            LeanTween.cancel(childTweenId);

            sfx.StopBoss3();

            if (bossCollider != null)
            {
                bossCollider.enabled = false;
            }

            foreach (var image in crocodileImage)
            {
                image.color = Color.white;
            }

            // Freezing the animators holds the current pose while the sprites fade.
            foreach (var anim in crocodileAnimator)
            {
                anim.speed = 0;
            }

            // Over one second, t runs from 1 to 0, so body sprites fade from opaque white and
            // shadows from opaque black. The completion resets the object as HideAnimation does.
            LeanTween.value(gameObject, 1f, 0, 1f)
                .setOnUpdate((float t) =>
                {
                    foreach (var image in crocodileImage)
                    {
                        image.color = new Color(1, 1, 1, t);
                    }
                    foreach (var image in crocodileShadow)
                    {
                        image.color = new Color(0, 0, 0, t);
                    }
                })
                .setOnComplete(() =>
                {
                    foreach (var anim in crocodileAnimator)
                    {
                        anim.speed = 1;
                        anim.Play("null");
                        gb.DisableGameObject();
                    }
                });

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Seat numbers start at 1 and the gun and user lists at 0, so seat 1 uses index 0.
            int seatId = pv.playerDict[playerId].seatId - 1;

            // Types above 300 pass the effect to the seat's gun along with specialParam[2]. All
            // other types get the coin burst and the counting text here.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(this.transform.position, deathInfo.specialParam[2].AsInt, 104);
            }
            else
            {
                // Coin animation
                GameObject coinParticle = Instantiate(pv.coinExplosive);
                coinParticle.transform.position = this.gameObject.transform.position;
                Destroy(coinParticle, 2f);

                // Point Animation
                GameObject payoutText = Instantiate(pv.ReturnPayoutText(playerId));
                payoutText.transform.position = this.gameObject.transform.position;
                payoutText.transform.localRotation = Quaternion.identity;
                payoutText.transform.localScale = Vector3.one;

                Text proceedsText = payoutText.GetComponentInChildren<Text>();
                // The text counts up over one second: a payout of 5000 reads "2,500" at t = 0.5,
                // and the exact payout is written on completion. The format groups digits in
                // threes and always shows at least "0".
                LeanTween.value(gameObject, 0, 1, 1f)
                    .setOnUpdate((float t) =>
                    {
                        proceedsText.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                    })
                    .setOnComplete(() =>
                    {
                        proceedsText.text = deathInfo.payout.ToString("###,###,###,##0");
                    });

                // Type is 0 for the local player's kill and 1 otherwise. The coin effect starts
                // after 0.8 seconds, and the text lives for 5 seconds.
                int type = 1;
                if (isMySelf)
                {
                    type = 0;
                }
                LeanTween.delayedCall(gameObject, 0.8f, () => 
                {
                    pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, type);
                });

                if (payoutText != null)
                {
                    Destroy(payoutText, 5f);
                }
            }
            gb.RemoveCrocodile(this);

            // The coin blasts stay on until ShowAnimation, HideAnimation or InitCrocodile turns
            // them off.
            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(true);
            }
        }

        /// <summary>
        /// Each hit restarts a 0.7-second tint that goes from pure red (1, 0, 0) back to white in a
        /// straight line. The stored id lets the next hit, ShowAnimation or removal cancel it.
        /// </summary>
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(gameObject, 0, 1f, 0.7f)
                .setOnUpdate((float t) =>
                {
                    foreach (var image in crocodileImage)
                    {
                        image.color = new Color(1, t, t, 1);
                    }
                }
                ).id;
        }

        /// <summary>
        /// Resetting the timer keeps the icon up through repeated locks. Update hides it once it
        /// has been shown for more than 0.35 seconds.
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
