/*
 * Counts blasts and spawns an explosion effect for each one. Boom increments boomCount, shows the
 * countObj entry at that index, and instantiates boomExpEffect with no parent at this object's
 * position. It configures the NetBehavior found in that effect with gv and bulletId and a fixed
 * gun type of 6, then schedules the effect's removal after 2.5 s. Sound plays through
 * FishSfxController only when isOwnGun is true. Camera shake uses a ShakeCamera that is cached
 * once found.
 */
using UnityEngine;

namespace MinoDex.Fish4 {
    public class BoomEffectBehavior : MonoBehaviour {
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
            // Every indicator is switched off before the one at boomCount is switched on; counts
            // beyond the array show nothing.
            for (int i = 0; i < countObj.Length; i++) {
                countObj[i].SetActive(false);
            }
            if (boomCount <= countObj.Length - 1) {
                countObj[boomCount].SetActive(true);
            }
        }

        [ContextMenu("Boom")]
        public void Boom() {
            boomCount++;

            UpdateText();

            // With no parent given, the effect is created at the scene root and is not moved with
            // this object's hierarchy.
            GameObject boomEffect = Object.Instantiate(boomExpEffect);
            boomEffect.transform.position = transform.position;

            NetBehavior net = boomEffect.GetComponentInChildren<NetBehavior>();
            net.gv = gv;
            // Gun type 6 is written regardless of this object's thisGunType.
            net.thisGunType = 6;
            net.bulletId = bulletId;
            // The net sends hits only when the bomb is not the local player's own.
            net.isSendHit = !isOwnGun;

            PlayExpSfx();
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
                    // boomCount has already been incremented by Boom, so the first explosion plays
                    // with count 1.
                    fsc.PlayBoomExp(boomCount);
                }
            }
        }

        public void Destroy() {
            Object.Destroy(gameObject);
        }

        public void ShakeEffect() {
            // The ShakeCamera lookup is cached; if none exists, the search is repeated on each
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
