/*
 * A net spawned by a gun. While its trigger overlaps dinosaurs, it records each distinct target
 * id. Once its 0.1 second timer has run out and at least one hit is recorded, it reports the hits
 * if gv.myOwnGun is set and then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_NetBehavior : MonoBehaviour
    {
        public double betAmount;

        public int thisGunType;
        public Dino_GunView gv;

        private List<int> hitDinoList;
        private float timer = 0.1f;
        public long bulletId;

        void Awake()
        {
            hitDinoList = new List<int>();
        }

        // Update is called once per frame
        void Update()
        {
            timer -= Time.deltaTime;
            // With no hits the timer keeps going below zero, and the net stays until something
            // enters.
            if (timer <= 0 && hitDinoList.Count > 0)
            {
                // The hit list is sent only when gv.myOwnGun is set; otherwise the net is just
                // destroyed.
                if (gv.myOwnGun)
                {
                    gv.HitUnit(bulletId, thisGunType, hitDinoList.ToArray());
                    hitDinoList.Clear();
                }

                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Dino")
            {
                Dino_UnitBehavior dinoUnit = other.GetComponentInParent<Dino_UnitBehavior>();
                // Contains keeps each target id once, even if a dinosaur's colliders trigger
                // repeatedly.
                if (dinoUnit != null && hitDinoList != null && !hitDinoList.Contains(dinoUnit.dinoInfo.targetId))
                {
                    hitDinoList.Add(dinoUnit.dinoInfo.targetId);

                    if (gv.myOwnGun)
                    {
                        dinoUnit.HitDinoEffect();
                    }
                }
            }
        }
    }
}
