/*
 * Keeps a registry, keyed by target id, of the targets currently in play. One shared map stores
 * each id's type number, and one map per behaviour kind stores the component. Plain fish join and
 * leave through this object's trigger collider, while the other five kinds are added through the
 * SetType overloads. RemoveType and ResetType clear them. Other views read the live maps through
 * the getters, for example to decide which target types are on screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
    public class Fish_GameAreaBehavior : MonoBehaviour {

    /// <summary>
    /// Type number for every registered target of any kind; IsValidTarget and the type getter both
    /// read this map.
    /// </summary>
    private Dictionary<int, int> fishTypeDic;
    /// <summary>
    /// Plain fish only, filled and emptied by the trigger callbacks below.
    /// </summary>
    private Dictionary<int, FishBehavior> fishBehaviorDic;
    private Dictionary<int, DragonBehavior> dragonBehaviorDic;
    private Dictionary<int, TacoBehavior> tacoBehaviorDic;
        private Dictionary<int, CrabBehavior> crabBehaviorDic;
        private Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
        private Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;

    // Use this for initialization
    void Start() {
        // The maps are null until Start runs, so SetType, the getters and the triggers depend on
        // Start having run.
        fishTypeDic = new Dictionary<int, int>();
        fishBehaviorDic = new Dictionary<int, FishBehavior>();
        dragonBehaviorDic = new Dictionary<int, DragonBehavior>();
        tacoBehaviorDic = new Dictionary<int, TacoBehavior>();
            crabBehaviorDic = new Dictionary<int, CrabBehavior>();
            bulbFishBehaviorDic = new Dictionary<int, BulbFishBehavior>();
            crocodileBehaviorDic = new Dictionary<int, CrocodileBehavior>();
        }

    /// <summary>
    /// True for any id in the type map, including kinds added by SetType; false after RemoveType,
    /// ResetType or a trigger exit.
    /// </summary>
    public bool IsValidTarget(int targetId)
    {
        return fishTypeDic.ContainsKey(targetId);
    }

    /// <summary>
    /// The getters hand out the live dictionaries, not copies. A caller that holds one across
    /// ResetType keeps the old contents.
    /// </summary>
    public Dictionary<int, int> GetFishType {
        get { return fishTypeDic; }
    }
    public Dictionary<int, FishBehavior> GetFishBehavior {
        get { return fishBehaviorDic; }
    }
    public Dictionary<int, DragonBehavior> GetDragonBehavior {
        get { return dragonBehaviorDic; }
    }
    public Dictionary<int, TacoBehavior> GetTacoBehavior {
        get { return tacoBehaviorDic; }
    }
        public Dictionary<int, CrabBehavior> GetCrabBehavior {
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
        /// Each overload adds the id to the shared type map and to its kind's map. A repeated id is
        /// ignored, so the first type and behaviour stay.
        /// </summary>
        public void SetType(int key, int value, DragonBehavior bh)   {
        if (!fishTypeDic.ContainsKey(key)) {
            fishTypeDic.Add(key, value);
            };
            if (!dragonBehaviorDic.ContainsKey(key))
        {
            dragonBehaviorDic.Add(key, bh);
        };
    }
    public void SetType(int key, int value, TacoBehavior bh)   {
        if (!fishTypeDic.ContainsKey(key)) {
            fishTypeDic.Add(key, value);
            };
            if (!tacoBehaviorDic.ContainsKey(key))
        {
            tacoBehaviorDic.Add(key, bh);
        };
    }
        public void SetType(int key, int value, CrabBehavior bh)
        {
            Debug.Log("<color=red>set crab " + key + "</color>");
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            };
            if (!crabBehaviorDic.ContainsKey(key))
            {
                crabBehaviorDic.Add(key, bh);
            };
        }
        public void SetType(int key, int value, BulbFishBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            };
            if (!bulbFishBehaviorDic.ContainsKey(key))
            {
                bulbFishBehaviorDic.Add(key, bh);
            };
        }

        public void SetType(int key, int value, CrocodileBehavior bh)
        {
            if (!fishTypeDic.ContainsKey(key))
            {
                fishTypeDic.Add(key, value);
            };
            if (!crocodileBehaviorDic.ContainsKey(key))
            {
                crocodileBehaviorDic.Add(key, bh);
            };
        }

        /// <summary>
        /// Removes the id from every map and ignores maps that don't hold it, so it works for a
        /// target of any kind.
        /// </summary>
        public void RemoveType(int targetId) {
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
        /// Replaces every map with a new empty instance instead of clearing the existing ones.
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

    void OnTriggerEnter2D(Collider2D other)
    {
        // Registers a plain fish with its type when its collider enters the game area's trigger.
        if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
        {//화면에 보이는 애들.
            var id = other.GetComponentInParent<FishBehavior>().fish.targetId;
            var ft = other.GetComponentInParent<FishBehavior>().FishType;
            if (!fishTypeDic.ContainsKey(id))
            {
                fishTypeDic.Add(id, ft);
            };
            if (!fishBehaviorDic.ContainsKey(id))
                {
                    fishBehaviorDic.Add(id, other.GetComponentInParent<FishBehavior>());
                };
            }
        }

    void OnTriggerExit2D(Collider2D other)
    {
        // A trigger exit removes only plain fish entries; the other kinds leave only through
        // RemoveType or ResetType.
        if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
        {
            var id = other.GetComponentInParent<FishBehavior>().fish.targetId;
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
}
