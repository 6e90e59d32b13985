// Project class (was missing in every family; written from its callers, shaped as MinoDex.Dino.Dino_GunView): one seat's gun.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    /// <summary>
    /// One seat's gun. The own gun turns to the touch and asks PoolView to fire (tap, hold or auto);
    /// the bullet flies when the shot comes back from the server (PressFireButton). Other players'
    /// guns fire what the server reports (ThisGunFireBullet). Gun types: 1-2 bullets, 3 lock on a
    /// tapped fish, 4 drill, 5 laser; bombs and chain specials come from caught fish.
    /// </summary>
    public class GunView : MonoBehaviour
    {
        /// <summary>
        /// Bullets and nets start here when it is set; FireBullet falls back to the gun's own
        /// position.
        /// </summary>
        [SerializeField] Transform launcher;
        [SerializeField] Text betText;
        [SerializeField] GameObject autoOnImage;
        /// <summary>
        /// One model per gun type: index 0 is type 1, so SetGunType shows only gunObject[type - 1]
        /// and hides the rest.
        /// </summary>
        [SerializeField] GameObject[] gunObject;
        [SerializeField] ObjectPool bulletPool;
        [SerializeField] ObjectPool netPool;
        /// <summary>
        /// World units per second; LateUpdate moves each bullet by direction * bulletSpeed *
        /// deltaTime.
        /// </summary>
        [SerializeField] float bulletSpeed = 10f;
        /// <summary>
        /// Radius of a bullet's net; a bomb blast uses three times this, 1.5 with the default 0.5.
        /// </summary>
        [SerializeField] float netRadius = 0.5f;
        [SerializeField] Transform winIndicatorPos;
        [SerializeField] Transform balanceBarCoinPos;
        [SerializeField] LockShootIndicator lockIndicator;
        [SerializeField] Button minusBetButton;
        [SerializeField] Button plusBetButton;

        [SerializeField] GameObject drillEffect;
        [SerializeField] GameObject laserEffect;
        [SerializeField] GameObject bombPrefab;
        /// <summary>
        /// Picked by boss fish type: type 101 takes index 0, 102 index 1, and any type past the end
        /// takes the last one.
        /// </summary>
        [SerializeField] GameObject[] bossBombPrefab;
        [SerializeField] Text winText;
        [SerializeField] Transform fishMovePos;
        /// <summary>
        /// Marks for chain specials 7, 8 and 9, stored at index specialType - 7.
        /// </summary>
        [SerializeField] GameObject[] specialFishObj;

        public GameObject lightingPos;
        public GameObject votexPos;

        /// <summary>
        /// Minimum seconds between own shot requests; SetGunType overwrites it from the GunInfo of
        /// the current type.
        /// </summary>
        public float bulletShootInterval = 0.3f;

        PoolView pv;
        Fish_GameAreaBehavior gameArea;
        SeatInfo thisSeatInfo;
        /// <summary>
        /// Keyed by GunInfo.type and looked up with thisGunType - 1, so gun type 1 reads the entry
        /// whose type is 0.
        /// </summary>
        Dictionary<int, GunInfo> gunInfoDict = new Dictionary<int, GunInfo>();
        /// <summary>
        /// Bullets in flight; LateUpdate moves them and drops them once they hit or are
        /// deactivated.
        /// </summary>
        List<Bullet> bulletList = new List<Bullet>();
        System.Action<bool> activateCustomizeAction;
        /// <summary>
        /// While set, Update only aims and fires at a tapped fish, as it does for gun type 3.
        /// </summary>
        bool lockedFishMode;

        /// <summary>
        /// Carries the shot's id, bet and gun type with the pooled object, so a hit is reported
        /// against the shot that made it and not the gun's current state.
        /// </summary>
        class Bullet
        {
            public GameObject go;
            public Vector3 direction;
            public long shootId;
            public double bet;
            public int gunType;
        }

        bool _myOwnGun;
        bool isAutoShoot;
        bool controlLocked;
        /// <summary>
        /// While set, ChangeBetAmount does nothing; super weapons and specials set it, and
        /// SetGunType with a type below 4 or the finish calls clear it.
        /// </summary>
        bool isBetLocked;
        bool shootLocked;
        int thisGunType = 1;
        /// <summary>
        /// -1 when this seat is seen mirrored from the player's seat; server angles and bullet
        /// directions are multiplied by it.
        /// </summary>
        int flipValue = 1;
        /// <summary>
        /// Seconds since the last accepted own request; it keeps counting while locked, so the
        /// first shot after an unlock is not delayed.
        /// </summary>
        float curShootInterval;
        FishBehavior lockTarget;
        /// <summary>
        /// Id of the last fired shot; bomb blasts report their hits under it.
        /// </summary>
        long lastShootId;
        /// <summary>
        /// Running total of special and super weapon wins, shown as it grows and cleared when a
        /// weapon or chain starts or a super weapon ends.
        /// </summary>
        double freeWeaponWin;
        int specialType;

        public bool myOwnGun
        {
            get { return _myOwnGun; }
        }

        public int BetValue { get; private set; }

        /// <summary>
        /// Locked while a special win is presented: the gun holds fire and the bottom bar is frozen.
        /// </summary>
        public bool isControlLocked
        {
            get { return controlLocked; }
            // Only this setter tells the bottom bar; the methods below that write controlLocked
            // directly do not call the callback.
            set
            {
                controlLocked = value;
                if (activateCustomizeAction != null && _myOwnGun)
                {
                    activateCustomizeAction(!value);
                }
            }
        }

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
            curShootInterval += Time.deltaTime;

            // Other players' guns, an empty seat and any lock stop input here; their shots arrive
            // through ThisGunFireBullet instead.
            if (_myOwnGun == false || thisSeatInfo == null || controlLocked || shootLocked)
            {
                return;
            }

            // Gun 3 fires at the fish the player taps (the tap lock), as the lock mode does.
            if (lockedFishMode || thisGunType == 3)
            {
                FollowTappedFish();
                return;
            }

            // A hold keeps firing, paced by RequestFire; input is ignored while a UI element is
            // selected, so pressing a button does not also shoot.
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
            // Only this overload sets pv, so only the own gun can send shots, hits or bet changes.
            pv = poolView;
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
            // Seats 1-2 and the higher seats face each other: with the player at seat 1 and this
            // gun at seat 3, one side is ≤ 2 and the other is not, so flipValue becomes -1; a
            // playerGunSeat of -1 never flips.
            if (playerGunSeat > 0 && (playerGunSeat <= 2) != (seatInfo.seatId <= 2))
            {
                flipValue = -1;
            }
            SetButtonActivate(false);
        }

        /// <summary>
        /// Shared by both Init overloads: it rebuilds the gun table, clears bullets and locks, and
        /// shows the gun with the seat's angle, bet and type.
        /// </summary>
        void SetSeat(List<GunInfo> gunInfoList, SeatInfo seatInfo)
        {
            thisSeatInfo = seatInfo;
            gunInfoDict = new Dictionary<int, GunInfo>();
            for (int i = 0; i < gunInfoList.Count; ++i)
            {
                // A later entry with the same type replaces the earlier one.
                gunInfoDict[gunInfoList[i].type] = gunInfoList[i];
            }
            // Bullets from a former occupant of this seat are removed before the new one starts.
            DisposeBullet();
            curShootInterval = 0;
            isAutoShoot = false;
            controlLocked = false;
            isBetLocked = false;
            lockTarget = null;
            if (autoOnImage != null)
            {
                autoOnImage.SetActive(false);
            }
            gameObject.SetActive(true);
            transform.localEulerAngles = new Vector3(0, 0, seatInfo.gunAngle);
            UpdateBetAmount((int)seatInfo.previosBetValue);
            // This must come after the table is rebuilt, because it reads the shot interval from
            // gunInfoDict.
            SetGunType(seatInfo.gunType);
        }

        public void Remove()
        {
            Reset();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears the occupant but keeps pv, the gun table and the gun type; SetSeat sets these
        /// again on the next Init.
        /// </summary>
        public void Reset()
        {
            DisposeBullet();
            thisSeatInfo = null;
            _myOwnGun = false;
            isAutoShoot = false;
            controlLocked = false;
            isBetLocked = false;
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
                // Listeners are removed first so that a second Init does not stack a second
                // handler and change the bet twice per click.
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
            if (isBetLocked || pv == null)
            {
                return;
            }
            // This only asks PoolView; BetValue and the label change when UpdateBetAmount is
            // called.
            pv.PlayerChangeBetAmount(changeValue);
        }

        public void UpdateBetAmount(int betAmount)
        {
            BetValue = betAmount;
            if (betText != null)
            {
                // 1500 shows as "1.5k" and 2000 as "2k"; 999 and below show the plain number.
                betText.text = betAmount >= 1000 ? (betAmount / 1000f).ToString() + "k" : betAmount.ToString();
            }
        }

        public bool ToggleAutoShot()
        {
            isAutoShoot = !isAutoShoot;
            if (autoOnImage != null)
            {
                autoOnImage.SetActive(isAutoShoot);
            }
            return isAutoShoot;
        }

        public void ResetAllSelected()
        {
            lockTarget = null;
            ShowLightning(null);
        }

        #endregion

        #region Own gun

        /// <summary>
        /// Turns the gun toward a world point measured from the parent's up, or world up with no
        /// parent, clamped so it never points backward: a touch straight right gives -90, and one
        /// down and to the right (-135) is held at -90.
        /// </summary>
        void AimAt(Vector3 worldPos)
        {
            Vector2 toTouch = new Vector2(worldPos.x - transform.position.x, worldPos.y - transform.position.y);
            // A touch exactly on the pivot has no direction, so the angle is kept.
            if (toTouch == Vector2.zero)
            {
                return;
            }
            Vector2 up = transform.parent != null ? (Vector2)transform.parent.up : Vector2.up;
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
            // The timer resets only when a request is sent; at the default 0.3 s and 60 frames a
            // second, a hold sends about one request every 18 frames.
            curShootInterval = 0;
            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, BetValue));
        }

        /// <summary>
        /// A new tap on a live fish replaces the target; a tap on empty water keeps the current
        /// one.
        /// </summary>
        void FollowTappedFish()
        {
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                Collider2D hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                FishBehavior fb = hit != null ? hit.GetComponentInParent<FishBehavior>() : null;
                if (fb != null && !fb.isDeath)
                {
                    lockTarget = fb;
                    if (lockIndicator != null)
                    {
                        lockIndicator.Lock(fb.transform);
                    }
                }
            }
            // A fish that died or was deactivated drops the lock, so the gun stops firing until
            // the next tap.
            if (lockTarget != null && (lockTarget.isDeath || !lockTarget.gameObject.activeInHierarchy))
            {
                lockTarget = null;
                if (lockIndicator != null)
                {
                    lockIndicator.CancelLock();
                }
            }
            if (lockTarget != null)
            {
                // It aims and requests every frame; RequestFire's interval paces the shots.
                AimAt(lockTarget.transform.position);
                RequestFire();
            }
        }

        /// <summary>
        /// The server has accepted the own shot: the bullet (or weapon) goes off.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            // Stored before firing so later bomb blasts are tied to this shot.
            lastShootId = gunShoot._shootId;
            if (gunShoot.gunType == 3)
            {
                // Gun 3 spawns no bullet: the hit goes straight to the tap-locked fish, and
                // without a target nothing is reported.
                if (lockTarget != null)
                {
                    HitUnit(BetValue, 3, new int[] { lockTarget.fish.targetId }, gunShoot._shootId);
                    lockTarget.HitFishEffect();
                }
            }
            else
            {
                FireBullet(gunShoot.gunType, gunShoot._shootId, gunShoot._betValue);
            }
        }

        /// <summary>
        /// betAmount is not sent; only the fish ids, gun type and shot id go to PoolView.
        /// </summary>
        public void HitUnit(double betAmount, int gunType, int[] fishHit, long bulletId)
        {
            List<int> valid = new List<int>();
            for (int i = 0; i < fishHit.Length; ++i)
            {
                // Without a game area every id passes; otherwise ids it rejects are dropped, and
                // nothing is sent when none are left.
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

        /// <summary>
        /// The weapon button: asks the server for the next gun (the answer comes as UpdateThisGunType).
        /// </summary>
        public void ChangeWeapon()
        {
            if (controlLocked || pv == null)
            {
                return;
            }
            pv.PlayerChangeWeapon();
        }

        /// <summary>
        /// The slash weapon hit these fish: reported like a bullet hit.
        /// </summary>
        public void HitSlashUnit(double betAmount, int gunType, int[] fishHit, long bulletId)
        {
            HitUnit(betAmount, gunType, fishHit, bulletId);
        }

        #endregion

        #region Super weapons

        public void EquipDrill()
        {
            // controlLocked is written directly here, so the bottom bar callback is not told.
            controlLocked = true;
            isBetLocked = true;
            if (drillEffect != null)
            {
                drillEffect.SetActive(true);
            }
            // The bet lock stays after the one-second delay and is lifted only by SetGunType with
            // a type below 4 or by SuperWeaponFinish.
            NextGunLater();
        }

        public void EquipLaserGun()
        {
            controlLocked = true;
            isBetLocked = true;
            if (laserEffect != null)
            {
                laserEffect.SetActive(true);
            }
            NextGunLater();
        }

        void NextGunLater()
        {
            // The delay is tied to this gameObject; after 1 s control comes back and PoolView is
            // asked for the next gun.
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                controlLocked = false;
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
                // fishType 101 maps to index 0, and types below it also map to 0.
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
            // At least one blast always happens; a count of 3 gives blasts at 0, 0.5 and 1.0 s.
            for (int i = 0; i < Mathf.Max(1, count); i++)
            {
                LeanTween.delayedCall(gameObject, i * 0.5f, () =>
                {
                    GameObject go = Instantiate(prefab);
                    go.transform.position = fromPosition;
                    // BetValue and lastShootId are read when each blast fires, not when the bomb
                    // is set up; the radius is three nets wide.
                    HitArea(fromPosition, netRadius * 3f, BetValue, 6, lastShootId);
                    Destroy(go, 3f);
                });
            }
        }

        public void FireDrill()
        {
            // Only control is locked; SuperWeaponFinish or the delayed call in NextGunLater
            // releases it.
            controlLocked = true;
        }

        public void FireLaser()
        {
            controlLocked = true;
        }

        public void SuperWeaponFinish()
        {
            controlLocked = false;
            isBetLocked = false;
            // The total is shown before it is cleared; the text then stays until the next ShowWin.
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
            // On a mirrored seat a reported 30 becomes -30.
            transform.localEulerAngles = new Vector3(0, 0, gunMove.endingAngle * flipValue);
        }

        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            // The angle is set first because FireBullet takes its direction from the gun's current
            // rotation.
            transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);
            PressFireButton(gunShoot);
        }

        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            SetGunType(gunChanged.gunType);
        }

        void SetGunType(int gunType)
        {
            thisGunType = gunType;
            // Leaving gun 3 drops the tap lock so a later return does not resume firing at the old
            // fish.
            if (thisGunType != 3)
            {
                ResetAllSelected();
            }
            // Types 1-3 are normal guns: the bet unlocks and the drill and laser effects hide.
            if (thisGunType < 4)
            {
                isBetLocked = false;
                if (drillEffect != null)
                {
                    drillEffect.SetActive(false);
                }
                if (laserEffect != null)
                {
                    laserEffect.SetActive(false);
                }
            }
            if (gunObject != null)
            {
                for (int i = 0; i < gunObject.Length; ++i)
                {
                    if (gunObject[i] != null)
                    {
                        gunObject[i].SetActive(i == thisGunType - 1);
                    }
                }
            }
            // If the table has no entry, the previous interval is kept.
            if (gunInfoDict.ContainsKey(thisGunType - 1))
            {
                bulletShootInterval = gunInfoDict[thisGunType - 1].shootingInterval;
            }
        }

        public void OtherPlayerLightning(int targetId)
        {
            // This scans every fish in the scene and acts only on the first one with this
            // targetId.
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

        #region Fish10 bottom bar and indicators

        public void RegisterActivateCustomizeActionCallback(System.Action<bool> callback)
        {
            activateCustomizeAction = callback;
        }

        public void SetAutoShoot(bool toActivate)
        {
            // Unlike ToggleAutoShot, this sets the state outright and returns nothing.
            isAutoShoot = toActivate;
            if (autoOnImage != null)
            {
                autoOnImage.SetActive(isAutoShoot);
            }
        }

        /// <summary>
        /// Lock mode: a tap on a fish locks the gun on it; it follows and fires until the fish is gone.
        /// </summary>
        public void SetLockedFishMode(bool toActivate)
        {
            lockedFishMode = toActivate;
            // The target is cleared whether the mode turns on or off, so a fish locked before does
            // not carry over.
            lockTarget = null;
            if (lockIndicator != null)
            {
                lockIndicator.CancelLock();
            }
        }

        public Vector3 GetWinIndicatorPos()
        {
            // The gun's own position is used when no indicator anchor is set.
            return winIndicatorPos != null ? winIndicatorPos.position : transform.position;
        }

        public Vector3 GetBalanceBarCoinPos()
        {
            return balanceBarCoinPos != null ? balanceBarCoinPos.position : transform.position;
        }

        #endregion

        #region Specials and wins

        Transform GetWinPos()
        {
            return fishMovePos != null ? fishMovePos : transform;
        }

        public Transform GetFishMovePos(int fishType)
        {
            return GetWinPos();
        }

        public void AddFreeWeaponWin(double win)
        {
            // Power-up, super and free weapon wins add into the same total.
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
                // The text hides for a zero total; N0 shows 12345.6 as 12,346 where the culture
                // groups thousands with commas.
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
            // Types outside 7-9 or with no mark set are stored but show nothing.
            if (specialFishObj != null && specialType - 7 >= 0 && specialType - 7 < specialFishObj.Length && specialFishObj[specialType - 7] != null)
            {
                specialFishObj[specialType - 7].SetActive(true);
            }
        }

        public void OnInSpecialFish()
        {
            controlLocked = true;
            isBetLocked = true;
            // The chain starts its win total at zero.
            freeWeaponWin = 0;
        }

        public void OnInSpecialFish2()
        {
            OnInSpecialFish();
        }

        public void OnFinishSpecialFish(int total)
        {
            // The given total is shown, not freeWeaponWin.
            ShowWin(total);
            ResetGunAfterSpecial();
        }

        public void OnFinishSpecialFish2(int total)
        {
            OnFinishSpecialFish(total);
        }

        public void ResetGunAfterSpecial()
        {
            controlLocked = false;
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
            // All marks hide, whatever specialType was.
            specialType = 0;
        }

        /// <summary>
        /// A new boss came in: the locked target is picked again among the chosen type.
        /// </summary>
        public void CheckAndResetDragonSelected()
        {
            lockTarget = null;
        }

        void ShowLightning(Transform target)
        {
        }

        #endregion

        #region Bullets

        /// <summary>
        /// Bullets are pooled objects this gun moves itself: they bounce off the screen edges and
        /// open a net on the first fish they touch; the own gun reports the fish under the net.
        /// </summary>
        void FireBullet(int gunType, long shootId, double bet)
        {
            if (bulletPool == null)
            {
                return;
            }
            GameObject go = bulletPool.Acquire();
            go.transform.position = launcher != null ? launcher.position : transform.position;
            go.transform.rotation = transform.rotation;
            bulletList.Add(new Bullet { go = go, direction = transform.up * flipValue, shootId = shootId, bet = bet, gunType = gunType });
        }

        void LateUpdate()
        {
            // The loop runs backward so RemoveAt does not skip the next bullet.
            for (int i = bulletList.Count - 1; i >= 0; i--)
            {
                Bullet b = bulletList[i];
                // A bullet deactivated elsewhere, for example by DisposeBullet, is only dropped
                // from the list.
                if (b.go == null || !b.go.activeSelf)
                {
                    bulletList.RemoveAt(i);
                    continue;
                }
                b.go.transform.position += b.direction * bulletSpeed * Time.deltaTime;
                Bounce(b);

                Collider2D hit = Physics2D.OverlapPoint(b.go.transform.position);
                // Only colliders tagged Fish, whose fish is still alive, stop a bullet.
                FishBehavior fb = hit != null && hit.tag == "Fish" ? hit.GetComponentInParent<FishBehavior>() : null;
                if (fb != null && !fb.isDeath)
                {
                    OpenNet(b);
                    b.go.SetActive(false);
                    bulletList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Each axis flips only when the bullet is past that screen edge and still moving outward,
        /// so a bullet just outside the edge does not flip back and forth every frame.
        /// </summary>
        void Bounce(Bullet b)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Vector3 min = cam.ViewportToWorldPoint(Vector3.zero);
            Vector3 max = cam.ViewportToWorldPoint(Vector3.one);
            Vector3 pos = b.go.transform.position;
            if ((pos.x < min.x && b.direction.x < 0) || (pos.x > max.x && b.direction.x > 0))
            {
                b.direction.x = -b.direction.x;
            }
            if ((pos.y < min.y && b.direction.y < 0) || (pos.y > max.y && b.direction.y > 0))
            {
                b.direction.y = -b.direction.y;
            }
            // Points the sprite along its path: direction (1, 0) is 90° from up, and x > 0 makes
            // it -90, which faces right.
            b.go.transform.rotation = Quaternion.Euler(0, 0, (b.direction.x < 0 ? 1 : -1) * Vector2.Angle(b.direction, Vector2.up));
        }

        void OpenNet(Bullet b)
        {
            Vector3 pos = b.go.transform.position;
            if (netPool != null)
            {
                GameObject netGo = netPool.Acquire();
                netGo.transform.position = pos;
                NetBehavior net = netGo.GetComponent<NetBehavior>();
                if (net != null)
                {
                    // The net gets the bullet's rotation and a callback that deactivates it when
                    // it is done.
                    net.Setup(b.go.transform.rotation, (n) => n.gameObject.SetActive(false));
                }
            }

            // The hit uses the bullet's own bet, gun type and shot id.
            HitArea(pos, netRadius, b.bet, b.gunType, b.shootId);
        }

        /// <summary>
        /// Every live fish within radius flashes; the own gun reports them to the server.
        /// </summary>
        void HitArea(Vector3 pos, float radius, double bet, int gunType, long shootId)
        {
            List<int> ids = new List<int>();
            foreach (Collider2D col in Physics2D.OverlapCircleAll(pos, radius))
            {
                if (col.tag != "Fish")
                {
                    continue;
                }
                FishBehavior fb = col.GetComponentInParent<FishBehavior>();
                // Fish with more than one collider are counted once, by targetId.
                if (fb != null && !fb.isDeath && fb.fish != null && !ids.Contains(fb.fish.targetId))
                {
                    ids.Add(fb.fish.targetId);
                    fb.HitFishEffect();
                }
            }
            // Every gun flashes the fish, but only the own gun reports them.
            if (_myOwnGun && ids.Count > 0)
            {
                HitUnit(bet, gunType, ids.ToArray(), shootId);
            }
        }

        public void DisposeBullet()
        {
            foreach (var bullet in bulletList)
            {
                if (bullet.go != null)
                {
                    bullet.go.SetActive(false);
                }
            }
            // The list is replaced, so LateUpdate has nothing left to move.
            bulletList = new List<Bullet>();
        }

        #endregion
    }
}
