// Project class (was missing in every family; written from its callers, shaped as MinoDex.Dino.Dino_GunView): one seat's gun.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    /// <summary>
    /// One seat's gun. The own gun turns to the touch and asks PoolView to fire (tap, hold or auto);
    /// the bullet flies when the shot comes back from the server (PressFireButton). Other players'
    /// guns fire what the server reports (ThisGunFireBullet). Gun types: 1-2 bullets, 3 lock on a
    /// chosen fish type, 4 drill, 5 laser; bombs and chain specials come from caught fish.
    /// </summary>
    public class GunView : MonoBehaviour
    {
        /// <summary>
        /// Point where bullets spawn. FireBullet uses the gun's own position when this is not set.
        /// </summary>
        [SerializeField] Transform launcher;
        [SerializeField] Text betText;
        [SerializeField] GameObject autoOnImage;
        /// <summary>
        /// Holds one model per gun type, indexed by type minus one. SetGunType shows only the
        /// matching entry.
        /// </summary>
        [SerializeField] GameObject[] gunObject;
        /// <summary>
        /// Bullet prefabs, indexed by gun type minus one and clamped into range by FireBullet.
        /// </summary>
        [SerializeField] GameObject[] bulletPrefs;
        [SerializeField] Button minusBetButton;
        [SerializeField] Button plusBetButton;

        [SerializeField] Fish_DrillEffect drillEffect;
        [SerializeField] Fish_LaserEffect laserEffect;
        [SerializeField] Fish_LightningEffect lightningEffect;
        /// <summary>
        /// Blast used for a caught bomb fish, and also for a boss bomb when bossBombPrefab is
        /// empty.
        /// </summary>
        [SerializeField] GameObject bombPrefab;
        /// <summary>
        /// One blast per boss, indexed by boss fish type minus 101.
        /// </summary>
        [SerializeField] GameObject[] bossBombPrefab;
        /// <summary>
        /// Shows the running win of free weapons and specials. It is hidden while that win is zero.
        /// </summary>
        [SerializeField] Text winText;
        /// <summary>
        /// Point that every caught fish is sent to. Without it, the gun itself is used.
        /// </summary>
        [SerializeField] Transform fishMovePos;
        /// <summary>
        /// Marks for chain special fish; entry 0 is special type 7.
        /// </summary>
        [SerializeField] GameObject[] specialFishObj;

        public GameObject lightingPos;
        public GameObject votexPos;

        /// <summary>
        /// Minimum seconds between two own shot requests. SetGunType overwrites it from the seat's
        /// GunInfo when a matching entry exists.
        /// </summary>
        public float bulletShootInterval = 0.3f;

        /// <summary>
        /// Only the own-gun Init sets this. A gun only set up for another player never sends bet
        /// changes, shots or hits.
        /// </summary>
        PoolView pv;
        Fish_GameAreaBehavior gameArea;
        SeatInfo thisSeatInfo;
        /// <summary>
        /// GunInfo keyed by its type field. SetGunType looks it up with the gun type minus one, so
        /// gun type 1 reads the entry of type 0.
        /// </summary>
        Dictionary<int, GunInfo> gunInfoDict = new Dictionary<int, GunInfo>();
        /// <summary>
        /// Bullets this gun spawned. DisposeBullet destroys them when the seat changes or empties.
        /// </summary>
        List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior>();

        bool _myOwnGun;
        bool isAutoShoot;
        /// <summary>
        /// Set by super weapons and chain specials. While it is set, Update neither aims nor fires.
        /// </summary>
        bool isControlLocked;
        /// <summary>
        /// Blocks ChangeBetAmount. It is cleared by SuperWeaponFinish, by the end of a special, by
        /// a seat change and by a switch to a gun type below 4.
        /// </summary>
        bool isBetLocked;
        bool shootLocked;
        int thisGunType = 1;
        /// <summary>
        /// Is 1, or -1 for another player's gun on the opposite side of the screen. It mirrors
        /// server angles, bullet direction and effects.
        /// </summary>
        int flipValue = 1;
        /// <summary>
        /// Seconds since the last own shot request. It grows every frame, even while firing is
        /// blocked.
        /// </summary>
        float curShootInterval;
        /// <summary>
        /// Picker value: a fish type, 100 for bosses, 300 or 301 for chain fish, or -1 for none.
        /// </summary>
        int selectedFishType = -1;
        // A fish, or one of the bosses when the picker chose them (100).
        MonoBehaviour lockTarget;
        /// <summary>
        /// Id of the locked target. It is kept apart from lockTarget because bosses carry no fish
        /// record to read it from.
        /// </summary>
        int lockTargetId;
        /// <summary>
        /// Latest shot id this gun fired or received. Bomb blasts report their hits under it.
        /// </summary>
        long lastShootId;
        /// <summary>
        /// Win gathered during a free weapon or chain special. SuperWeaponFinish and
        /// OnInSpecialFish set it back to zero.
        /// </summary>
        double freeWeaponWin;
        int specialType;

        public bool myOwnGun
        {
            get { return _myOwnGun; }
        }

        public int BetValue { get; private set; }

        public bool ShootLocked
        {
            set { shootLocked = value; }
        }

        void Start()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
        }

        void Update()
        {
            // Counted before the gates below, so the shot timer keeps running for every gun.
            curShootInterval += Time.deltaTime;

            if (_myOwnGun == false || thisSeatInfo == null || isControlLocked || shootLocked)
            {
                return;
            }

            // The lock gun ignores touch and auto. It aims and fires by itself while a target of
            // the chosen kind exists.
            if (thisGunType == 3)
            {
                FollowLockTarget();
                return;
            }

            // Fires only while the mouse or touch is held and no UI element is selected, so
            // pressing a UI button does not also shoot.
            if (Input.GetMouseButton(0) && (UnityEngine.EventSystems.EventSystem.current == null || UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null))
            {
                AimAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                RequestFire();
            }
            else if (isAutoShoot)
            {
                RequestFire();
            }
        }

        #region Init / Reset

        /// <summary>
        /// The player's own gun.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            pv = poolView;
            // SetSeat goes first because it resets fields that the lines after it then set.
            SetSeat(gunInfoList, seatInfo);
            _myOwnGun = true;
            flipValue = 1;
            SetButtonActivate(true);
        }

        /// <summary>
        /// Another player's gun, seen from playerGunSeat (-1 before the player sits).
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, int playerGunSeat, SeatInfo seatInfo)
        {
            SetSeat(gunInfoList, seatInfo);
            _myOwnGun = false;
            flipValue = 1;
            // Seats 1 and 2 share one side of the screen. Example: viewer seat 2 and this seat 4
            // give true != false, so flipValue is -1. A viewer seat of -1 never flips.
            if (playerGunSeat > 0 && (playerGunSeat <= 2) != (seatInfo.seatId <= 2))
            {
                flipValue = -1;
            }
            SetButtonActivate(false);
        }

        void SetSeat(List<GunInfo> gunInfoList, SeatInfo seatInfo)
        {
            thisSeatInfo = seatInfo;
            // A fresh dictionary for each seat. A type listed twice keeps its last entry.
            gunInfoDict = new Dictionary<int, GunInfo>();
            for (int i = 0; i < gunInfoList.Count; ++i)
            {
                gunInfoDict[gunInfoList[i].type] = gunInfoList[i];
            }
            DisposeBullet();
            curShootInterval = 0;
            isAutoShoot = false;
            isControlLocked = false;
            isBetLocked = false;
            selectedFishType = -1;
            lockTarget = null;
            if (autoOnImage != null)
            {
                autoOnImage.SetActive(false);
            }
            gameObject.SetActive(true);
            transform.localEulerAngles = new Vector3(0, 0, seatInfo.gunAngle);
            UpdateBetAmount((int)seatInfo.previosBetValue);
            // Runs last because it may clear the lock selection and cancel drill and laser for
            // types below 4.
            SetGunType(seatInfo.gunType);
        }

        public void Remove()
        {
            Reset();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears the per-seat state but leaves the object active. Remove also hides it.
        /// </summary>
        public void Reset()
        {
            DisposeBullet();
            thisSeatInfo = null;
            _myOwnGun = false;
            isAutoShoot = false;
            isControlLocked = false;
            isBetLocked = false;
            selectedFishType = -1;
            lockTarget = null;
            BetValue = 0;
            if (betText != null)
            {
                betText.text = string.Empty;
            }
            SetButtonActivate(false);
        }

        void SetButtonActivate(bool isActive)
        {
            if (minusBetButton != null)
            {
                // Listeners are removed first so repeated Init calls never stack handlers. The bet
                // shown changes only through UpdateBetAmount.
                minusBetButton.onClick.RemoveAllListeners();
                minusBetButton.gameObject.SetActive(isActive);
                if (isActive)
                {
                    minusBetButton.onClick.AddListener(() => ChangeBetAmount(-1));
                }
            }
            if (plusBetButton != null)
            {
                plusBetButton.onClick.RemoveAllListeners();
                plusBetButton.gameObject.SetActive(isActive);
                if (isActive)
                {
                    plusBetButton.onClick.AddListener(() => ChangeBetAmount(1));
                }
            }
        }

        #endregion

        #region Bet / auto / lock

        public void ChangeBetAmount(int changeValue)
        {
            // Other players' guns have no pv, and the bet stays fixed during super weapons and
            // specials.
            if (isBetLocked || pv == null)
            {
                return;
            }
            pv.PlayerChangeBetAmount(changeValue);
        }

        public void UpdateBetAmount(int betAmount)
        {
            BetValue = betAmount;
            if (betText != null)
            {
                // Amounts from 1000 up are shown in thousands: 2500 gives "2.5k", and 999 stays
                // "999".
                betText.text = betAmount >= 1000 ? (betAmount / 1000f).ToString() + "k" : betAmount.ToString();
            }
        }

        public bool ToggleAutoShot()
        {
            // Flips auto fire and returns the new state. While it is on, Update requests a shot
            // each interval without a touch.
            isAutoShoot = !isAutoShoot;
            if (autoOnImage != null)
            {
                autoOnImage.SetActive(isAutoShoot);
            }
            return isAutoShoot;
        }

        public void UpdateSelectedFishType(int fishType)
        {
            // Clearing the target makes FollowLockTarget pick one of the new kind on the next
            // frame.
            selectedFishType = fishType;
            lockTarget = null;
        }

        public void ResetAllSelected()
        {
            selectedFishType = -1;
            lockTarget = null;
            ShowLightning(null);
        }

        #endregion

        #region Own gun

        void AimAt(Vector3 worldPos)
        {
            // Only x and y count. A touch exactly on the gun has no direction, so the angle stays
            // as it is.
            Vector2 toTouch = new Vector2(worldPos.x - transform.position.x, worldPos.y - transform.position.y);
            if (toTouch == Vector2.zero)
            {
                return;
            }
            Vector2 up = transform.parent != null ? (Vector2)transform.parent.up : Vector2.up;
            // Angle from the parent's up to the touch, positive counter-clockwise. It is clamped
            // so the gun never points backwards, and a touch below snaps it to -90 or 90.
            float angle = Vector2.SignedAngle(up, toTouch);
            angle = Mathf.Clamp(angle, -90f, 90f);
            transform.localEulerAngles = new Vector3(0, 0, angle);
        }

        void RequestFire()
        {
            // No shot over the credit: the own seat's balance must cover the bet.
            if (curShootInterval < bulletShootInterval || pv == null || System.Array.Exists(pv.userList, u => u.playerId == thisSeatInfo.playerId && u.balance < BetValue))
            {
                return;
            }
            // The timer restarts only when a request goes out. A seat missing from pv.userList is
            // never blocked by the balance test.
            curShootInterval = 0;
            // The angle sent is the local z rotation as Unity reads it back, from 0 to 360.
            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, BetValue));
        }

        void FollowLockTarget()
        {
            // A new target is searched when the old one is gone, dead, inactive or its id is no
            // longer valid.
            if (lockTarget == null || IsDead(lockTarget) || !lockTarget.gameObject.activeInHierarchy || (gameArea != null && !gameArea.IsValidTarget(lockTargetId)))
            {
                lockTarget = FindTarget(out lockTargetId);
                // The lightning moves to the new target, or switches off when none was found.
                ShowLightning(lockTarget != null ? lockTarget.transform : null);
            }
            if (lockTarget == null)
            {
                return;
            }
            AimAt(lockTarget.transform.position);
            RequestFire();
        }

        MonoBehaviour FindTarget(out int targetId)
        {
            // targetId stays 0 whenever no target is returned.
            targetId = 0;
            if (selectedFishType < 0)
            {
                return null;
            }
            if (selectedFishType == 100 && gameArea != null)
            {
                // The picker's 100 stands for the bosses (types 101 to 105), each kind kept apart by the game area.
                foreach (int id in gameArea.GetFishType.Keys)
                {
                    // Looks this id up in each boss dictionary in turn, following the key order of
                    // GetFishType, and takes the first boss that is alive and active.
                    MonoBehaviour boss = Find(gameArea.GetCrabBehavior, id) ?? Find(gameArea.GetDragonBehavior, id) ?? Find(gameArea.GetTacoBehavior, id)
                        ?? Find(gameArea.GetBulbFishBehavior, id) ?? Find(gameArea.GetCrocodileBehavior, id);
                    if (boss != null && !IsDead(boss) && boss.gameObject.activeInHierarchy)
                    {
                        targetId = id;
                        return boss;
                    }
                }
                // With the picker on 100, ordinary fish are never searched, even when no boss is
                // alive.
                return null;
            }
            // Scans the scene, but only while no target is held, and takes the first match in
            // FindObjectsOfType order.
            foreach (FishBehavior fb in FindObjectsOfType<FishBehavior>())
            {
                // The picker's 300 and 301 stand for the chain fish (special 7 and 8).
                if (fb.fish != null && (selectedFishType == 300 ? fb.fish.specialType == 7 : selectedFishType == 301 ? fb.fish.specialType == 8 : fb.FishType == selectedFishType) && !fb.isDeath && (gameArea == null || gameArea.IsValidTarget(fb.fish.targetId)))
                {
                    targetId = fb.fish.targetId;
                    return fb;
                }
            }
            return null;
        }

        static MonoBehaviour Find<T>(Dictionary<int, T> behaviours, int id) where T : MonoBehaviour
        {
            T behaviour;
            // A missing id gives null, which lets the ?? chain try the next boss kind.
            return behaviours.TryGetValue(id, out behaviour) ? behaviour : null;
        }

        /// <summary>
        /// Whether the locked fish or boss has died (the bosses share no base class with the fish).
        /// </summary>
        static bool IsDead(MonoBehaviour target)
        {
            FishBehavior fb = target as FishBehavior;
            CrabBehavior cb = target as CrabBehavior;
            DragonBehavior db = target as DragonBehavior;
            TacoBehavior tb = target as TacoBehavior;
            BulbFishBehavior bb = target as BulbFishBehavior;
            CrocodileBehavior ob = target as CrocodileBehavior;
            // A target of any other type counts as dead, so FollowLockTarget drops it and searches
            // again.
            return fb != null ? fb.isDeath : cb != null ? cb.isDeath : db != null ? db.isDeath : tb != null ? tb.isDeath : bb != null ? bb.isDeath : ob == null || ob.isDeath;
        }

        /// <summary>
        /// The server has accepted the own shot: the bullet (or weapon) goes off.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            // Stored before the branch, so every gun type updates the id that later bomb blasts
            // use.
            lastShootId = gunShoot._shootId;
            if (gunShoot.gunType == 3)
            {
                if (lockTarget != null)
                {
                    // The lock gun spawns nothing: the hit on the locked fish or boss is reported
                    // at once. Only the own gun sets lockTarget, so for other players this branch
                    // does nothing.
                    HitUnit(BetValue, 3, new int[] { lockTargetId }, gunShoot._shootId);
                    // SendMessage reaches the hit effect on fish and bosses alike.
                    lockTarget.SendMessage("HitFishEffect");
                }
            }
            else if (gunShoot.gunType == 4 && drillEffect != null)
            {
                drillEffect.FireWeapon(gunShoot, _myOwnGun, gunShoot._shootId, flipValue < 0);
            }
            else if (gunShoot.gunType == 5 && laserEffect != null)
            {
                laserEffect.FireWeapon(gunShoot, gunShoot._shootId, _myOwnGun, flipValue < 0);
            }
            else if (gunShoot.gunType < 3)
            {
                // Types 1 and 2 spawn a bullet. Other values do nothing here.
                FireBullet(gunShoot.gunType, gunShoot._shootId);
            }
        }

        public void HitUnit(double betAmount, int gunType, int[] fishHit, long bulletId)
        {
            // Ids the game area no longer accepts are dropped; with no game area every id passes.
            // If no id is left, nothing is sent.
            List<int> valid = new List<int>();
            for (int i = 0; i < fishHit.Length; ++i)
            {
                if (gameArea == null || gameArea.IsValidTarget(fishHit[i]))
                {
                    valid.Add(fishHit[i]);
                }
            }
            if (pv != null && valid.Count > 0)
            {
                pv.UpdateHitedFishes(valid.ToArray(), gunType, bulletId);
            }
        }

        #endregion

        #region Super weapons

        public void EquipDrill()
        {
            // Control stays locked until NextGunLater frees it a second later. The bet lock lasts
            // until SuperWeaponFinish or a switch to a gun type below 4.
            isControlLocked = true;
            isBetLocked = true;
            if (drillEffect != null)
            {
                drillEffect.gameObject.SetActive(true);
            }
            NextGunLater();
        }

        public void EquipLaserGun()
        {
            isControlLocked = true;
            isBetLocked = true;
            if (laserEffect != null)
            {
                laserEffect.EquipWeapon();
            }
            NextGunLater();
        }

        void NextGunLater()
        {
            // After one second, control returns and PoolView is asked which gun comes next.
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                isControlLocked = false;
                if (pv != null)
                {
                    pv.CheckNextGun();
                }
            });
        }

        /// <summary>
        /// A bomb fish was caught: the bomb goes off count times where it died; each blast is a net
        /// that reports what it hits (gun type 6).
        /// </summary>
        public void PreBombExplose(Vector3 fromPosition, int count)
        {
            Explode(bombPrefab, fromPosition, count);
        }

        public void PreBossBombExplose(Vector3 fromPosition, int count, int fishType)
        {
            GameObject prefab = bombPrefab;
            if (bossBombPrefab != null && bossBombPrefab.Length > 0)
            {
                // Boss type 101 uses the first blast and 103 the third. Higher types use the last
                // entry, and an empty array falls back to the plain bomb.
                prefab = bossBombPrefab[Mathf.Clamp(fishType - 101, 0, bossBombPrefab.Length - 1)];
            }
            Explode(prefab, fromPosition, count);
        }

        void Explode(GameObject prefab, Vector3 fromPosition, int count)
        {
            if (prefab == null)
            {
                return;
            }
            // A count below 1 still gives one blast. A count of 3 goes off at 0, 0.5 and 1 s, all
            // at the same point.
            for (int i = 0; i < Mathf.Max(1, count); i++)
            {
                LeanTween.delayedCall(gameObject, i * 0.5f, () =>
                {
                    GameObject go = Instantiate(prefab);
                    go.transform.position = fromPosition;
                    NetBehavior nb = go.GetComponentInChildren<NetBehavior>();
                    if (nb != null)
                    {
                        nb.gv = this;
                        // The bet and shot id are read when each blast goes off, not when it is
                        // scheduled. A bet change or new shot in between therefore applies to the
                        // later blasts.
                        nb.betAmount = BetValue;
                        nb.thisGunType = 6;
                        nb.bulletId = lastShootId;
                        // True only on other players' guns.
                        nb.isSendHit = !_myOwnGun;
                    }
                    // Each blast object is removed three seconds after it appears.
                    Destroy(go, 3f);
                });
            }
        }

        public void FireDrill()
        {
            // Locks control only. SuperWeaponFinish frees it.
            isControlLocked = true;
        }

        public void FireLaser()
        {
            isControlLocked = true;
        }

        public void SuperWeaponFinish()
        {
            isControlLocked = false;
            isBetLocked = false;
            // The gathered win is shown before the counter is cleared, so it stays on screen until
            // the next ShowWin.
            ShowWin(freeWeaponWin);
            freeWeaponWin = 0;
            if (pv != null)
            {
                pv.CheckNextGun();
            }
        }

        #endregion

        #region Server events

        public void UpdateThisGunPosition(GunMove gunMove)
        {
            // Server angles are in the shooter's own frame. flipValue mirrors them for a gun seen
            // from the other side.
            transform.localEulerAngles = new Vector3(0, 0, gunMove.endingAngle * flipValue);
        }

        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);
            // Other players' shots take the same path as an accepted own shot, after the gun turns
            // to the reported angle.
            PressFireButton(gunShoot);
        }

        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            SetGunType(gunChanged.gunType);
        }

        void SetGunType(int gunType)
        {
            // Gun type 3 keeps the picker value. Every other type clears it and the lightning.
            thisGunType = gunType;
            if (thisGunType != 3)
            {
                ResetAllSelected();
            }
            // Drill (4) and laser (5) keep their effects. Switching to types 1 to 3 cancels both
            // effects and frees the bet.
            if (thisGunType < 4)
            {
                isBetLocked = false;
                if (drillEffect != null)
                {
                    drillEffect.CancelWeapon();
                }
                if (laserEffect != null)
                {
                    laserEffect.CancelWeapon();
                }
            }
            if (gunObject != null)
            {
                for (int i = 0; i < gunObject.Length; ++i)
                {
                    if (gunObject[i] != null)
                    {
                        // Only the model at index type minus one is shown. A type without a model
                        // hides them all.
                        gunObject[i].SetActive(i == thisGunType - 1);
                    }
                }
            }
            // Without a matching GunInfo, the previous interval stays.
            if (gunInfoDict.ContainsKey(thisGunType - 1))
            {
                bulletShootInterval = gunInfoDict[thisGunType - 1].shootingInterval;
            }
        }

        public void OtherPlayerLightning(int targetId)
        {
            // Only ordinary fish are searched. The first fish with that id gets the lightning and
            // its hit effect, and an unknown id does nothing.
            foreach (FishBehavior fb in FindObjectsOfType<FishBehavior>())
            {
                if (fb.fish != null && fb.fish.targetId == targetId)
                {
                    ShowLightning(fb.transform);
                    fb.HitFishEffect();
                    return;
                }
            }
        }

        #endregion

        #region Specials and wins

        Transform GetWinPos()
        {
            return fishMovePos != null ? fishMovePos : transform;
        }

        public Transform GetFishMovePos(int fishType)
        {
            // Every fish type goes to the same point: fishMovePos, or the gun itself when it is
            // unset.
            return GetWinPos();
        }

        public void AddFreeWeaponWin(double win)
        {
            // Wins from free weapons, power-ups and super wins all add to this one total on
            // winText.
            freeWeaponWin += win;
            ShowWin(freeWeaponWin);
        }

        public void AddPowerUpWin(double win)
        {
            AddFreeWeaponWin(win);
        }

        public void AddSuperWin(double win)
        {
            AddFreeWeaponWin(win);
        }

        void ShowWin(double win)
        {
            if (winText != null)
            {
                // Hidden for zero or less. N0 rounds to a whole number with group separators, so
                // 12345.6 shows as "12,346" in an English culture.
                winText.gameObject.SetActive(win > 0);
                winText.text = win.ToString("N0");
            }
        }

        /// <summary>
        /// A chain special fish (7, 8, 9) was caught by this gun: its mark shows until the chain ends.
        /// </summary>
        public void SendSpecialFish(int specialType)
        {
            this.specialType = specialType;
            // Special type 7 shows the first mark, 8 the second and 9 the third. A value outside
            // the array is still stored, but no mark is shown.
            if (specialFishObj != null && specialType - 7 >= 0 && specialType - 7 < specialFishObj.Length && specialFishObj[specialType - 7] != null)
            {
                specialFishObj[specialType - 7].SetActive(true);
            }
        }

        public void OnInSpecialFish()
        {
            isControlLocked = true;
            isBetLocked = true;
            // Locks bet and control and restarts the win total for the chain.
            freeWeaponWin = 0;
        }

        public void OnInSpecialFish2()
        {
            OnInSpecialFish();
        }

        public void OnFinishSpecialFish(int total)
        {
            // The caller's total replaces the free-weapon win on screen, and ResetGunAfterSpecial
            // then unlocks the gun.
            ShowWin(total);
            ResetGunAfterSpecial();
        }

        public void OnFinishSpecialFish2(int total)
        {
            OnFinishSpecialFish(total);
        }

        public void ResetGunAfterSpecial()
        {
            // Frees both locks and hides every special mark, whichever one was shown.
            isControlLocked = false;
            isBetLocked = false;
            if (specialFishObj != null)
            {
                foreach (GameObject go in specialFishObj)
                {
                    if (go != null)
                    {
                        go.SetActive(false);
                    }
                }
            }
            specialType = 0;
        }

        /// <summary>
        /// A new boss came in: the locked target is picked again among the chosen type.
        /// </summary>
        public void CheckAndResetDragonSelected()
        {
            // On the next frame, a lock gun searches again, among the bosses when the picker is on
            // 100.
            lockTarget = null;
        }

        void ShowLightning(Transform target)
        {
            if (lightningEffect != null)
            {
                // A null target switches the lightning off. flipValue < 0 is passed for a mirrored
                // gun.
                lightningEffect.ShotTarget(target, flipValue < 0);
            }
        }

        #endregion

        #region Bullets

        void FireBullet(int gunType, long shootId)
        {
            if (bulletPrefs == null || bulletPrefs.Length == 0)
            {
                return;
            }
            // Gun type 1 uses the first prefab and 2 the second. Out-of-range types use the
            // nearest end of the array.
            GameObject prefab = bulletPrefs[Mathf.Clamp(gunType - 1, 0, bulletPrefs.Length - 1)];
            Vector3 from = launcher != null ? launcher.position : transform.position;
            GameObject bullet = Instantiate(prefab, from, transform.rotation);
            Fish_BulletBehavior bb = bullet.GetComponent<Fish_BulletBehavior>();
            if (bb != null)
            {
                // Direction is the gun's up vector mirrored by flipValue. The bullet also gets
                // this gun and the shot id.
                bb.Init(this, transform.up * flipValue, flipValue, shootId);
                bulletList.Add(bb);
            }
        }

        public void DisposeBullet(Fish_BulletBehavior bullet)
        {
            // Only stops tracking this bullet; the bullet itself is not destroyed here.
            bulletList.Remove(bullet);
        }

        public void DisposeBullet()
        {
            foreach (var bullet in bulletList)
            {
                // Bullets already destroyed compare equal to null in Unity and are skipped.
                if (bullet != null)
                {
                    Destroy(bullet.gameObject);
                }
            }
            // A fresh list replaces the old one, so no destroyed entries remain.
            bulletList = new List<Fish_BulletBehavior>();
        }

        #endregion
    }
}
