/*
 * Tracks which targets are currently inside the game area, keyed by target id. One shared map from
 * id to a type number records every tracked target. A separate map for each behavior kind holds
 * that id's component. Ordinary fish enter and leave these maps through the 2D trigger callbacks
 * on this object's collider, while the other kinds are registered by outside callers through the
 * SetType overloads. RemoveType drops an id from all maps and ResetType swaps in empty ones; the
 * maps are only created in Start, so they are null before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class Fish_GameAreaBehavior : MonoBehaviour
    {
        /// <summary>
        /// Shared across every kind. Each add to a behavior map in this class is paired with an add
        /// here, so IsValidTarget covers fish and the other kinds alike.
        /// </summary>
        private Dictionary<int, int> fishTypeDic;
        private Dictionary<int, FishBehavior> fishBehaviorDic;
        private Dictionary<int, DragonBehavior> dragonBehaviorDic;
        private Dictionary<int, TacoBehavior> tacoBehaviorDic;
        private Dictionary<int, CrabBehavior> crabBehaviorDic;
        private Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
        private Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;
        // Start is called before the first frame update
        void Start()
        {
            fishTypeDic = new Dictionary<int, int>();
            fishBehaviorDic = new Dictionary<int, FishBehavior>();
            dragonBehaviorDic = new Dictionary<int, DragonBehavior>();
            tacoBehaviorDic = new Dictionary<int, TacoBehavior>();
            crabBehaviorDic = new Dictionary<int, CrabBehavior>();
            bulbFishBehaviorDic = new Dictionary<int, BulbFishBehavior>();
            crocodileBehaviorDic = new Dictionary<int, CrocodileBehavior>();
        }

        /// <summary>
        /// True only while the id sits in the shared type map: after a trigger enter or SetType,
        /// and before the matching trigger exit, RemoveType or ResetType.
        /// </summary>
        public bool IsValidTarget(int targetId)
        {
            return fishTypeDic.ContainsKey(targetId);
        }
        
        /// <summary>
        /// The getters return the live maps themselves, so changes made by callers are seen by this
        /// class and the other way round.
        /// </summary>
        public Dictionary<int, int> GetFishType
        {
            get { return fishTypeDic; }
        }

        public Dictionary<int, FishBehavior> GetFishBehavior
        {
            get { return fishBehaviorDic; }
        }
        
        public Dictionary<int, DragonBehavior> GetDragonBehavior
        {
            get { return dragonBehaviorDic; }
        }
        
        public Dictionary<int, TacoBehavior> GetTacoBehavior
        {
            get { return tacoBehaviorDic; }
        }
        
        public Dictionary<int, CrabBehavior> GetCrabBehavior
        {
            get { return crabBehaviorDic; }
        }
        
        public Dictionary<int, BulbFishBehavior> GetBulbFishBehavior
        {
            get { return bulbFishBehaviorDic; }
        }
        
        public Dictionary<int, CrocodileBehavior> GetCrocodileBehavior
        {
            get { return crocodileBehaviorDic; }
        }

        /// <summary>
        /// Each overload registers a non-fish target, putting the type number in the shared map and
        /// the component in its own kind's map. The two adds are guarded separately, so a repeated
        /// key keeps the first value and component. Example: SetType(7, 2, dragon) then SetType(7,
        /// 5, taco) keeps type 2 for id 7, while id 7 is in both the dragon and taco maps.
        /// </summary>
        public void SetType(int key, int value, DragonBehavior bh)
        {
            if (!this.fishTypeDic.ContainsKey(key))
            {
                this.fishTypeDic.Add(key, value);
            }

            if (!this.dragonBehaviorDic.ContainsKey(key))
            {
                this.dragonBehaviorDic.Add(key, bh);
            }
        }
        
        public void SetType(int key, int value, TacoBehavior bh)
        {
            if (!this.fishTypeDic.ContainsKey(key))
            {
                this.fishTypeDic.Add(key, value);
            }

            if (!this.tacoBehaviorDic.ContainsKey(key))
            {
                this.tacoBehaviorDic.Add(key, bh);
            }
        }
        
        /// <summary>
        /// Works like the other overloads but also writes a red rich-text debug log line with the
        /// key on every call.
        /// </summary>
        public void SetType(int key, int value, CrabBehavior bh)
        {
            Debug.Log("<color=red>set crab "+key+"</color>");
            if (!this.fishTypeDic.ContainsKey(key))
            {
                this.fishTypeDic.Add(key, value);
            }

            if (!this.crabBehaviorDic.ContainsKey(key))
            {
                this.crabBehaviorDic.Add(key, bh);
            }
        }
        
        public void SetType(int key, int value, BulbFishBehavior bh)
        {
            if (!this.fishTypeDic.ContainsKey(key))
            {
                this.fishTypeDic.Add(key, value);
            }

            if (!this.bulbFishBehaviorDic.ContainsKey(key))
            {
                this.bulbFishBehaviorDic.Add(key, bh);
            }
        }
        
        public void SetType(int key, int value, CrocodileBehavior bh)
        {
            if (!this.fishTypeDic.ContainsKey(key))
            {
                this.fishTypeDic.Add(key, value);
            }

            if (!this.crocodileBehaviorDic.ContainsKey(key))
            {
                this.crocodileBehaviorDic.Add(key, bh);
            }
        }

        /// <summary>
        /// Clears the id from every map whatever its kind, so callers need not know what the id
        /// was; absent ids are skipped.
        /// </summary>
        public void RemoveType(int targetId)
        {
            if (this.fishTypeDic.ContainsKey(targetId))
            {
                this.fishTypeDic.Remove(targetId);
            }

            if (this.fishBehaviorDic.ContainsKey(targetId))
            {
                this.fishBehaviorDic.Remove(targetId);
            }
            
            if (this.dragonBehaviorDic.ContainsKey(targetId))
            {
                this.dragonBehaviorDic.Remove(targetId);
            }
            
            if (this.tacoBehaviorDic.ContainsKey(targetId))
            {
                this.tacoBehaviorDic.Remove(targetId);
            }
            
            if (this.crabBehaviorDic.ContainsKey(targetId))
            {
                this.crabBehaviorDic.Remove(targetId);
            }
            
            if (this.bulbFishBehaviorDic.ContainsKey(targetId))
            {
                this.bulbFishBehaviorDic.Remove(targetId);
            }
            
            if (this.crocodileBehaviorDic.ContainsKey(targetId))
            {
                this.crocodileBehaviorDic.Remove(targetId);
            }
        }

        /// <summary>
        /// Assigns new maps instead of clearing the old ones, so maps fetched earlier through the
        /// getters keep their old contents and are no longer updated.
        /// </summary>
        public void ResetType()
        {
            fishTypeDic = new Dictionary<int, int>();
            fishBehaviorDic = new Dictionary<int, FishBehavior>();
            dragonBehaviorDic = new Dictionary<int, DragonBehavior>();
            tacoBehaviorDic = new Dictionary<int, TacoBehavior>();
            crabBehaviorDic = new Dictionary<int, CrabBehavior>();
            bulbFishBehaviorDic = new Dictionary<int, BulbFishBehavior>();
            crocodileBehaviorDic = new Dictionary<int, CrocodileBehavior>();
        }

        /// <summary>
        /// Tracks only colliders tagged Fish that have a FishBehavior on themselves or a parent.
        /// The id comes from fish.targetId and the type from FishType. A second enter for the same
        /// id, for example from another child collider of the same fish, leaves the first entry in
        /// place.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    int key = other.GetComponentInParent<FishBehavior>().fish.targetId;
                    int value = other.GetComponentInParent<FishBehavior>().FishType;

                    if (!this.fishTypeDic.ContainsKey(key))
                    {
                        this.fishTypeDic.Add(key, value);
                    }

                    if (!this.fishBehaviorDic.ContainsKey(key))
                    {
                        this.fishBehaviorDic.Add(key, other.GetComponentInParent<FishBehavior>());
                    }
                }
            }
        }

        /// <summary>
        /// Touches only the shared type map and the fish map. The other kinds' maps are emptied
        /// only by RemoveType or ResetType.
        /// </summary>
        void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    int key = other.GetComponentInParent<FishBehavior>().fish.targetId;
                    if (this.fishTypeDic.ContainsKey(key))
                    {
                        this.fishTypeDic.Remove(key);
                    }
                    
                    if (this.fishBehaviorDic.ContainsKey(key))
                    {
                        this.fishBehaviorDic.Remove(key);
                    }
                }
            }
        }
    }
}
