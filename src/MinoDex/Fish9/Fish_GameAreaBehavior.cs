/*
 * Tracks which targets are inside the play area, keyed by targetId. Colliders tagged Fish whose
 * parent has a FishBehavior register and unregister themselves through the 2D trigger callbacks.
 * The other kinds are added by callers through the SetType overloads and dropped through
 * RemoveType. Both paths write to fishTypeDic, which maps each id to its type, and also to the
 * matching behaviour map. Other components read the live maps through the Get properties, and
 * ResetType swaps in fresh empty maps.
 */
using MinoDex.Fish9;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Schema;

namespace MinoDex.Fish9
{ 
public class Fish_GameAreaBehavior : MonoBehaviour
{
    //怪物編號
    private Dictionary<int,int> fishTypeDic ;
    //怪物編號 + 怪物實體(移動,HP相關)
    //多種特殊怪物
    private Dictionary<int,FishBehavior> fishBehaviorDic;
    private Dictionary<int, DragonBehavior> dragonBehaviorDic;
    private Dictionary<int, TacoBehavior> tacoBehaviorDic;
    private Dictionary<int, CrabBehavior> crabBehaviorDic;
    private Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
    private Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;
    

    /// <summary>
    /// The maps exist only once Start has run. Before then, IsValidTarget and SetType throw on the
    /// null fields, and the getters return null.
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
    /// True when the id is in fishTypeDic. That map holds ids from both the trigger path and
    /// SetType, so the special kinds count as valid too.
    /// </summary>
    public bool IsValidTarget(int targetId)
    {
        return fishTypeDic.ContainsKey(targetId);
    }

    //怪物編號
    public Dictionary<int, int> GetFishType
    {
        // Returns the live map itself, so a caller's changes show up here. A reference taken
        // before ResetType keeps pointing at the discarded map.
        get {
            return fishTypeDic;
        }
    }

    //怪物編號 + 怪物實體(移動,HP相關)
    public Dictionary<int, FishBehavior> GetFishBehavior
    {
        get {
            return fishBehaviorDic;
        }
    }
    //多種特殊怪物
    public Dictionary<int, DragonBehavior> GetDragonBehavior
    {
        get
        {
            return dragonBehaviorDic;
        }
    }
    public Dictionary<int, TacoBehavior> GetTacoBehavior
    {
        get
        {
            return tacoBehaviorDic;
        }
    }
    public Dictionary<int, CrabBehavior> GetCrabBehavior
    {
        get
        {
            return crabBehaviorDic;
        }
    }
    public Dictionary<int, BulbFishBehavior> GetBulbFishBehavior
    {
        get
        {
            return bulbFishBehaviorDic;
        }
    }
    public Dictionary<int, CrocodileBehavior> GetCrocodileBehavior
    {
        get
        {
            return crocodileBehaviorDic;
        }
    }

    /// <summary>
    /// Duplicate keys are ignored in each map, so the first value and behaviour stored for an id
    /// stay until removed. Calling again with id 5 and a new type leaves the old type in place; the
    /// other overloads work the same way.
    /// </summary>
    public void SetType(int key,int value, DragonBehavior bh)
    {
        if (!fishTypeDic.ContainsKey(key))
            fishTypeDic.Add(key,value);

        if (!dragonBehaviorDic.ContainsKey(key))
            dragonBehaviorDic.Add(key,bh);
    }

    public void SetType(int key, int value, TacoBehavior bh)
    {
        if (!fishTypeDic.ContainsKey(key))
            fishTypeDic.Add(key, value);

        if (!tacoBehaviorDic.ContainsKey(key))
            tacoBehaviorDic.Add(key, bh);
    }

    public void SetType(int key, int value, CrabBehavior bh)
    {
        Debug.Log($"<color=red>set crab {key}</color>");
        if (!fishTypeDic.ContainsKey(key))
            fishTypeDic.Add(key, value);

        if (!crabBehaviorDic.ContainsKey(key))
            crabBehaviorDic.Add(key, bh);
    }

    public void SetType(int key, int value, BulbFishBehavior bh)
    {
        if (!fishTypeDic.ContainsKey(key))
            fishTypeDic.Add(key, value);

        if (!bulbFishBehaviorDic.ContainsKey(key))
            bulbFishBehaviorDic.Add(key, bh);
    }
    public void SetType(int key, int value, CrocodileBehavior bh)
    {
        if (!fishTypeDic.ContainsKey(key))
            fishTypeDic.Add(key, value);

        if (!crocodileBehaviorDic.ContainsKey(key))
            crocodileBehaviorDic.Add(key, bh);
    }

    /// <summary>
    /// Clears the id from every map, whichever path added it. Absent keys are skipped, so removing
    /// an unknown or already removed id does nothing.
    /// </summary>
    public void RemoveType(int targetId)
    {
        if (fishTypeDic.ContainsKey(targetId))
                fishTypeDic.Remove(targetId);

        if (fishBehaviorDic.ContainsKey(targetId))
            fishBehaviorDic.Remove(targetId);

        if (dragonBehaviorDic.ContainsKey(targetId))
            dragonBehaviorDic.Remove(targetId);

        if (tacoBehaviorDic.ContainsKey(targetId))
            tacoBehaviorDic.Remove(targetId);

        if (crabBehaviorDic.ContainsKey(targetId))
            crabBehaviorDic.Remove(targetId);

        if (bulbFishBehaviorDic.ContainsKey(targetId))
            bulbFishBehaviorDic.Remove(targetId);

        if (crocodileBehaviorDic.ContainsKey(targetId))
            crocodileBehaviorDic.Remove(targetId);
    }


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
    /// The id comes from fish.targetId and the type from FishType. A key already present, for
    /// example one set through SetType, keeps its earlier type.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
        {
            int key = other.GetComponentInParent<FishBehavior>().fish.targetId;
            int value = other.GetComponentInParent<FishBehavior>().FishType;
            if (!fishTypeDic.ContainsKey(key))
                fishTypeDic.Add(key, value);
            if (!fishBehaviorDic.ContainsKey(key))
                fishBehaviorDic.Add(key, other.GetComponentInParent<FishBehavior>());
        }
        }

    /// <summary>
    /// Exit removes the id only from fishTypeDic and fishBehaviorDic. Entries in the special maps
    /// stay until RemoveType or ResetType.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>() != null)
        {
            int key = other.GetComponentInParent<FishBehavior>().fish.targetId;
            if (fishTypeDic.ContainsKey(key))
                fishTypeDic.Remove(key);
            if(fishBehaviorDic.ContainsKey(key))
                fishBehaviorDic.Remove(key);
        }
    }
}
}
