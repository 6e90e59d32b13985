using UnityEngine;
#if UNITY_EDITOR
#endif
namespace MinoDex.Dino
{
   public class Dino_LaserEffect : MonoBehaviour
   {
      public GameObject laserBall;
      public GameObject launcher;
      public GameObject indicator;
      public GameObject netPerfab;

      public long bulletId = -1;

      public Dino_GunView gv;

      private bool myOwnGun;

      public Sound
         acquireSfx,
         attachSfx,
         chargingSfx,
         fireSfx;
      // Use this for initialization
      void Start()
      {
         this.gameObject.SetActive(false);
      }

      // Update is called once per frame
      void Update()
      {
         this.transform.position = launcher.transform.position;
         this.transform.rotation = launcher.transform.rotation;
      }


      public void EquipWeapon(Vector3 fromPosition)
      {
         indicator.SetActive(false);
         this.gameObject.SetActive(true);
         SoundManager _sm = FindObjectOfType<SoundManager>();
         _sm.PlayOnce(acquireSfx.clip, 1f, 1f);

         laserBall.transform.position = fromPosition;
         LeanTween.value(this.gameObject, 0, 1f, 1).setOnUpdate((float t) =>
         {
               laserBall.transform.position = fromPosition + (launcher.transform.position - fromPosition) * t;

         }).setOnComplete(() =>
        {
           _sm.PlayOnce(attachSfx.clip, 1f, 1f);
           _sm.PlayLoop(chargingSfx.clip, 1f, 1f);

           indicator.SetActive(true);
            laserBall.transform.localPosition = Vector3.zero;
        });
      }

      public void FireWeapon(Dino_GunShoot gunShoot, bool myOwnGun, long shootId)
      {
         LeanTween.cancel(this.gameObject);
         SoundManager _sm = FindObjectOfType<SoundManager>();
         _sm.StopLoop(chargingSfx.clip);
         _sm.PlayOnce(fireSfx.clip, 1f, 1f);

         indicator.SetActive(false);
          this.GetComponent<Animator>().Play("Shot");
         this.myOwnGun = myOwnGun;
         bulletId = shootId;
      }

      public void CreateNet()
      {
         GameObject go = Instantiate(netPerfab);
         go.transform.position = this.transform.position;
         go.transform.rotation = this.transform.rotation;

         Dino_NetBehavior nb = go.GetComponent<Dino_NetBehavior>();
         nb.gv = gv;
         nb.bulletId = bulletId;
         nb.betAmount = gv.betAmount;
         nb.thisGunType = 3;

         go.SetActive(true);
      }

      public void FireEnd()
      {
         gv.SuperWeaponFinish();
         this.gameObject.SetActive(false);
      }

      public void CancelWeapon()
      {
         LeanTween.cancel(this.gameObject);
         SoundManager _sm = FindObjectOfType<SoundManager>();
         _sm.StopLoop(chargingSfx.clip);
         this.gameObject.SetActive(false);
      }
   }
}
