/*
 * Tracks a bomb object's blast count and spawns its explosion. Each Boom increments boomCount,
 * shows the matching countObj indicator, and instantiates boomExpEffect at this position under the
 * grandparent transform. It then copies gv, thisGunType and bulletId onto the NetBehavior inside
 * that effect and removes the effect after 2.5 s. Sounds go through FishSfxController and play
 * only when isOwnGun is set. Destroy plays a destroy sound first. Camera shaking goes through a
 * ShakeCamera found and cached on first use.
 */
using UnityEngine;

namespace MinoDex.Fish4 {
    public class BombBossBehavior : MonoBehaviour {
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
            // Only the indicator at index boomCount stays active. A count past the last index
            // hides them all; with three objects, boomCount 3 shows none.
            for (int i = 0; i < countObj.Length; i++) {
                countObj[i].SetActive(false);
            }
            if (boomCount <= countObj.Length - 1) {
                countObj[boomCount].SetActive(true);
            }
        }

        [ContextMenu("Boom")]
        public void Boom() {
            // The count rises before the indicator and explosion sound use it, so the first Boom
            // shows countObj[1] and passes 1 to the sound.
            boomCount++;

            UpdateText();

            // Requires this object to have a parent and a grandparent; the effect is parented to
            // the grandparent.
            GameObject boomEffect = Object.Instantiate(boomExpEffect, gameObject.transform.parent.parent);
            boomEffect.transform.position = transform.position;

            NetBehavior net = boomEffect.GetComponentInChildren<NetBehavior>();
            net.gv = gv;
            net.thisGunType = thisGunType;
            net.bulletId = bulletId;
            // The net is told to send hits only when this bomb does not belong to the local gun.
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
                    fsc.PlayBoomBossExp(boomCount);
                }
            }
        }

        public void Destroy() {
            if (isOwnGun) {
                FishSfxController fsc = FindObjectOfType<FishSfxController>();
                if (fsc != null) {
                    fsc.PlayBoomBossDestroy();
                }
            }
            // The Object prefix calls Unity's static Destroy, not this parameterless method.
            Object.Destroy(gameObject);
        }

        public void ShakeEffect() {
            // If no ShakeCamera exists yet, the lookup is repeated on every call until one is
            // found.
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
