/*
 * Drives one crocodile boss target: its sprites, collider, sound, hit flash, death and payout
 * display. The group behaviour calls InitCrocodile first and then ShowAnimation or HideAnimation
 * as the target enters or leaves its window. Death, HitFishEffect and EnableLockIcon are called
 * from outside. Each path that ends the target calls back into
 * CrocodileGroupBehavior.RemoveCrocodile. Tween ids are kept so that a new hit effect or a death
 * can cancel a colour tween that is still running.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class CrocodileBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        /// <summary>
        /// Animators on this object only; the death and hide paths freeze or reset just these.
        /// </summary>
        Animator[] crocodileAnimator;
        Animator[] crocodileChildAnimator;
        SpriteRenderer[] crocodileImage;
        SpriteRenderer[] crocodileShadow;
        CrocodileGroupBehavior gb;
        PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        AnimationCurve hitCurve;

        /// <summary>
        /// Set by HideAnimation and Death and cleared by ShowAnimation; exposed read-only through
        /// isDeath.
        /// </summary>
        bool _isDeath;
        public bool isDeath { get { return _isDeath; } }

        /// <summary>
        /// Id of the running hit-flash tween, or -1 before any hit.
        /// </summary>
        int tweenId = -1;
        int childTweenId = -1;

        void Awake()
        {
            // Splits child sprites by tag: those tagged "Shadow" are tinted black, and all others
            // form the body that flashes and fades.
            SpriteRenderer[] tmp = GetComponentsInChildren<SpriteRenderer>();
            crocodileAnimator = GetComponents<Animator>();
            crocodileChildAnimator = GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

            List<SpriteRenderer> tmpCrocodile = new List<SpriteRenderer>();
            List<SpriteRenderer> tmpShadow = new List<SpriteRenderer>();

            foreach(SpriteRenderer sprite in tmp)
            {
                if ( sprite.tag == "Shadow")
                {
                    tmpShadow.Add(sprite);
                }
                else
                {
                    tmpCrocodile.Add(sprite);
                }
            }

            crocodileImage = tmpCrocodile.ToArray();
            crocodileShadow = tmpShadow.ToArray();

        }

        /// <summary>
        /// Must run before ShowAnimation, because it sets the group and pool view that the other
        /// methods use.
        /// </summary>
        public void InitCrocodile(TargetObject.TargetInfo fishInfo, CrocodileGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A target with no life points removes itself at once. RemoveCrocodile clears the
            // group's exist flag, which makes SpawnCrocodile return before registering it.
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

            // Stops any running hit flash so the colour reset below is not overwritten.
            LeanTween.cancel(tweenId);
            foreach (SpriteRenderer s in crocodileImage)
            {
                s.color = new Color(1, 1, 1, 1);
            }
            foreach (SpriteRenderer s in crocodileShadow)
            {
                s.color = new Color(0, 0, 0, 1);
            }

            if (bossCollider != null)
            {
                bossCollider.enabled = true;
            }

            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(false);
            }

            sfx.PlayBoss3();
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
            foreach (SpriteRenderer s in crocodileImage)
            {
                s.color = new Color(1, 1, 1, 1);
            }
            // Waits one second before putting the animators back to normal speed and the "null"
            // state and deactivating the group.
            LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setOnComplete(() =>
            {
                foreach (Animator animator in crocodileAnimator)
                {
                    animator.speed = 1f;
                    animator.Play("null");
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

            foreach (SpriteRenderer s in crocodileImage)
            {
                s.color = Color.white;
            }
            // Freezes the animators on the current frame while the sprites fade out over one
            // second.
            foreach (Animator animator in crocodileAnimator)
            {
                animator.speed = 0;
            }

            LeanTween.value(gameObject, 1.0f, 0.0f, 1.0f).setOnUpdate((float t) =>
            {
                foreach (SpriteRenderer s in crocodileImage)
                {
                    s.color = new Color(1, 1, 1, t);
                }
                foreach (SpriteRenderer s in crocodileShadow)
                {
                    s.color = new Color(0, 0, 0, t);
                }
            }).setOnComplete(() =>
            {
                foreach (Animator animator in crocodileAnimator)
                {
                    animator.speed = 1f;
                    animator.Play("null");
                    gb.DisableGameObject();
                }
            });

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Seats are numbered from 1; the minus one turns the seat into an index into gunList
            // and userList.
            int seatId = pv.playerDict[playerId].seatId - 1;

            // Target types above 300 hand the kill to the seat's gun through PreBossBombExplose,
            // with the third special parameter and the code 104. Otherwise a coin explosion and a
            // payout counter are shown here.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 104);
            }
            else
            {
                GameObject coinAnimation = Instantiate(pv.coinExplosive);
                coinAnimation.transform.position = gameObject.transform.position;
                Destroy(coinAnimation, 2.0f);

                GameObject text = Instantiate(pv.ReturnPayoutText(playerId));
                text.transform.position = gameObject.transform.position;
                text.transform.localRotation = Quaternion.identity;
                text.transform.localScale = Vector3.one;
                Text state = text.GetComponentInChildren<Text>();
                // Counts the shown payout up from 0 over one second. Example: a payout of 12500
                // shows 6250 with digit grouping halfway through, and the exact value on
                // completion.
                LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setOnUpdate((float t) =>
                {
                    state.text = (deathInfo.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    state.text = deathInfo.payout.ToString("###,###,###,##0");
                });

                // 0 marks a coin effect for the local player and 1 marks one for another player.
                int pointType = 1;
                if (isMySelf)
                {
                    pointType = 0;
                }
                // The seat's coin effect starts 0.8 s after the kill, while the counter is still
                // running.
                LeanTween.delayedCall(gameObject, 0.8f, () =>
                {
                    pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, pointType);
                });
                
                if(text != null)
                {
                    Destroy(text, 5.0f);
                }
            }
            gb.RemoveCrocodile(this);
            for (int i = 0; i < coinBlast.Length; i++)
            {
                coinBlast[i].SetActive(true);
            }
        }

        public GameObject dimBg;

        /// <summary>
        /// Cancels the previous flash so repeated hits restart it. Each flash starts red, colour
        /// (1,0,0), and fades linearly back to white over 0.7 s.
        /// </summary>
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);

            tweenId = LeanTween.value(gameObject, 0.0f, 1.0f, 0.7f).setOnUpdate((float t) =>
            {
                foreach (SpriteRenderer s in crocodileImage)
                {
                    s.color = new Color(1, t, t, 1);
                }
            }).id;
        }

        public CapsuleCollider2D bossCollider;

        public GameObject[] coinBlast;
        public FishSfxController sfx;

        public GameObject lockIcon;
        float lockTimer = 0.0f;
        /// <summary>
        /// Calling this again while the icon is showing restarts its 0.35 s display time.
        /// </summary>
        public void EnableLockIcon()
        {
            lockTimer = 0.0f;
            lockIcon.SetActive(true);
        }

        /// <summary>
        /// Hides the lock icon once it has been active for more than 0.35 s of frame time.
        /// </summary>
        void Update()
        {
            if (lockIcon != null && lockIcon.activeInHierarchy)
            {
                lockTimer = lockTimer + Time.deltaTime;
                if (lockTimer > 0.35f)
                {
                    lockIcon.SetActive(false);
                }
            }
        }
    }
}
