/*
 * Tracks a bomb's blast count and spawns an explosion effect under the grandparent transform at
 * this position. Each Boom increments boomCount, shows the countObj indicator at that index, and
 * hands gv and bulletId to the effect's NetBehavior with the gun type fixed at 6. Sounds play
 * through FishSfxController only when isOwnGun is set, using the updated count. Destroy removes
 * the object without a sound. The shake methods drive a ShakeCamera that is looked up once and
 * then cached.
 */
using UnityEngine;

namespace MinoDex.Fish4 {
    public class BombCrabBehavior : MonoBehaviour {
        //Bet Amount
        public double betAmount;
        public int thisGunType;
        public long bulletId = -1;

        public GunView gv;

        public int boomCount;

        public GameObject boomExpEffect;

        public bool isOwnGun;

        public GameObject[] countObj;

        private ShakeCamera shake;

        void Start() {
        }

        // Update is called once per frame
        void Update() {
        }

        [ContextMenu("Update Text")]
        public void UpdateText() {
            // All indicators are hidden first, so at most one stays active; a boomCount past the
            // last index leaves none visible.
            for (int i = 0; i < countObj.Length; i++) {
                countObj[i].SetActive(false);
            }
            if (boomCount <= countObj.Length - 1) {
                countObj[boomCount].SetActive(true);
            }
        }

        [ContextMenu("Boom")]
        public void Boom() {
            // Incremented before UpdateText and PlayExpSfx, so the first blast displays and plays
            // count 1.
            boomCount++;

            UpdateText();

            GameObject boomEffect = Object.Instantiate(boomExpEffect, gameObject.transform.parent.parent);
            boomEffect.transform.position = transform.position;

            NetBehavior net = boomEffect.GetComponentInChildren<NetBehavior>();
            net.gv = gv;
            // The net always gets gun type 6 here; the thisGunType field is not passed on.
            net.thisGunType = 6;
            net.bulletId = bulletId;
            // Hit reporting is turned on only for bombs that belong to another gun.
            net.isSendHit = !isOwnGun;

            PlayExpSfx();
            // The spawned effect removes itself 2.5 s after the blast, whatever happens to this
            // bomb.
            Destroy(boomEffect, 2.5f);
        }

        public void PlayBoomSfx() {
            if (isOwnGun) {
                FishSfxController fsc = FindObjectOfType<FishSfxController>();
                if (fsc != null) {
                    fsc.PlayBoom(boomCount);
                }
            }
        }

        public void PlayExpSfx() {
            if (isOwnGun) {
                FishSfxController fsc = FindObjectOfType<FishSfxController>();
                if (fsc != null) {
                    fsc.PlayBoomExp(boomCount);
                }
            }
        }

        public void Destroy() {
            Object.Destroy(gameObject);
        }

        public void ShakeEffect() {
            // A missing ShakeCamera is not cached, so the scene is searched again on the next
            // call.
            if (shake == null) {
                shake = FindObjectOfType<ShakeCamera>();
            }
            if (shake != null) {
                shake.ShakeLoop();
            }
        }

        public void StopShake() {
            if (shake == null) {
                shake = FindObjectOfType<ShakeCamera>();
            }
            if (shake != null) {
                shake.StopLoop();
            }
        }
    }
}
