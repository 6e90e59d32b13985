/*
 * Keeps a registry, keyed by target id, of the targets currently in the game area: one type map
 * covering every kind, plus a behaviour map for each special kind. Ordinary fish are added when a
 * collider enters this object's trigger and removed when one leaves. Special kinds register
 * through SetType and leave only through RemoveType or ResetType. All maps stay null until Start
 * runs. ResetType replaces them with new empty maps instead of clearing them, so references taken
 * earlier through the Get properties keep the old contents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class Fish_GameAreaBehavior : MonoBehaviour
    {
        /// <summary>
        /// Maps target id to type value. Every kind writes to this map, so it alone decides
        /// IsValidTarget.
        /// </summary>
        private Dictionary<int, int> fishTypeDic;
        private Dictionary<int, FishBehavior> fishBehaviorDic;
        private Dictionary<int, DragonBehavior> dragonBehaviorDic;
        private Dictionary<int, TacoBehavior> tacoBehaviorDic;
        private Dictionary<int, CrabBehavior> crabBehaviorDic;
        private Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
        private Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;

        void Start()
        {
            Init();
        }

        void Init()
        {
            fishTypeDic = new Dictionary<int, int>();
            fishBehaviorDic = new Dictionary<int, FishBehavior>();
            dragonBehaviorDic = new Dictionary<int, DragonBehavior>();
            tacoBehaviorDic = new Dictionary<int, TacoBehavior>();
            crabBehaviorDic = new Dictionary<int, CrabBehavior>();
            bulbFishBehaviorDic = new Dictionary<int, BulbFishBehavior>();
            crocodileBehaviorDic = new Dictionary<int, CrocodileBehavior>();
        }

        public bool IsValidTarget(int targetId)
        {
            return fishTypeDic.ContainsKey(targetId);
        }

        /// <summary>
        /// These properties hand out the live dictionaries, not copies, so callers see later
        /// changes and can modify them.
        /// </summary>
        public Dictionary<int, int> GetFishType { get { return fishTypeDic; } }
        public Dictionary<int, FishBehavior> GetFishBehavior { get { return fishBehaviorDic; } }
        public Dictionary<int, DragonBehavior> GetDragonBehavior { get { return dragonBehaviorDic; } }
        public Dictionary<int, TacoBehavior> GetTacoBehavior { get { return tacoBehaviorDic; } }
        public Dictionary<int, CrabBehavior> GetCrabBehavior { get { return crabBehaviorDic; } }
        public Dictionary<int, BulbFishBehavior> GetBulbFishBehavior { get { return bulbFishBehaviorDic; } }
        public Dictionary<int, CrocodileBehavior> GetCrocodileBehavior { get { return crocodileBehaviorDic; } }

        /// <summary>
        /// Special kinds register themselves through SetType; ordinary fish are added by the
        /// trigger instead. A repeated key keeps its first value.
        /// </summary>
        // Turtle and dragon2 bosses (the spawn code joined from Fish4) only register their type.
        public void SetType(int key, int value, TurtleBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
        }

        public void SetType(int key, int value, Dragon2Behavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
        }

        /// <summary>
        /// The type and behaviour maps are checked separately, so an id already in one map can
        /// still be added to the other.
        /// </summary>
        public void SetType(int key, int value, DragonBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!dragonBehaviorDic.ContainsKey(key))
            {
                dragonBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, TacoBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }

            if (!tacoBehaviorDic.ContainsKey(key))
            {
                tacoBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, CrabBehavior bh)
        {
            Debug.Log("<color=red>set crab " + key + "</color>");
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!crabBehaviorDic.ContainsKey(key))
            {
                crabBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, BulbFishBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!bulbFishBehaviorDic.ContainsKey(key))
            {
                bulbFishBehaviorDic.Add(key, bh);
            }
        }

        public void SetType(int key, int value, CrocodileBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            }
            if (!crocodileBehaviorDic.ContainsKey(key))
            {
                crocodileBehaviorDic.Add(key, bh);
            }
        }

        /// <summary>
        /// Removes the id from every map, whatever kind it was; an unknown id changes nothing.
        /// </summary>
        public void RemoveType(int targetId)
        {
            if (fishTypeDic.ContainsKey(targetId))
            {
                fishTypeDic.Remove(targetId);
            }

            if (fishBehaviorDic.ContainsKey(targetId))
            {
                fishBehaviorDic.Remove(targetId);
            }

            if (dragonBehaviorDic.ContainsKey(targetId))
            {
                dragonBehaviorDic.Remove(targetId);
            }

            if (tacoBehaviorDic.ContainsKey(targetId))
            {
                tacoBehaviorDic.Remove(targetId);
            }

            if (crabBehaviorDic.ContainsKey(targetId))
            {
                crabBehaviorDic.Remove(targetId);
            }
            if (bulbFishBehaviorDic.ContainsKey(targetId))
            {
                bulbFishBehaviorDic.Remove(targetId);
            }
            if (crocodileBehaviorDic.ContainsKey(targetId))
            {
                crocodileBehaviorDic.Remove(targetId);
            }
        }

        public void ResetType()
        {
            Init();
        }

        /// <summary>
        /// Only colliders tagged Fish with a FishBehavior on themselves or a parent are tracked
        /// here; the other kinds depend on SetType.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
            {
                int targetFishId = other.GetComponentInParent<FishBehavior>().fish.targetId;
                int targetFishType = other.GetComponentInParent<FishBehavior>().FishType;
                // A fish with several trigger colliders enters once per collider, and the key
                // checks keep the first entry.
                if (!fishTypeDic.ContainsKey(targetFishId))
                {
                    fishTypeDic.Add(targetFishId, targetFishType);
                }

                if (!fishBehaviorDic.ContainsKey(targetFishId))
                {
                    fishBehaviorDic.Add(targetFishId, other.GetComponentInParent<FishBehavior>());
                }
            }
        }

        /// <summary>
        /// The id is removed as soon as any one of its colliders exits, even if other colliders of
        /// the same fish are still inside.
        /// </summary>
        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
            {
                int targetFishId = other.GetComponentInParent<FishBehavior>().fish.targetId;

                if (fishTypeDic.ContainsKey(targetFishId))
                {
                    fishTypeDic.Remove(targetFishId);
                }

                if (fishBehaviorDic.ContainsKey(targetFishId))
                {
                    fishBehaviorDic.Remove(targetFishId);
                }
            }

        }
    }
}
