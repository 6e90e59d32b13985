using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
#endif


namespace MinoDex.Dino
{
   public class Dino_GunView : MonoBehaviour
   {
      #region Variables

      //Struct
      [Space(10)]
      [SerializeField]
      Transform launcher;

      [SerializeField]
      Text betText;
      [SerializeField]
      Image autoOnImage;

      //=================
      //Super Weapon
      //=================
      [SerializeField]
      Dino_LaserEffect laserEffect;

      [SerializeField]
      Dino_LightningEffect lightningEffect;

      [SerializeField]
      Dino_DrillEffect drillEffect;
      [SerializeField]
      GameObject bombEffect;

      [Space(10)]
      [SerializeField]
      Button minusBetButton;
      [SerializeField]
      Button plusBetButton;

      [SerializeField]
      Button[] shotButton;

      [SerializeField]
      Button bgButton;

      [Space(10)]
      [SerializeField]
      GameObject[] gunObject;

      [SerializeField]
      GameObject[] bulletPrefs;
      [SerializeField]
      Sound[] bulletOneShotSound;
      [SerializeField]
      Sound[] bulletTwoShotSound;

      [Space(10)]
      [SerializeField]
      SpriteRenderer[] dimSprite;

      public float bulletShootInterval = 0.3f;
      public float updateGunMoveInterval = 0.3f;

      Dino_GameAreaBehavior gameArea;

      public bool _isControlLocked;
      bool _isBetLocked;

      bool _myOwnGun;

      int _gunSeatNum = -1;

      float updateInterval;

      float startingAngle, endingAngle;

      //Seat Info
      int flipValue = 1;
      int thisGunType;

      Dictionary<int, Dino_GunInfo> gunInfoDict;

      Dino_SeatInfo thisSeatInfo;

      Dino_PoolView pv;

      float curPosition;

      //Bullet Variables
      List<Dino_BulletBehavior> bulletList;

      float curShootInterval = 0f;
      float curMoveRate = 0f;

      float shootAngle;
      bool isAutoShoot = false;

      //Input Variables
      bool previousMouseDown;
      Vector2 vectorToTouch = new Vector2();
      Vector3 buttonDefaultPosition;
      Dino_UnitBehavior lockTarget;

      //Animation
      Animator gunAnimator;

      bool laserC, crystalC;
      float laserCount = 30, crystalCount = 30;
      Int64 bulletShotId;
      #endregion

      #region Get Value

      public bool isControlLocked
      {
         get
         {
            return _isControlLocked;
         }
      }
      
      public bool isBetLocked
      {
         get
         {
            return _isBetLocked;
         }
      }

      public int gunSeatNum
      {
         get
         {
            return _gunSeatNum;
         }
      }

      public bool myOwnGun
      {
         get
         {
            return _myOwnGun;
         }
      }

      public int betAmount
      {
         get;
         private set;
      }
      #endregion

      #region Unity LifeCycle
      // Use this for initialization
      void Start ()
      {
         gameArea = FindObjectOfType<Dino_GameAreaBehavior>();
      }
      
      // Update is called once per frame
      void Update ()
      {
         curShootInterval += Time.deltaTime;

         if (_myOwnGun == false)
         {
            previousMouseDown = Input.GetMouseButton(0);
            return;
         }

         updateInterval += Time.deltaTime;

         if (_isControlLocked == false)
         {

            if (Input.GetMouseButton(0))
            {
                    if (thisGunType == 3)
                    {
                        CheckTouchTarget();
                    }
                    else
                    {
                        GameObject eventSystem = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

                        if (eventSystem == null)
                        {
                            ProcessTouchInput(Camera.main.ScreenPointToRay(Input.mousePosition).origin);
                            if (thisGunType < 4)
                            {
                                RequestFire();
                            }
                        }
                    }
                }
            

            if (thisGunType == 3)
            {
               ShotLockTarget();
            }
            else if (isAutoShoot)
            {
               RequestFire();
            }
         }

            if (laserC==true)
            {
                laserCount -= Time.deltaTime;
                if (laserCount <= 0)
                {
                    laserC = false;
                    laserCount = 30f;
                    RequestFireSuperWeapon();
                }
            }
            if (crystalC==true)
            {
                crystalCount -= Time.deltaTime;
                if (crystalCount <= 0)
                {
                    crystalC = false;
                    crystalCount = 30f;
                    RequestFireSuperWeapon();
                }
            }

            previousMouseDown = Input.GetMouseButton(0);
      }
      #endregion
      #region Init/Reset

