/*
 * Shows the drill weapon on the launcher. EquipWeapon makes it visible and slides the crystal to
 * the launcher, and FireWeapon spawns the drill shot from the crystal's pose and hides this
 * effect; CancelWeapon only hides it. While visible it copies the launcher's position and rotation
 * every frame.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_DrillEffect : MonoBehaviour
    {
        public GameObject crystalObject;
        public ParticleSystem particleEffect;
        public TrailRenderer trailEffect;
        public GameObject launcher;
        public Dino_GunView gv;
        public GameObject BulletPrefab;

        public Sound acquireSfx;
        public Sound attachSfx;
        public Sound fireSfx;

        void Start()
        {
            // Begins hidden; EquipWeapon is what shows it.
            gameObject.SetActive(false);
        }

        void Update()
        {
            transform.position = launcher.transform.position;
            transform.rotation = launcher.transform.rotation;
        }

        public void EquipWeapon(Transform fromTransform)
        {
            gameObject.SetActive(true);

            var soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(acquireSfx.clip, 1f, 1f);

            crystalObject.transform.position = fromTransform.position;
            crystalObject.transform.rotation = fromTransform.rotation;

            // The start point is stored once, and the launcher position is read on each update, so
            // the crystal meets the launcher even if the launcher moves during the 1 s slide.
            Vector3 fromPost = fromTransform.position;
            LeanTween.value(gameObject, 0, 1.0f, 1f)
                .setOnUpdate((float t) =>
                {
                    crystalObject.transform.position = fromPost + (launcher.transform.position - fromPost) * t;
                })
                .setOnComplete(() =>
                {
                    soundManager.PlayOnce(attachSfx.clip, 1f, 1f);
                    // Once the slide ends the crystal goes back to its local origin.
                    crystalObject.transform.localPosition = Vector3.zero;
                });
        }

        public void FireWeapon(Dino_GunShoot gunShoot, bool myOwnGun, long shootId)
        {
            var newBullet = Instantiate(BulletPrefab, crystalObject.transform.position, crystalObject.transform.rotation);
            Dino_CrystalDrillBehavior bulletBehavior = newBullet.GetComponent<Dino_CrystalDrillBehavior>();
            // The shot moves along the gun's up axis, not along the crystal's own facing.
            bulletBehavior.Init(gv, crystalObject.transform.rotation, gv.transform.up, gunShoot.betAmount, myOwnGun, shootId);

            gameObject.SetActive(false);

            var soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(fireSfx.clip, 1f, 1f);
        }

        public void CancelWeapon()
        {
            gameObject.SetActive(false);
        }
    }
}
