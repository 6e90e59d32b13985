/*
 * Drives one dragon boss target built from child parts: appear and death animations, hit flash,
 * coin bursts, payout display and a lock icon. The group behaviour calls InitDragon, then
 * ShowAnimation or HideAnimation as the window opens or closes. Death and HitFishEffect are called
 * from outside. Each ending path calls DragonGroupBehavior.RemoveDragon, and the group object is
 * deactivated later by a timed tween.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class DragonBehavior : MonoBehaviour
    {
        public TargetObject.TargetInfo fish;
        /// <summary>
        /// Non-shadow sprites; these flash on hit and fade on death.
        /// </summary>
        SpriteRenderer[] dragonImage;
        SpriteRenderer[] dragonShadow;
        Animator[] dragonAnimator;
        DragonGroupBehavior gb;
        PoolView pv;
        Vector3 startPosition;
        Vector3 endPosition;
        /// <summary>
        /// Built in Awake: holds 0.3 until 60% of the flash, then eases up to 1.
        /// </summary>
        AnimationCurve hitCurve;
        bool _isDeath;
        public bool isDeath { get { return _isDeath; } }

        /// <summary>
        /// Id of the running hit-flash tween, or -1 before any hit.
        /// </summary>
        int tweenId = -1;

        void Awake()
        {
            // Splits child sprites by the "Shadow" tag so shadows can be faded in black while the
            // body fades in white.
            SpriteRenderer[] tmp = GetComponentsInChildren<SpriteRenderer>();
            dragonAnimator = GetComponentsInChildren<Animator>();

            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0f, 0f));
            hitCurve.AddKey(new Keyframe(1f, 1f, 0f, 0f));


            List<SpriteRenderer> tmpDragon = new List<SpriteRenderer>();
            List<SpriteRenderer> tmpShadow = new List<SpriteRenderer>();

            foreach (SpriteRenderer sprite in tmp)
            {
                if (sprite.tag == "Shadow")
                {
                    tmpShadow.Add(sprite);
                }
                else
                {
                    tmpDragon.Add(sprite);
                }
            }

            dragonImage = tmpDragon.ToArray();
            dragonShadow = tmpShadow.ToArray();

        }

        public void InitDragon(TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A target with no life points removes itself at once. RemoveDragon clears the group's
            // exist flag, so SpawnDragon returns before registering it.
            if (fish.lifePoint <= 0)
            {
                gb.RemoveDragon(this);
            }
        }

        public GameObject dimBg;

        public void ShowAnimation()
        {
            if (dimBg != null)
            {
                dimBg.SetActive(false);
            }
            _isDeath = false;
            foreach (Animator animator in dragonAnimator)
            {
                animator.speed = 1;
                animator.Play("appear");
            }
            foreach (SpriteRenderer renderer in dragonImage)
            {
                renderer.color = new Color(1, 1, 1, 1);
            }
            // Colliders are looked up on each call, so parts added or removed at runtime are
            // covered.
            Collider2D[] c = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D cs in c)
            {
                cs.enabled = true;
            }
        }

        public void HideAnimation()
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            Collider2D[] c = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D cs in c)
            {
                cs.enabled = false;
            }

            foreach (Animator animator in dragonAnimator)
            {
                animator.speed = 1;
            }

            // After one second the animators go to the "null" state and the group object is
            // deactivated.
            LeanTween.value(gameObject, 0.0f, 1.0f, 1.0f).setOnComplete(() =>
            {
                foreach (Animator animator in dragonAnimator)
                {
                    animator.Play("null");
                }
                gb.DisableGameObject();
            });
            gb.RemoveDragon(this);
        }
        public void Death(int playerId, TargetObject.TargetInfo deathInfo, bool isMySelf)
        {
            _isDeath = true;
            LeanTween.cancel(tweenId);
            Collider2D[] c = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D cs in c)
            {
                cs.enabled = false;
            }
            
            foreach (SpriteRenderer renderer in dragonImage)
            {
                renderer.color = Color.white;
            }
            // Enters the death state frozen at speed 0, so the first frame is held while the
            // sprites fade.
            foreach (Animator animator in dragonAnimator)
            {
                animator.speed = 0;
                animator.Play("death");
            }

            GameObject go = gameObject;
            Transform defaultTf = gameObject.transform;
            // Puts one coin explosion under each grandchild of every active child part. defaultTf
            // ends up as the last coin spawned, or the dragon itself if none, and the payout text
            // is placed there.
            foreach (Transform tf in go.transform)
            {
                if (tf.gameObject.activeInHierarchy)
                {
                    foreach (Transform childTf in tf)
                    {
                        GameObject coinAnimation = Instantiate(pv.coinExplosive);
                        coinAnimation.transform.parent = childTf;
                        coinAnimation.transform.localPosition = new Vector3(0, 0, 0);
                        defaultTf = coinAnimation.transform;
                        Destroy(coinAnimation, 2.0f);
                    }
                }
            }

            // Fades body and shadow alpha from 1 to 0 over one second; nothing is reset at the
            // end.
            LeanTween.value(gameObject, 1.0f, 0.0f, 1.0f).setOnUpdate((float t) =>
            {
                foreach (SpriteRenderer renderer in dragonImage)
                {
                    renderer.color = new Color(1, 1, 1, t);
                }
                foreach (SpriteRenderer renderer in dragonShadow)
                {
                    renderer.color = new Color(0, 0, 0, t);
                }
            });

            pv.ShakeEffect();
            Handheld.Vibrate();

            // Seats are numbered from 1; the minus one turns the seat into an index into gunList
            // and userList.
            int seatId = pv.playerDict[playerId].seatId - 1;
            
            // Target types above 300 hand the kill to the seat's gun through PreBossBombExplose,
            // with the third special parameter and the code 102. Otherwise the payout counter is
            // shown here.
            if (deathInfo.targetType > 300)
            {
                pv.gunList[seatId].PreBossBombExplose(transform.position, deathInfo.specialParam[2].AsInt, 102);
            }
            else
            {
                GameObject text = Instantiate(pv.ReturnPayoutText(playerId));
                text.transform.position = defaultTf.position;
                text.transform.localRotation = Quaternion.identity;
                text.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                Text state = text.GetComponentInChildren<Text>();
                // Counts the payout up from 0 over one second and ends on the exact value.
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
                LeanTween.delayedCall(gameObject, 0.8f, () =>
                {
                    pv.userList[seatId].PlayAddCoinEffect(deathInfo.payout, pointType);
                });
                
                if (text != null)
                {
                    Destroy(text, 5.0f);
                }
            }
            // After two seconds, destroys every object placed under the grandchildren of active
            // parts, which removes the coin bursts spawned above, then deactivates the group.
            LeanTween.value(gameObject, 0.0f, 1.0f, 2.0f).setOnComplete(()=> {
                foreach (Transform tf in go.transform)
                {
                    if (tf.gameObject.activeInHierarchy)
                    {
                        foreach (Transform childTf in tf)
                        {
                            foreach(Transform ctf in childTf)
                            {
                                Destroy(ctf.gameObject);
                            }
                        }
                    }
                }
                gb.DisableGameObject();
            });
            gb.RemoveDragon(this);
        }

        /// <summary>
        /// Cancels the previous flash so repeated hits restart it. The green and blue channels
        /// follow hitCurve: the dragon stays at 0.3 (red) for the first 0.42 s of the 0.7 s tween,
        /// then eases back to white.
        /// </summary>
        public void HitFishEffect()
        {
            LeanTween.cancel(tweenId);

            tweenId = LeanTween.value(gameObject, 0.0f, 1.0f, 0.7f).setOnUpdate((float t) =>
            {
                float hitColor = hitCurve.Evaluate(t);
                foreach (SpriteRenderer renderer in dragonImage)
                {
                    renderer.color = new Color(1, hitColor, hitColor, 1);
                }
            }).id;
        }

        /// <summary>
        /// Returns the direct child named "HitTarget", or null if no such child exists.
        /// </summary>
        public Transform ActiveGragonPart()
        {
            return gameObject.transform.Find("HitTarget");
        }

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
                if(lockTimer > 0.35f)
                {
                    lockIcon.SetActive(false);
                }
            }
        }
    }
}
