/*
 * Tracks which targets are inside the play area and raises a static event when a super weapon
 * target enters. The trigger handlers keep a count for each target id, so IsValidTarget is true
 * while any collider of that target overlaps the area.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_GameAreaBehavior : MonoBehaviour
    {
        /// <summary>
        /// Handlers subscribe to the static event, so each one stays attached until it is
        /// explicitly removed.
        /// </summary>
        public delegate void OnSuperWeaponEnter(int weaponType);
        public static event OnSuperWeaponEnter onSuperWeaponEnter;

        /// <summary>
        /// Maps a target id to how many of its colliders are inside, so a target with several
        /// colliders stays valid until the last one leaves.
        /// </summary>
        Dictionary<int, int> dino;

        void Start()
        {
            dino = new Dictionary<int, int>();
        }

        public bool IsValidTarget(Dino_UnitBehavior target)
        {
            return dino.ContainsKey(target.dinoInfo.targetId);
        }

        public bool IsValidTarget(int targetId)
        {
            return dino.ContainsKey(targetId);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Dino")
            {
                // Assumes the collider has a Dino_UnitBehavior parent; without one this line
                // throws NullReferenceException.
                Dino_TargetObject.TargetInfo temp = other.GetComponentInParent<Dino_UnitBehavior>().dinoInfo;

                if (dino.ContainsKey(temp.targetId))
                {
                    dino[temp.targetId]++;
                }
                else
                {
                    dino.Add(temp.targetId, 1);
                }

                if (onSuperWeaponEnter != null)
                {
                    // Target types 201, 202 and 203 raise weapon types 3, 4 and 5; this runs on
                    // each collider that enters, so one target can raise it more than once.
                    if (temp.targetType == 201)
                    {
                        onSuperWeaponEnter(3);
                    }
                    else if (temp.targetType == 202)
                    {
                        onSuperWeaponEnter(4);
                    }
                    else if (temp.targetType == 203)
                    {
                        onSuperWeaponEnter(5);
                    }
                }
            }

        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Dino")
            {
                Dino_TargetObject.TargetInfo temp = other.GetComponentInParent<Dino_UnitBehavior>().dinoInfo;
                int targetId = temp.targetId;
                if (dino.ContainsKey(targetId))
                {
                    dino[targetId]--;

                    // The entry is removed when its count reaches zero, which makes IsValidTarget
                    // false for that target.
                    if (dino[targetId] <= 0)
                    {
                        if (dino.ContainsKey(targetId))
                        {
                            dino.Remove(targetId);
                        }
                    }
                }
            }
        }
    }
}
