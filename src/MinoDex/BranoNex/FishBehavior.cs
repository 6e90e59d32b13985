// Joined from MinoDex.Fish.FishBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.BranoNex; added for this family's callers (as in Fish5): InitFish with the game area, Death with isOwn, StoreDeathInfo with the weapon kind, stun on/off.
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

namespace MinoDex.BranoNex {
    /// <summary>
    /// One fish on screen. It caches its sprites and animators, takes its data and group through
    /// InitFish, and tints red when hit. On death it either hands a weapon effect to the killer's
    /// gun or plays a payout count with flying coins, then leaves its group.
    /// </summary>
    public class FishBehavior : MonoBehaviour {

        [SerializeField]
        int fishType;
        public TargetObject.TargetInfo fish;

        /// <summary>
        /// Awake fills this and fishShadow by splitting child sprites on the "Shadow" tag. Fades
        /// tint images white and shadows black, so each kind keeps its base look as alpha drops.
        /// </summary>
        SpriteRenderer[] fishImage;
        SpriteRenderer[] fishShadow;
        Animator[] fishAnimator;

        GroupBehavior gb;
        PoolView pv;

        Vector3 startPosition;
        Vector3 endPosition;

        AnimationCurve hitCurve;

        public int FishType { get { return fishType; } }

        /// <summary>
        /// Id of the running hit-flash tween, or -1 before the first hit. A new hit, a death or a
        /// speed-up cancels it, so two flashes never fight over the sprite colors.
        /// </summary>
        int tweenId = -1;

        bool _isDeath;
        public bool isDeath { get { return _isDeath; } }

        Fish_GameAreaBehavior gameArea;

        public GameObject[] specialEffectObj;

        /// <summary>
        /// This and _deathFish are stored by StoreDeathInfo and read back only by SpecialDie.
        /// </summary>
        int _playerId;
        TargetObject.TargetInfo _deathFish;

        void Awake() {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            SpriteRenderer[] tempRenderer = GetComponentsInChildren<SpriteRenderer>();
            fishAnimator = GetComponentsInChildren<Animator>();
            hitCurve = new AnimationCurve();
            // Red stays at 0.3 for the first 60% of the flash and then rises to 1. The tangents
            // are flat, so at t = 0.8 the curve gives 0.65, halfway between the two keys.
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1.0f, 1.0f, 0, 0));

            // Sets LeanTween's capacity to 5000 simultaneous tweens. Every fish calls this in
            // Awake.
            LeanTween.init(5000);