      public void ResetGun()
      {
         betText.text = string.Empty;
         betAmount = 0;
         SetButtonActivate(false);
         
         this.gameObject.transform.rotation = Quaternion.identity;
         autoOnImage.gameObject.SetActive(false);
         drillEffect.CancelWeapon();
         laserEffect.CancelWeapon();
         UnlockGun();
         isAutoShoot = false;
         autoOnImage.gameObject.SetActive(false);

         bgButton.transform.parent.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
         foreach (var sp in dimSprite)
         {
            if (sp != null)
            {
               sp.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
         }

         minusBetButton.onClick.RemoveAllListeners();
         plusBetButton.onClick.RemoveAllListeners();
         bgButton.onClick.RemoveAllListeners();

         foreach (var btn in shotButton)
         {
            btn.onClick.RemoveAllListeners();
         }
      }

      public void Init(List<Dino_GunInfo> gunInfoList, Dino_PoolView poolView, Dino_SeatInfo seatInfo)
      {
         Debug.Log("Init");

         thisSeatInfo = seatInfo;

         pv = poolView;
         ResetGun();

         bulletList = new List<Dino_BulletBehavior>();
         gunInfoDict = new Dictionary<int, Dino_GunInfo>();

         minusBetButton.onClick.AddListener(() =>
         {
            ChangeBetAmount(-1);
         });
         plusBetButton.onClick.AddListener(() =>
         {
            ChangeBetAmount(1);
         });

         foreach (var btn in shotButton)
         {
            btn.onClick.AddListener(RequestFireSuperWeapon);
            btn.gameObject.SetActive(false);
         }

         bgButton.onClick.AddListener(BgButtonOnclick);

         for (int i = 0; i < gunInfoList.Count; ++i)
         {
            gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
         }

         curPosition = 0f;
         updateInterval = 0f;
         curShootInterval = 0;
         curMoveRate = 0f;
         startingAngle = seatInfo.gunAngle;
         endingAngle = startingAngle;
         _gunSeatNum = thisSeatInfo.seatId;

         _myOwnGun = true;

         //Update Init data
         thisGunType = thisSeatInfo.gunType;
         this.transform.localEulerAngles = new Vector3(0, 0, curPosition);

         if (thisGunType <= 3)
         {
            bulletShootInterval = gunInfoDict[thisGunType - 1].shootingInterval;
         }
         else
         {
            Debug.Log("this gun type " + thisGunType);
            if (thisGunType == 4)
            {
               EquipCrystal(gameObject.transform);
            }
            else if (thisGunType == 5)
            {
               EquipLaserGun(new Vector3(0, 0, 0));
            }
         }

         //Update Button State
         UpdateThisGunType(thisGunType);
         bgButton.transform.parent.GetComponent<Image>().color = Color.white;
         foreach (var sp in dimSprite)
         {
            if (sp != null)
            {
               sp.color = Color.white;
            }
         }

         UpdateBetAmount(seatInfo.betIndex);
         FindObjectOfType<Dino_BetBehavior>().UpdateBetAmountIndex(seatInfo.betIndex);

         SetButtonActivate(true);
      }

      #endregion

      #region Bet

      public void ChangeBetAmount(int changeValue)
      {
         if (_isBetLocked == true)
         {
            return;
         }

         int newBet = thisSeatInfo.betIndex + changeValue;

         if (newBet < 0)
         {
            newBet = 0;
         }
         else if (newBet >= Dino_Constants._betAmountArray.Length)
         {
            newBet = Dino_Constants._betAmountArray.Length - 1;
         }

         if (pv != null)
         {
            pv.PlayerSelectBetAmountIndex(newBet);
         }
      }

      public void BgButtonOnclick()
      {
         if (isControlLocked == true)
         {
            return;
         }

         if (isBetLocked == true)
         {
            return;
         }

         PressGunTypeButton(0);
      }

      public void ToggleAutoShot()
      {
         if (thisGunType >= 3)
         {
            return;
         }

         isAutoShoot = !isAutoShoot;
         autoOnImage.gameObject.SetActive(isAutoShoot);
      }

      public void UpdateBetAmount(int betIndex)
      {
         thisSeatInfo.betIndex = betIndex;
         betAmount = Dino_Constants._betAmountArray[betIndex];

         if (betAmount > 1000)
         {
            betText.text = (betAmount / 1000f).ToString() + "k";
         }
         else
         {
            betText.text = betAmount.ToString();
         }

      }

      #endregion
      #region Super Weapon

      public void EquipLaserGun(Vector3 fromPosition)
      {
         _isControlLocked = true;
         _isBetLocked = true;

         laserCount = 30;
         laserC = true;

         laserEffect.EquipWeapon(fromPosition);

         LeanTween.delayedCall(this.gameObject, 1, () =>
         {
            if (pv != null)
            {
               pv.CheckNextGun();
            }
         });

         if (pv != null)
         {
            pv.StopSwEnterSound();
         }
      }

      public void EquipCrystal(Transform fromTransform)
      {
         _isControlLocked = true;
         _isBetLocked = true;

         crystalCount = 30;
         crystalC = true;

         drillEffect.EquipWeapon(fromTransform);

         LeanTween.delayedCall(this.gameObject, 1, () =>
         {
            if (pv != null)
            {
               pv.CheckNextGun();
            }
         });

         if (pv != null)
         {
            pv.StopSwEnterSound();
         }
      }
      public void TriggerBombExplosion(Vector3 fromPosition)
      {
         GameObject go = Instantiate(bombEffect);
         go.transform.position = fromPosition;

         Dino_NetBehavior nb = go.GetComponentInChildren<Dino_NetBehavior>();
         nb.gv = this;
         nb.betAmount = betAmount;
         nb.thisGunType = 6;

         if (pv != null)
         {
            pv.StopSwEnterSound();
         }
         Destroy(go, 3f);
      }

      public void UnlockGun()         //ใช้ปลดล้อค gun เมื่อ SW กดปุ่มหยุด
      {
         _isControlLocked = false;
         _isBetLocked = false;
      }

      public void HitUnit(long shootId, int gunType, int[] dinoHit)
      {
         List<int> validDinoHit = new List<int>();
         for (int i = 0; i < dinoHit.Length; ++i)
         {
            if (gameArea.IsValidTarget(dinoHit[i]))
            {
               validDinoHit.Add(dinoHit[i]);
            }
         }

         if (pv != null)
         {
            pv.UpdateHitedFishes(validDinoHit.ToArray(), shootId, gunType);
         }
      }
      #endregion
      #region Controls

      public void SetButtonActivate(bool isActive)
      {
         minusBetButton.gameObject.SetActive(isActive);
         plusBetButton.gameObject.SetActive(isActive);
      }

      private void UpdateOwnGunMove()
      {
         if (curMoveRate == 0)
         {
            return;
         }

         endingAngle = this.transform.localEulerAngles.z;

         if (pv != null)
         {
            pv.UpdateOwnGunMove
               (new Dino_GunMove
               (
                     gunSeatNum,
                     curMoveRate,
                     startingAngle,
                     endingAngle)
               );
         }

         curMoveRate = 0;
         startingAngle = endingAngle;
      }
      
      void ShotLockTarget()
      {
         if (lockTarget != null)
         {
            if (lockTarget.isDeath || gameArea.IsValidTarget(lockTarget) == false || lockTarget.isActiveAndEnabled == false)
            {
               lockTarget = null;
               lightningEffect.ShotTarget(null);
               return;
            }

            vectorToTouch = lockTarget.transform.position - this.transform.position;
            shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

            if (shootAngle > 90f)
            {
               shootAngle = 90f;
            }

            this.transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0 ? 1 : -1) * shootAngle);

            if (curShootInterval >= bulletShootInterval)
            {
               if (pv != null)
               {
                  pv.UpdateOwnGunShoot
                     (new Dino_GunShoot
                     (this.thisSeatInfo.playerId,
                           thisGunType,
                           this.transform.localEulerAngles.z,
                           betAmount)
                  );
               }

               curShootInterval = 0;
               HitUnit(bulletShotId, 2, new int[] { lockTarget.dinoInfo.targetId });
               lockTarget.HitDinoEffect();
            }
         }
      }

