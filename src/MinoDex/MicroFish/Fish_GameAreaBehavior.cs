/*
 * Keeps a registry of the targets currently in the play area, keyed by target id. fishTypeDic
 * records a type value for every registered target, and IsValidTarget consults it; six further
 * dictionaries hold the behaviour component for each kind. Ordinary fish register and unregister
 * through this object's trigger collider. The other kinds are added through the SetType overloads
 * and removed through RemoveType or ResetType. The getters hand out the live dictionaries, so
 * callers see, and can change, the same state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.MicroFish
{
	public class Fish_GameAreaBehavior : MonoBehaviour
	{
        Dictionary<int, int> fishTypeDic; //target id, fish type value
        /// <summary>
        /// Filled only by trigger entry, and the only dictionary that OnFishBehaviorCleanup scans
        /// for destroyed components.
        /// </summary>
        Dictionary<int, FishBehavior> fishBehaviorDic;
        Dictionary<int, DragonBehavior> dragonBehaviorDic;
        Dictionary<int, TacoBehavior> tacoBehaviorDic;
        Dictionary<int, CrabBehavior> crabBehaviorDic;
        Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
        Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;

        /// <summary>
        /// All dictionaries are null until Start runs, so calls to SetType, RemoveType or
        /// IsValidTarget before then would throw NullReferenceException.
        /// </summary>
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
        /// Also true for turtle and dragon2 targets, which are entered in fishTypeDic without any
        /// behaviour dictionary.
        /// </summary>
        public bool IsValidTarget(int targetId)
        {
            return fishTypeDic.ContainsKey(targetId);
        }

        /// <summary>
        /// Returns the live dictionary, not a copy. After ResetType, a reference obtained earlier
        /// still points at the discarded instance.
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
        /// For a key that is already present, the first type and behaviour are kept and later
        /// values are ignored.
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
        /// Type and behaviour entries are checked separately, so a key already in fishTypeDic from
        /// another overload still gets its behaviour stored here. Example: SetType(7, 3, turtle)
        /// then SetType(7, 5, dragon) keeps type 3 but adds the dragon under key 7.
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
        /// <summary>
        /// Logs every call to the Unity console, in red, before storing anything.
        /// </summary>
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
        /// Ids that are absent are skipped, so calling this for an id that was never registered, or
        /// calling it twice, changes nothing.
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

        /// <summary>
        /// Replaces every dictionary with a new empty one instead of clearing them, so dictionaries
        /// handed out earlier by the getters keep their old contents.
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
        /// Only colliders tagged "Fish" whose parents carry a FishBehavior are registered; other
        /// kinds with that tag pass through untouched here. As in SetType, an id already present
        /// keeps its first type and behaviour.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    int id = other.GetComponentInParent<FishBehavior>().fish.targetId;
                    int value = other.GetComponentInParent<FishBehavior>().FishType;
                    if (!fishTypeDic.ContainsKey(id))
                    {
                        fishTypeDic.Add(id, value);
                    }
                    if (!fishBehaviorDic.ContainsKey(id))
                    {
                        fishBehaviorDic.Add(id, other.GetComponentInParent<FishBehavior>());
                    }
                }
            }
        }
        /// <summary>
        /// Leaving the area removes the id from fishTypeDic and fishBehaviorDic only; entries for
        /// the same id in the other behaviour dictionaries stay.
        /// </summary>
        void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag == "Fish")
            {
                if (other.GetComponentInParent<FishBehavior>() != null)
                {
                    int id = other.GetComponentInParent<FishBehavior>().fish.targetId;
                    if (fishTypeDic.ContainsKey(id))
                    {
                        fishTypeDic.Remove(id);
                    }
                    if (fishBehaviorDic.ContainsKey(id))
                    {
                        fishBehaviorDic.Remove(id);
                    }
                }
            }
        }

        /// <summary>
        /// Finds FishBehavior entries whose component has been destroyed, since Unity's overloaded
        /// equality makes a destroyed object compare equal to null. It then unregisters those ids
        /// from every dictionary through RemoveType.
        /// </summary>
        public void OnFishBehaviorCleanup()
        {
            List<int> list = new List<int>();
            foreach (var kvp in fishBehaviorDic)
            {
                if (kvp.Value == null)
                {
                    list.Add(kvp.Key);
                }
            }

            // Removal happens in a second pass because changing a Dictionary while a foreach is
            // enumerating it throws InvalidOperationException.
            for (int i = 0; i < list.Count; i++)
            {
                RemoveType(list[i]);
            }

            list = new List<int>();
        }
	}
}