            List<SpriteRenderer> normalList = new List<SpriteRenderer>();
            List<SpriteRenderer> shadowList = new List<SpriteRenderer>();
            foreach (SpriteRenderer sr in tempRenderer) {
                if (sr.tag == "Shadow") {
                    shadowList.Add(sr);
                }
                else {
                    normalList.Add(sr);
                }
            }
            fishImage = normalList.ToArray();
            fishShadow = shadowList.ToArray();
        }

        public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv) {
            this.fish = fishInfo;
            this.gb = gb;
            this.pv = pv;
            // A fish that arrives with no life points is removed from its group at once, but the
            // special-effect setup below still runs.
            if (fish.lifePoint <= 0) {
                gb.RemoveFish(this);
            }

            // Special types 7, 8 and 10 and up turn on specialEffectObj[specialType - 7]. For
            // example, type 8 enables element 1. Types 6 and 9 enable nothing here.
            if (fish.specialType >= 6 && specialEffectObj.Length > 0) {
                if (fish.specialType >= 7 && fish.specialType != 9) {
                    if (specialEffectObj[fish.specialType - 7] != null) {
                        specialEffectObj[fish.specialType - 7].SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// A non-null gameArea replaces the one Awake found. Null keeps the Awake value.
        /// </summary>
        public void InitFish(TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv, Fish_GameAreaBehavior gameArea) {
            if (gameArea != null) {
                this.gameArea = gameArea;
            }
            InitFish(fishInfo, gb, pv);
        }

        /// <summary>
        /// Stun (weapon 12): the fish stops its animation while its group holds still.
        /// </summary>
        public void EnableStunEffect() {
            foreach (Animator ani in fishAnimator) {
                if (ani != null) {
                    ani.speed = 0;
                }
            }
        }

        /// <summary>
        /// Restores speed 1, which also overrides any other speed an animator had, such as the 3x
        /// set by SpeedUpAnimation.
        /// </summary>
        public void DisableStunEffect() {
            foreach (Animator ani in fishAnimator) {
                if (ani != null) {
                    ani.speed = 1;
                }
            }
        }

        public void SpeedUpAnimation() {
            // The fish is flagged dead before the null check, so isDeath reads true even when the
            // object is already gone.
            _isDeath = true;

            if (gameObject == null) {
                return;
            }

            foreach (Animator ani in fishAnimator) {
                if (ani != null) {
                    ani.speed = 3.0f;
                }
            }

            LeanTween.cancel(tweenId);

            // With colliders off, the fading fish cannot be hit during its 0.5-second fade. Only
            // when the fade completes does it leave its group.
            Collider2D[] collider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in collider) {
                if (gameObject != null) {
                    col.enabled = false;
                }
            }

            LeanTween.value(gameObject, 1, 0, 0.5f).setOnUpdate((float value) => {
                foreach (SpriteRenderer sr in fishImage) {
                    sr.color = new Color(1, 1, 1, value);
                }

                foreach (SpriteRenderer sr in fishShadow) {
                    sr.color = new Color(0, 0, 0, value);
                }
            }).setOnComplete(() => {
                gb.RemoveFish(this);
            });
        }

        /// <summary>
        /// The fish leaves the game area and its group at once, but its death visuals wait until
        /// SpecialDie replays Death with the stored player and fish.
        /// </summary>
        public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish) {
            gameArea.RemoveType(deathFish.targetId);
            gb.RemoveFish(this);
            _isDeath = true;
            _playerId = playerId;
            _deathFish = deathFish;
        }

        /// <summary>
        /// Kept for a later SpecialDie; kind is the weapon that caught it (10 lightning, 11 magnet).
        /// </summary>
        public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish, bool isOwn, int kind) {
            // isOwn and kind are not read; this overload behaves exactly like the two-argument
            // one.
            StoreDeathInfo(playerId, deathFish);
        }

        public void SpecialDie() {
            Death(_playerId, _deathFish);
        }

        public void Death(int playerId, TargetObject.TargetInfo deathFish) {
            // Game-area removal and the death flag come before the null and player checks. Even
            // when the killer is not in playerDict, the fish is unregistered, has no colliders and
            // has its hit tint reset to white.
            gameArea.RemoveType(deathFish.targetId);
            _isDeath = true;
            
            LeanTween.cancel(tweenId);
            if (gameObject == null) {
                return;
            }

            Collider2D[] collider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D col in collider) {
                col.enabled = false;
            }
            foreach (SpriteRenderer sr in fishImage) {
                sr.color = Color.white;
            }

            if (!pv.playerDict.ContainsKey(playerId)) {
                return;
            }

            // seatId is 1-based. Seat 1 uses gunList[0] and userList[0].
            int seatNum = pv.playerDict[playerId].seatId - 1;

            // Sends the special type to the killer's gun and turns off the same effect object that
            // InitFish turned on, using the same specialType - 7 mapping.
            if (fish.specialType >= 6 && specialEffectObj.Length > 0) {
                pv.gunList[seatNum].SendSpecialFish(fish.specialType);
                if (specialEffectObj.Length > 0) {
                    if (fish.specialType >= 7 && fish.specialType != 9) {
                        if (specialEffectObj[fish.specialType - 7] != null) {
                            specialEffectObj[fish.specialType - 7].SetActive(false);
                        }
                    }
                }
            }

            // Target types 201, 202 and 203 pass a drill, a laser gun or a bomb at this position
            // to the killer's gun. They destroy the fish at once, with no payout display and no
            // RemoveFish call here.
            if (deathFish.targetType == 201) {
                pv.gunList[seatNum].EquipDrill();
                if (gameObject != null) {
                    Destroy(gameObject);
                }
            }
            else if (deathFish.targetType == 202) {
                pv.gunList[seatNum].EquipLaserGun();
                if (gameObject != null) {
                    Destroy(gameObject);
                }
            }
            else if (deathFish.targetType == 203) {
                pv.gunList[seatNum].PreBombExplose(transform.position, deathFish.specialParam[2].AsInt);
                if (gameObject != null) {
                    Destroy(gameObject);
                }
            }
            else {
                // The fish is reparented to fishHolder with its world position and rotation kept,
                // so the death animation plays where it was caught even after it leaves its
                // group's transform.
                Vector3 temp = transform.position;
                Quaternion tempRotate = transform.rotation;
                transform.SetParent(pv.fishHolder.transform, true);
                foreach (Animator ani in fishAnimator) {
                    ani.Play("death");
                }
                gameObject.transform.position = temp;
                gameObject.transform.rotation = tempRotate;

                GameObject payoutObj = Instantiate(pv.ReturnPayoutText(seatNum));
                payoutObj.transform.position = gameObject.transform.position;
                payoutObj.transform.localRotation = Quaternion.identity;
                payoutObj.transform.localScale = Vector3.one;

                Text p = payoutObj.GetComponentInChildren<Text>();
                // Counts the payout up from 0 over one second. A payout of 1500 shows "750" at t =
                // 0.5, with thousands separators. The completion callback sets the exact final
                // figure.
                LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float t) => {
                    p.text = (deathFish.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() => {
                    p.text = deathFish.payout.ToString("###,###,###,##0");
                });
                // Once the count-up ends, the fish and its shadow fade out over 0.5 seconds.
                LeanTween.delayedCall(gameObject, 1, () => {
                    LeanTween.value(gameObject, 1, 0, 0.5f).setOnUpdate((float value) => {
                        foreach (SpriteRenderer sr in fishImage) {
                            sr.color = new Color(1, 1, 1, value);
                        }

                        foreach (SpriteRenderer sr in fishShadow) {
                            sr.color = new Color(0, 0, 0, value);
                        }
                    });
                });

                // Five coins start 0.1 seconds apart. Each rises one unit over 0.3 seconds, then
                // flies to the killer's seat over 0.3 seconds and is destroyed at its delay plus
                // 0.6 seconds. For example, coin i = 3 starts at 0.3 seconds and is gone at 0.9
                // seconds.
                for (int i = 0; i < 5; i++) {
                    GameObject tempCoin = Instantiate(pv.coin);
                    tempCoin.transform.localPosition = temp;
                    tempCoin.transform.parent = gameObject.transform;
                    float delayTime = i * 0.1f;
                    LeanTween.delayedCall(gameObject, delayTime, () => {
                        LeanTween.moveY(tempCoin, temp.y + 1, 0.3f).setOnComplete(() => {
                            LeanTween.move(tempCoin, pv.userList[seatNum].transform.position, 0.3f);
                        });
                    });

                    Destroy(tempCoin, delayTime + 0.6f);
                }
                
                gb.RemoveFish(this);

                if (gameObject != null) {
                    // The five-second lifetime outlasts the 1.5 seconds of count-up and fade, so
                    // the fish and its payout text vanish only after their animations end.
                    Destroy(gameObject, 5);
                }

                if (payoutObj != null) {
                    Destroy(payoutObj, 5);
                }
            }
        }

        public void Death(int playerId, TargetObject.TargetInfo deathFish, bool isOwn) {
            Death(playerId, deathFish);
        }

        public void HitFishEffect() {
            LeanTween.cancel(tweenId);
            // Over 0.7 seconds, green and blue follow hitCurve while red and alpha stay at 1. The
            // fish jumps to a red tint and eases back to white. Storing the id lets the next hit
            // restart the flash.
            tweenId = LeanTween.value(gameObject, 0, 1, 0.7f).setOnUpdate((float t) => {
                float value = hitCurve.Evaluate(t);
                foreach (SpriteRenderer sr in fishImage) {
                    sr.color = new Color(1, value, value, 1);
                }
            }).id;
        }
    }
}