      void CheckTouchTarget()
      {
         if (previousMouseDown == false)
         {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0);
            if (hit.collider != null)
            {
               Dino_UnitBehavior hitTarget = hit.collider.GetComponentInChildren< Dino_UnitBehavior>();

               if (lockTarget == hitTarget)
               {
                  lockTarget = null;
               }
               else
               {
                  lockTarget = hitTarget;
               }
            }
            else
            {
               lockTarget = null;
            }

            if (lockTarget == null)
            {
               lightningEffect.gameObject.SetActive(false);
            }
            else
            {
               lightningEffect.ShotTarget(lockTarget.transform);
            }
         }
      }

      //Sent to self for checking input
      void RequestFire()
      {
         if (thisSeatInfo.balance <= betAmount)
         {
            return;
         }

         if (curShootInterval >= bulletShootInterval)
         {
            curShootInterval = 0;
            if (pv != null)
            {
               pv.UpdateOwnGunShoot
                  (new Dino_GunShoot
                  (this.thisSeatInfo.playerId,
                        thisGunType,
                        this.transform.localEulerAngles.z,
                        betAmount)
               );
            }
         }
      }

      public void PressFireButton(Dino_GunShoot gunShoot)
      {
         if (thisGunType < 3)
         {
            curShootInterval = 0;

            GameObject bullet = Instantiate(bulletPrefs[thisGunType - 1], launcher.position, this.transform.localRotation);

            Dino_BulletBehavior bb = bullet.GetComponent<Dino_BulletBehavior>();
            bb.Init(this, this.transform.up, betAmount, thisGunType, flipValue, gunShoot.shootId);
            bulletList.Add(bb);

            if (gunAnimator != null)
            {
               gunAnimator.Play("Shot");
            }

            SoundManager sm = FindObjectOfType<SoundManager>();
            if (thisGunType == 1)
            {
               sm.PlayOnce(bulletOneShotSound[UnityEngine.Random.Range(0, bulletOneShotSound.Length)].clip, 1f, 1f);
            }
            else if (thisGunType == 2)
            {
               sm.PlayOnce(bulletTwoShotSound[UnityEngine.Random.Range(0, bulletTwoShotSound.Length)].clip, 1f, 1f);
            }
         }
         else if (gunShoot.gunType == 3)
         {
            bulletShotId = gunShoot.shootId;
         }
         else if (gunShoot.gunType > 3)
         {
            bulletShotId = gunShoot.shootId;
            FireSuperWeapon
               (new Dino_GunShoot
               (this.thisSeatInfo.playerId,
                     thisGunType,
                     this.transform.localEulerAngles.z,
                     betAmount),
               gunShoot.shootId);
         }
      }

      public void RequestFireSuperWeapon()
      {
         if (_isControlLocked == true)
         {
            return;
         }
         RequestFire();
      }

      public void FireSuperWeapon(Dino_GunShoot gunShoot, long shootId)
      {
         if (_isControlLocked == true)
         {
            return;
         }

         if (gunShoot.gunType == 4)
         {
            _isControlLocked = true;
            crystalC = false;
            crystalCount = 30;
            drillEffect.FireWeapon(gunShoot, myOwnGun, shootId);
         }

         if (gunShoot.gunType == 5)
         {
            _isControlLocked = true;
            laserC = false;
            laserCount = 30;
            laserEffect.FireWeapon(gunShoot, myOwnGun, shootId);
         }
      }

      public void SuperWeaponFinish()
      {
         pv.CheckNextGun();
      }
      #endregion

      #region Thisgun Event

      public void UpdateThisGunPosition(Dino_GunMove gunMove)
      {
         updateInterval = 0;
      }

      public void ThisGunFireBullet(Dino_GunShoot gunShoot)
      {
         if (gunShoot.gunType < 3)
         {
            this.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);

            GameObject bullet = Instantiate(bulletPrefs[gunShoot.gunType - 1], launcher.position, this.transform.localRotation);

            if (flipValue < 0)
            {
               bullet.transform.localEulerAngles *= flipValue;
            }

            Dino_BulletBehavior bb = bullet.GetComponent<Dino_BulletBehavior>();
            bb.Init(this, this.transform.up * flipValue, gunShoot.betAmount, gunShoot.gunType, flipValue, gunShoot.shootId);
            bulletList.Add(bb);
         }
      }
      #endregion
      
      public void UpdateThisGunType(Dino_GunTypeChanged gunChanged)
      {
         thisGunType = gunChanged.gunType;
         _isControlLocked = false;
         
         if (thisGunType > 3)
         {
            lockTarget = null;
            lightningEffect.ShotTarget(null);

            foreach (var btn in shotButton)
            {
               btn.gameObject.SetActive(true);
            }
         }
         else
         {
            _isBetLocked = false;

            foreach (var btn in shotButton)
            {
               btn.gameObject.SetActive(false);
            }
         }
           
         gunAnimator = gunObject[thisGunType - 1].GetComponent<Animator>();
         for (int i = 0; i < gunObject.Length; ++i)
         {
            gunObject[i].SetActive((thisGunType - 1) == i);
         }

         if (thisGunType <= 3)
         {
            bulletShootInterval = gunInfoDict[thisGunType - 1].shootingInterval;
         }
      }
      public void UpdateThisGunType(int gunChanged)
      {
         thisGunType = gunChanged;
         _isControlLocked = false;

         if (thisGunType > 3)
         {
            lockTarget = null;
            lightningEffect.ShotTarget(null);

            foreach (var btn in shotButton)
            {
               btn.gameObject.SetActive(true);
            }
         }
         else
         {
            _isBetLocked = false;

            foreach (var btn in shotButton)
            {
               btn.gameObject.SetActive(false);
            }
         }

         gunAnimator = gunObject[thisGunType - 1].GetComponent<Animator>();
         for (int i = 0; i < gunObject.Length; ++i)
         {
            gunObject[i].SetActive((thisGunType - 1) == i);
         }
      }

      void PressGunTypeButton(int chooseType)
      {
         if (pv != null)
         {
            pv.UpdateOwnGunType
               (new Dino_GunTypeChanged(chooseType, this.thisSeatInfo.playerId));
         }
      }

      #region Normal gun functions

      public void Init(List<Dino_GunInfo> gunInfoList, int playerGunSeat, Dino_SeatInfo seatInfo)
      {
         Debug.Log("Init");
         thisSeatInfo = seatInfo;

         bulletList = new List<Dino_BulletBehavior>();
         gunInfoDict = new Dictionary<int, Dino_GunInfo>();

         for (int i = 0; i < gunInfoList.Count; ++i)
         {
            gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
         }

         updateInterval = 0f;
         flipValue = 1;
         _myOwnGun = false;
         _gunSeatNum = thisSeatInfo.seatId;

         thisGunType = thisSeatInfo.gunType;
         if (thisGunType <= 3)
         {
            bulletShootInterval = gunInfoDict[thisGunType - 1].shootingInterval;
         }

         UpdateThisGunType(thisGunType);

         if (playerGunSeat == 0 || playerGunSeat == 1)
         {
            if (_gunSeatNum == 2 || _gunSeatNum == 3)
            {
               flipValue = -1;
            }
         }
         else if (playerGunSeat == 2 || playerGunSeat == 3)
         {
            if (_gunSeatNum == 0 || _gunSeatNum == 1)
            {
               flipValue = -1;
            }
         }

         UpdateBetAmount(seatInfo.betIndex);
         SetButtonActivate(false);

         bgButton.transform.parent.GetComponent<Image>().color = Color.white;
         foreach (var sp in dimSprite)
         {
            if (sp != null)
            {
               sp.color = Color.white;
            }
         }
      }

      public void Reset()
      {
         thisSeatInfo = null;

         bulletList = new List<Dino_BulletBehavior>();
         gunInfoDict = new Dictionary<int, Dino_GunInfo>();

         updateInterval = 0f;
         flipValue = 1;
         _myOwnGun = false;
         _gunSeatNum = 0;

         thisGunType = 0;
         bulletShootInterval = 0;
         SetButtonActivate(false);

         bgButton.transform.parent.GetComponent<Image>().color = Color.white;
         foreach (var sp in dimSprite)
         {
            if (sp != null)
            {
               sp.color = Color.white;
            }
         }
      }


      public void DisposeBullet()
      {
         foreach (var bullet in bulletList)
         {
            if (bullet != null)
            {
               Destroy(bullet.gameObject);
            }
         }
         bulletList = new List<Dino_BulletBehavior>();
      }

      #endregion

      private void ProcessTouchInput(Vector3 touchPos)
      {
         if (thisGunType == 3)
         {
            return;
         }

         vectorToTouch.Set(touchPos.x - this.transform.position.x, touchPos.y - this.transform.position.y);

         shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

         if (shootAngle > 90f)
         {
            shootAngle = 90f;
         }

         this.transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0f ? 1f : -1f) * shootAngle);
      }

   }
}
