/*
 * Drives one fish on the pool view: it tints the fish on hits, fades it out when its group is
 * cleared, and runs its death sequence of payout text, flying coins and removal. Awake splits
 * child sprites into body and shadow sets and builds the hit tint curve. InitFish must run next,
 * since the later methods use the group (gb) and pool view (pv) it stores. A single tweenId is
 * shared, so a new hit tint, a group clear or a death cancels the running tint. Special fish call
 * StoreDeathInfo first and SpecialDie later, which replays Death with the stored player and
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class FishBehavior : MonoBehaviour
    {
        /// <summary>
        /// Selects the payout layout in Death: values 14 up to 99 take the explode-and-fly-to-gun
        /// path, values below 14 get a payout text scaled to 0.7, and all other values use the
        /// plain path at full scale.
        /// </summary>
        [SerializeField]
        private int fishType;

        public int FishType
        {
            get
            {
                return fishType;
            }
        }

        /// <summary>
        /// Target data from InitFish; its lifePoint and specialType decide early removal and
        /// special effects, while the payout shown on death comes from the deathFish argument
        /// instead.
        /// </summary>
        public TargetObject.TargetInfo fish;

        /// <summary>
        /// Body sprites are faded with white and shadow sprites with black, so each set keeps its
        /// own base color while alpha drops.
        /// </summary>
        private SpriteRenderer[] fishImage;
        private SpriteRenderer[] fishShadow;
        private Animator[] fishAnimator;

        private GroupBehavior gb;
        private PoolView pv;

        /// <summary>
        /// Id of the running hit-tint tween, -1 until HitFishEffect first runs; Death and
        /// SpeedUpAnimation cancel it so the tint cannot overwrite their colors.
        /// </summary>
        private int tweenId = -1;

        private Vector3 startPosition;
        private Vector3 endPosition;

        private AnimationCurve hitCurve;

        //不能直接用is physics stop 是因為S1會在死掉亮, S3 static 會回復 is physics stop
        private bool _isDeath;
        public bool isDeath
        {
            get {
                return _isDeath;
            }
        }

        /// <summary>
        /// Index 0 is used when the killer is this client's player and index 1 otherwise, so both
        /// entries must exist whenever the array is not empty.
        /// </summary>
        public Text[] payTextsArr;

        /// <summary>
        /// Filled by StoreDeathInfo and read only by SpecialDie, together with _deathFish.
        /// </summary>
        private int _playerId;

        private TargetObject.TargetInfo _deathFish;

        /// <summary>
        /// Seconds, in the plain death path, before the coins launch and the fish starts fading.
        /// </summary>
        public float delayFadeOutTime = 2.5f;

        public GameObject[] specialEffectObj;

        //special path
        public Animator moveAnimator;
        public Animator groupMoveAnimator;
        public PathPatternMove ppm;
        /// <summary>
        /// When set, OnEnable plays the move animator state whose name the group returns.
        /// </summary>
        public bool getSpecialPath = false;

        private void Awake()
        {
            // GetComponentsInChildren skips inactive children by default, so only sprites that are
            // active at Awake get the hit tint and the fades.
            SpriteRenderer[] tempSprite = GetComponentsInChildren<SpriteRenderer>();
            //找到所有會有Animation 魚的地方 給fishAnimator陣列裡
            Animator[] animators = GetComponentsInChildren<Animator>();
            fishAnimator = animators;

            //設定曲線
            hitCurve = new AnimationCurve();
            // The curve holds 0.3 from t=0 to t=0.6, then climbs to 1 at t=1; HitFishEffect feeds
            // it to green and blue, so the fish stays red for most of a hit and then returns to
            // white.
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1, 1f, 0, 0));

            // Reserves room for 5000 simultaneous LeanTween tweens; each death spawns several
            // tweens, including a chain for every coin.
            LeanTween.init(5000);

            List<SpriteRenderer> tmpImg = new List<SpriteRenderer>();
            List<SpriteRenderer> tmpShadow = new List<SpriteRenderer>();
            //區分魚與陰影
            foreach (SpriteRenderer image in tempSprite)
            {
                // Sprites tagged Shadow go to the shadow set; every other sprite, effects
                // included, counts as body.
                if (image.tag == "Shadow")
                {
                    tmpShadow.Add(image);
                }
                else
                {
                    tmpImg.Add(image);
                }
            }

            fishImage = tmpImg.ToArray();
            fishShadow = tmpShadow.ToArray();
        }

        /// <summary>
        /// Must be called before any other method is used, because it stores the group and pool
        /// view that every later death and fade path dereferences.
        /// </summary>
        public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv)
        {
            fish = fishInfo;
            this.gb = gb;
            this.pv = pv;

            // A fish that arrives with lifePoint 0 or less is handed back to its group at once,
            // but the method continues and can still enable an effect object.
            if (fish.lifePoint <= 0)
            {//防止沒死掉的魚出現
                gb.RemoveFish(this);
            }

            // specialEffectObj is indexed by specialType - 7, so types 7 and up map to slots 0, 1,
            // ...; types 6 and 9 have no effect object.
            if (fish.specialType >= 6 && specialEffectObj.Length > 0)
            {
                if (fish.specialType == 9)
                    return;

                if (fish.specialType >= 7 && specialEffectObj[fish.specialType - 7] != null)
                    specialEffectObj[fish.specialType - 7].SetActive(true);
            }
        }

        // group fish clear 
        public void SpeedUpAnimation()
        {
            // The fish is flagged dead first, so isDeath already reads true during the 0.5 s fade,
            // before the group drops it on completion.
            _isDeath = true;

            if (gameObject == null)
                return;

            //進入特殊動作return
            foreach (Animator anim in fishAnimator)
            {
                // Every child animator runs at triple speed for the clear.
                if (anim != null)
                    anim.speed = 3f;
            }

            //取消moving中的animator
            LeanTween.cancel(tweenId);

            //disable collider
            Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>();
            // Colliders are switched off at once so the fading fish can no longer be hit.
            foreach (Collider2D col in colliders)
            {
                if (gameObject != null)
                    col.enabled = false;
            }

            //fade out
            LeanTween.value(gameObject, 1, 0, 0.5f).setOnUpdate((float value) => {
                foreach (SpriteRenderer sr in fishImage)
                {
                    sr.color = new Color(1, 1, 1, value);
                }
                foreach (SpriteRenderer sr in fishShadow)
                {
                    sr.color = new Color(0, 0, 0, value);
                }
            }).setOnComplete(() => {
                // Removal waits for the fade to end, so the group still holds the fish for those
                // 0.5 s.
                gb.RemoveFish(this);
            });
        }

        /// <summary>
        /// Used for special fish whose death is played later: it clears the target type and
        /// detaches the fish from its group now, and keeps the player and target for SpecialDie.
        /// </summary>
        public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish)
        {
            //precise kill 不應該顯示
            pv.gameArea.RemoveType(deathFish.targetId);
            gb.RemoveFish(this);
            _isDeath = true;

            //store death info for special fish
            _playerId = playerId;
            _deathFish = deathFish;
        }

        public void SpecialDie()
        {
            // Needs StoreDeathInfo to have run first, since it passes the player and target saved
            // there.
            Death(_playerId, _deathFish);
        }

        public void OnEnable()
        {
            // gb is null until InitFish runs, so the first enable of a newly created fish skips
            // the special path; later enables pick a path.
            if (getSpecialPath && gb != null)
            {
                string specialFishPathName = gb.GetSpecialPathId();
                moveAnimator.Play(specialFishPathName);
            }
        }

        /// <summary>
        /// Runs the kill sequence. If the killer's playerId is missing from pv.playerDict, the fish
        /// is left dead, collider-less and white, but it is neither removed from its group nor
        /// destroyed. Target types 201, 202 and 203 hand the kill to the killer's gun and destroy
        /// the fish at once. Every other target plays the death animation, the payout and the
        /// coins.
        /// </summary>
        public void Death(int playerId, TargetObject.TargetInfo deathFish)
        {
            pv.gameArea.RemoveType(deathFish.targetId);
            //不能直接用is physics stop 是因為S1會在死掉亮, S3 static 會回復 is physics stop
            _isDeath = true;

            //取消moving中的animator
            LeanTween.cancel(tweenId);

            if (gameObject == null)
                return;

            //disable collider
            Collider2D[] colliders = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in colliders)
            {
                col.enabled = false;
            }

            foreach (SpriteRenderer sr in fishImage)
            {
                // Clears any red hit tint left by HitFishEffect, whose tween was cancelled above
                // at an arbitrary point.
                sr.color = Color.white;
            }

            if (!pv.playerDict.ContainsKey(playerId))
            {
                return;
            }

            // Seat ids are 1-based while gunList and userList are 0-based, so seat 1 uses index 0.
            int seatId = pv.playerDict[playerId].seatId - 1;

            if (fish.specialType >= 6 && specialEffectObj.Length > 0)
            {
                // The gun is told about the special type before the effect object is switched off;
                // type 9 returns here and skips all target-type handling and the death animation.
                pv.gunList[seatId].SendSpecialFish(fish.specialType);

                if (specialEffectObj.Length > 0)
                {
                    if (fish.specialType == 9)
                        return;

                    if (fish.specialType >= 7 && specialEffectObj[fish.specialType - 7] != null)
                    {
                        specialEffectObj[fish.specialType - 7].SetActive(false);
                    }
                }
            }

            // These target types end with the gun taking over: 201 equips the drill, 202 the laser
            // gun, and 203 starts the bomb at the fish position with the third special parameter
            // as its argument.
            if (deathFish.targetType == 201)
            {
                pv.gunList[seatId].EquipDrill();
                if (gameObject != null)
                    Destroy(gameObject);
            }
            else if (deathFish.targetType == 202)
            {
                pv.gunList[seatId].EquipLaserGun();
                if (gameObject != null)
                    Destroy(gameObject);
            }
            else if (deathFish.targetType == 203)
            {
                //Fish 4 / Arcade - 999002 Bomber
                pv.gunList[seatId].PreBombExplose(transform.position, deathFish.specialParam[2].AsInt);
                if (gameObject != null)
                    Destroy(gameObject);
            }

            else
            {
                Text curTextText;

                //當前座標
                Vector3 position = transform.position;
                Quaternion rotation = transform.rotation;

                gameObject.name += "_die";

                // The move animator is rebound and parked on its null state so the path animation
                // no longer drives the transform.
                if (moveAnimator != null)
                {
                    //record current animation state
                    float curAnimTime = moveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    int curAnimHashTagId = moveAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    //reset animation
                    moveAnimator.Rebind();

                    //play null animation (bind on it)
                    moveAnimator.Play("null");
                }

                if (groupMoveAnimator != null)
                {
                    float groupAnimTime = groupMoveAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    int groupAnimHashTagId = groupMoveAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    // The group animator is rebound and then resumed on the same state at the same
                    // normalized time, so its playback continues from where it was.
                    groupMoveAnimator.Rebind();
                    //play his state
                    groupMoveAnimator.Play(groupAnimHashTagId, 0, groupAnimTime);
                }

                if (ppm != null)
                {
                    ppm.isDeath = true;
                }

                // Reparented under the fish holder with its world position kept, so the dying fish
                // leaves the moving group.
                transform.SetParent(pv.fishHolder.transform, true);

                foreach (Animator anim in fishAnimator)
                {
                    anim.Play("death");
                }

                // Position and rotation are written back after the rebinds, since Rebind can reset
                // animated transform values.
                gameObject.transform.position = position;
                gameObject.transform.rotation = rotation;

                GameObject payoutText = null;

                //給分動畫
                if (payTextsArr.Length > 0)
                {
                    //死亡動畫會帶下去
                    if (pv.CheckIsPlayer(playerId))
                    {
                        // pv.CheckIsPlayer decides which built-in text is shown, and each text is
                        // reset to upright world rotation.
                        payTextsArr[0].gameObject.SetActive(true);
                        curTextText = payTextsArr[0];
                        payTextsArr[0].transform.rotation = Quaternion.identity;
                    }
                    else
                    {
                        payTextsArr[1].gameObject.SetActive(true);
                        curTextText = payTextsArr[1];
                        payTextsArr[1].transform.rotation = Quaternion.identity;
                    }
                }

                //銅板飛向的金額, 如果是代表別人魚死亡飛向其他玩家金額, 如果是自己的, 就是自己死亡飛向自己的金額
                int numCoin = 3;

                //如果魚的type 是一般魚 數字越小 錢越大
                if (fishType >= 14 && fishType < 100)
                {
                    //爆炸動畫
                    GameObject coinExplosive = Instantiate(pv.coinExplosive);
                    // The explosion prefab is placed at the death spot and removed after 3 s.
                    coinExplosive.transform.localPosition = position;

                    if (coinExplosive != null)
                        Destroy(coinExplosive, 3f);

                    LeanTween.delayedCall(gameObject, 1f, () =>
                    {
                        // After 1 s the fish flies for 1 s to the killer's gun position for its
                        // fishType; the payout text is then spawned on it and parented so it
                        // travels with the fish.
                        LeanTween.move(gameObject, pv.gunList[seatId].GetFishMovePos(fishType).position, 1f).setOnComplete(() =>
                        {
                            payoutText = Instantiate(pv.ReturnPayoutText(playerId));
                            payoutText.transform.position = gameObject.transform.position;
                            payoutText.transform.localRotation = Quaternion.identity;
                            curTextText = payoutText.GetComponentInChildren<Text>();
                            payoutText.transform.SetParent(gameObject.transform);
                            curTextText.text = "0";

                            LeanTween.delayedCall(gameObject, 0.2f, () =>
                            {
                                LeanTween.value(gameObject, 0, 1, 1.5f).setOnUpdate((float t) =>
                                {
                                    // Counts up from 0 to payout over 1.5 s: with payout 1200 and
                                    // t = 0.5 it shows 600, and the format adds thousands
                                    // separators, so 1234567 shows as 1,234,567.
                                    curTextText.text = ((deathFish.payout) * t).ToString("###,###,###,##0");
                                }).setOnComplete(() =>
                                {
                                    curTextText.GetComponent<Animator>().Play("play");
                                    // The final value is written exactly so that rounding in the
                                    // count-up cannot leave it short.
                                    curTextText.text = deathFish.payout.ToString("###,###,###,##0");
                                });
                            });

                            // Destroyed 2.7 s after it spawns, about 1 s after the 0.2 s delay and
                            // 1.5 s count-up end.
                            if (payoutText != null)
                                Destroy(payoutText, 2.7f);

                            // Coins and the shrink-out start here, 2 s after death, so with the
                            // 2.5 s wait inside EnableDieEffect the coins leave at about 4.5 s.
                            StartCoroutine(EnableDieEffect(numCoin, position, playerId, seatId, deathFish.payout));
                        });


                    });

                    // The callbacks above capture the variable numCoin, not its value, and run a
                    // second later, so EnableDieEffect receives 6 while the plain path below uses
                    // 3.
                    numCoin = 6;
                }
                else
                {
                    payoutText = Instantiate(pv.ReturnPayoutText(playerId));
                    payoutText.transform.position = gameObject.transform.position;
                    payoutText.transform.localRotation = Quaternion.identity;
                    curTextText = payoutText.GetComponentInChildren<Text>();

                    // Only fishType below 14 shrinks the text; values of 100 and above keep full
                    // scale.
                    if (fishType < 14)
                    {
                        payoutText.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    }
                    curTextText.text = deathFish.payout.ToString("###,###,###,##0");
                    curTextText.GetComponent<Animator>().Play("play1");


                    // After delayFadeOutTime (2.5 s by default) three coins launch and the fish
                    // fades over 0.5 s; the object is destroyed 6 s after death and the text after
                    // 3 s.
                    LeanTween.delayedCall(gameObject, delayFadeOutTime, () =>
                    {
                        for (int i = 0; i < numCoin; i++)
                        {
                            StartCoroutine(flyCoin(i, position, playerId, seatId, deathFish.payout));
                        }


                        //關魚 fade out
                        LeanTween.value(gameObject, 1, 0, 0.5f).setOnUpdate((float value) =>
                        {
                            foreach (SpriteRenderer sr in fishImage)
                            {
                                sr.color = new Color(1, 1, 1, value);
                            }
                            foreach (SpriteRenderer sr in fishShadow)
                            {
                                sr.color = new Color(0, 0, 0, value);
                            }
                        });
                    });


                    if (gameObject != null)
                        Destroy(gameObject, 6f);

                    if (payoutText != null)
                        Destroy(payoutText, 3f);
                }

                // Both remaining paths detach the fish from its group right away, while their
                // delayed callbacks go on running on the GameObject.
                gb.RemoveFish(this);
            }
        }

        /// <summary>
        /// Plays one coin of the payout shower. Coin i starts i × 0.2 s late, so three coins leave
        /// at 0, 0.2 and 0.4 s. Each coin spawns up to 1.5 units right of the start point, bounces
        /// up 1, back down, up 0.5, and then flies to the seat's coin position, with each leg
        /// taking 0.3 s.
        /// </summary>
        private IEnumerator flyCoin(int i, Vector3 position, int playerId, int seatId, double payout)
        {
            float delay = i * 0.2f;
            yield return new WaitForSeconds(delay);
            GameObject tempCoin = Instantiate(pv.CheckPlayerCoin(playerId));
            // paytext is the prefab reference itself, handed to the seat for its add-coin effect.
            GameObject paytext = pv.ReturnPayoutText(playerId);
            tempCoin.transform.localPosition = new Vector3(position.x + Random.Range(0, 1.5f), position.y, position.z);
            LeanTween.moveY(tempCoin, position.y + 1f, 0.3f).setOnComplete(() =>
            {
                LeanTween.moveY(tempCoin, position.y, 0.3f).setOnComplete(() =>
                {
                    LeanTween.moveY(tempCoin, position.y + 0.5f, 0.3f).setOnComplete(() =>
                    {
                        LeanTween.move(tempCoin, pv.userList[seatId].coinPos.transform.position, 0.3f).setOnComplete(() =>
                        {
                            // Only the first coin triggers the seat's win and add-coin effects, so
                            // the payout is credited visually once however many coins fly.
                            if (i == 0)
                            {
                                pv.userList[seatId].PlayWinEffect();
                                pv.userList[seatId].PlayAddCoinEffect(paytext, payout);
                            }
                            tempCoin.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                            LeanTween.cancel(tempCoin);
                        });
                    });
                });
            });
            // Destroy is scheduled at spawn: the four 0.3 s legs end at 1.2 s, so the coin
            // disappears 0.1 s after reaching the seat.
            Destroy(tempCoin, 1.3f);
        }

        /// <summary>
        /// Restarting cancels the previous tint, so repeated hits begin again from full red. Over
        /// 0.7 s, green and blue follow hitCurve: t = 0.3 gives color (1, 0.3, 0.3) and t = 1 gives
        /// white. The id is kept so that Death and SpeedUpAnimation can stop the tint.
        /// </summary>
        public void HitFishEffect()
        {

            LeanTween.cancel(tweenId);

            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) =>
            {
                var colorPer = hitCurve.Evaluate(t);
                foreach (SpriteRenderer sr in fishImage)
                {
                    sr.color = new Color(1, colorPer, colorPer, 1);
                }
            }).id;
        }

        /// <summary>
        /// Final stage of the explode path: after 2.5 s the coins fly from where the fish now is,
        /// at the gun. The fish then spins, shrinks to zero and fades over 2 s, and it is destroyed
        /// 4 s after the wait.
        /// </summary>
        private IEnumerator EnableDieEffect(int numCoin, Vector3 position, int playerId, int seatId, double payout)
        {
            yield return new WaitForSeconds(2.5f);

            for (int i = 0; i < numCoin; i++)
            {
                StartCoroutine(flyCoin(i, transform.position, playerId, seatId, payout));
            }

            // Scale is captured once, so each tween step multiplies the original size rather than
            // the already shrunk one.
            Vector3 size = transform.localScale;

            //開啟旋轉倒數
            InvokeRepeating("Rotate", .05f, .02f);

            LeanTween.value(gameObject, 1, 0f, 2f).setOnUpdate((float value) =>
            {
                transform.localScale = new Vector3(size.x * value, size.y * value, size.z * value);
                foreach (SpriteRenderer sr in fishImage)
                {
                    sr.color = new Color(1, 1, 1, value);
                }
                foreach (SpriteRenderer sr in fishShadow)
                {
                    sr.color = new Color(0, 0, 0, value);
                }
            });

            if (gameObject != null)
                Destroy(gameObject, 4f);
        }

        void OnDisable()
        {
            // Stops the spin started by EnableDieEffect if the object is disabled before it is
            // destroyed.
            CancelInvoke("Rotate");
        }

        public void Rotate()
        {
            // Turns 10 degrees about -z per call; at the 0.02 s repeat that is about 500 degrees
            // per second.
            transform.Rotate(Vector3.back * 10f);
        }
    }
}
