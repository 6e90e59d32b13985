// Project class (was missing in every family; written from its callers, shaped as MinoDex.Dino.Dino_GunView): one seat's gun.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino2
{
    /// <summary>
    /// One seat's gun. The own gun turns to the touch and asks PoolView to fire (tap, hold or auto);
    /// the bullet flies when the shot comes back from the server (PressFireButton). Other players'
    /// guns fire what the server reports (ThisGunFireBullet). Gun types: 1-2 bullets, 3 lightning
    /// lock on a chosen fish type, 4 drill, 5 laser, 6 bomb.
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
        [SerializeField] GameObject bombEffect;

        /// <summary>
        /// Minimum seconds between two own shot requests. SetGunType overwrites it from the seat's
        /// GunInfo when a matching entry exists.
        /// </summary>
        public float bulletShootInterval = 0.3f;

        /// <summary>
        /// Only the own-gun Init sets this. A gun that was only ever set up for another player
        /// therefore never sends bet changes, shots or hits.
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
        /// Bullets this gun spawned, kept so DisposeBullet can destroy them when the seat changes
        /// or empties.
        /// </summary>
        List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior>();

        bool _myOwnGun;
        bool isAutoShoot;
        /// <summary>
        /// Set while a super weapon is equipped or in use. While it is set, Update neither aims nor
        /// fires.
        /// </summary>
        bool isControlLocked;
        /// <summary>
        /// Blocks ChangeBetAmount. SuperWeaponFinish clears it, and so do a seat change and a
        /// switch to a gun type below 4.
        /// </summary>
        bool isBetLocked;
        bool shootLocked;
        int thisGunType = 1;
        /// <summary>
        /// Is 1, or -1 for another player's gun on the opposite side of the screen. It mirrors
        /// server angles, bullet direction and the drill, laser and lightning effects.
        /// </summary>
        int flipValue = 1;
        /// <summary>
        /// Seconds since the last own shot request. It grows every frame, even while firing is
        /// blocked, so the first shot after unlocking can go at once.
        /// </summary>
        float curShootInterval;
        /// <summary>
        /// Fish type picked for the lock gun, or -1 for none.
        /// </summary>
        int selectedFishType = -1;
        /// <summary>
        /// The fish the lock gun (type 3) aims at. Only FollowLockTarget assigns it a fish.
        /// </summary>
        FishBehavior lockTarget;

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

            // The lock gun ignores touch and auto. It aims and fires by itself while a fish of the
            // chosen type exists.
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
            // Seats 1 and 2 share one side of the screen; a gun on the other side from the viewer
            // is mirrored. Example: viewer seat 1 and this seat 3 give true != false, so flipValue
            // is -1. A viewer seat of -1 never flips.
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
            // Starts from the angle the server reports, unmirrored. Later moves and shots pass
            // through flipValue.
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
                // Listeners are removed first so repeated Init calls never stack handlers. The
                // buttons only ask PoolView for a change; the shown bet moves when UpdateBetAmount
                // is called.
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
            // Other players' guns have no pv, and the bet stays fixed while a super weapon runs.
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
                // Amounts from 1000 up are shown in thousands: 1500 gives "1.5k", 1000 gives "1k",
                // and 999 stays "999".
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
            // Clearing the target makes FollowLockTarget pick a fish of the new type on the next
            // frame.
            selectedFishType = fishType;
            lockTarget = null;
        }

        public void ResetAllSelected()
        {
            selectedFishType = -1;
            lockTarget = null;
            if (lightningEffect != null)
            {
                // Switches the lightning off along with the selection.
                lightningEffect.ShotTarget(null, false);
            }
        }

        #endregion

        #region Own gun

        void AimAt(Vector3 worldPos)
        {
            // Only x and y count, since the gun turns about the z axis.
            Vector2 toTouch = new Vector2(worldPos.x - transform.position.x, worldPos.y - transform.position.y);
            // A touch exactly on the gun has no direction, so the angle stays as it is.
            if (toTouch == Vector2.zero)
            {
                return;
            }
            Vector2 up = transform.parent != null ? (Vector2)transform.parent.up : Vector2.up;
            // Angle from the parent's up to the touch, positive counter-clockwise. A touch
            // straight to the left gives 90.
            float angle = Vector2.SignedAngle(up, toTouch);
            // Clamped to the front half so the gun never points backwards. A touch below the gun
            // snaps it to -90 or 90.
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
            // The timer restarts only when a request actually goes out. With 0.3 s at 60 frames
            // per second, that is about one request every 18 frames. A seat missing from
            // pv.userList is never blocked by the balance test.
            curShootInterval = 0;
            // The angle sent is the local z rotation as Unity reads it back, from 0 to 360. A
            // clamped -30 is therefore sent as 330.
            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, BetValue));
        }

        void FollowLockTarget()
        {
            // A new target is searched when the old one is gone, dead, inactive or no longer valid
            // in the game area.
            if (lockTarget == null || lockTarget.isDeath || !lockTarget.gameObject.activeInHierarchy || (gameArea != null && !gameArea.IsValidTarget(lockTarget.fish.targetId)))
            {
                lockTarget = FindTarget();
                if (lightningEffect != null)
                {
                    // The lightning moves to the new target, or switches off when none was found.
                    lightningEffect.ShotTarget(lockTarget != null ? lockTarget.transform : null, flipValue < 0);
                }
            }
            if (lockTarget == null)
            {
                return;
            }
            AimAt(lockTarget.transform.position);
            RequestFire();
        }

        FishBehavior FindTarget()
        {
            if (selectedFishType < 0)
            {
                return null;
            }
            // Takes the first living, valid fish of the chosen type in the order FindObjectsOfType
            // returns them. This scans the scene, but only while no target is held.
            foreach (FishBehavior fb in FindObjectsOfType<FishBehavior>())
            {
                if (fb.fish != null && fb.FishType == selectedFishType && !fb.isDeath && (gameArea == null || gameArea.IsValidTarget(fb.fish.targetId)))
                {
                    return fb;
                }
            }
            return null;
        }

        /// <summary>
        /// The server has accepted the own shot: the bullet (or weapon) goes off.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            // The lock gun spawns nothing: the hit on the locked fish is reported at once with the
            // shot's id. Only the own gun sets lockTarget, so for other players this branch does
            // nothing and OtherPlayerLightning shows their effect.
            if (gunShoot.gunType == 3)
            {
                if (lockTarget != null)
                {
                    HitUnit(BetValue, 3, new int[] { lockTarget.fish.targetId }, gunShoot._shootId);
                    lockTarget.HitFishEffect();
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
                // Types 1 and 2 spawn a bullet. Type 6 and any other value do nothing here.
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
                drillEffect.EquipWeapon();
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

        public void TriggerBombExplosion(Vector3 fromPosition)
        {
            if (bombEffect == null)
            {
                return;
            }
            // The blast is a net that reports hits as gun type 6 with the current bet. The object
            // is removed after three seconds.
            GameObject go = Instantiate(bombEffect);
            go.transform.position = fromPosition;
            NetBehavior nb = go.GetComponentInChildren<NetBehavior>();
            if (nb != null)
            {
                nb.gv = this;
                nb.betAmount = BetValue;
                nb.thisGunType = 6;
            }
            Destroy(go, 3f);
        }

        public void SuperWeaponFinish()
        {
            // Ends a super weapon: both locks drop and PoolView is asked which gun comes next.
            isControlLocked = false;
            isBetLocked = false;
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
            // Gun type 3 keeps the fish selection. Every other type clears it and the lightning.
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
                        // Only the model at index type minus one is shown. A type without a model,
                        // such as 6 with five models, hides them all.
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
            // Shows the lightning on the first fish with that id and plays its hit effect. An
            // unknown id does nothing.
            foreach (FishBehavior fb in FindObjectsOfType<FishBehavior>())
            {
                if (fb.fish != null && fb.fish.targetId == targetId)
                {
                    if (lightningEffect != null)
                    {
                        lightningEffect.ShotTarget(fb.transform, flipValue < 0);
                    }
                    fb.HitFishEffect();
                    return;
                }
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
