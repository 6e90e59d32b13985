/*
 * Wraps one bulb fish in a group object whose visibility follows a game-time window. SpawnBulbFish
 * initialises the child fish and registers it with the PoolView and the game area. SwimGroup is
 * then fed the current game time. The fish is shown once when the time enters the window from
 * spawnTime to spawnTime plus sustainTime, and removed once the time passes the end. The exist
 * flag stops all further updates after removal, and swimCondition keeps the show step from
 * repeating.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
  public class BulbFishGroupBehavior : MonoBehaviour
  {
    public TargetObject bulbFishGroup { get; private set; }
    PoolView pv;
    bool swimCondition;
    bool exist;

    public void SpawnBulbFish(PoolView poolView, TargetObject targetGroup, double curGameTime)
    {
      // Must be set before InitBulbFish, because a dead target calls RemoveBulbFish from inside
      // it. That call clears the flag and stops the registration below.
      exist = true;
      bulbFishGroup = targetGroup;
      pv = poolView;

      //init target
      BulbFishBehavior bulbFishBehavior = GetComponentInChildren<BulbFishBehavior>();
      bulbFishBehavior.InitBulbFish(bulbFishGroup.targetInfo[0], this, pv, bulbFishGroup.groupId);
      if (!exist)
      {
        return;
      }
      pv.AddBulbFish(bulbFishGroup.targetInfo[0].targetId, bulbFishBehavior);

      //add target in game area
      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      areaBehavior.SetType(bulbFishGroup.targetInfo[0].targetId, bulbFishGroup.targetInfo[0].targetType, bulbFishBehavior);

      UpdateBulbFishGroupPosition(curGameTime);
    }

    internal void RemoveBulbFish(BulbFishBehavior bulbFishBehavior)
    {
      pv.RemoveBulbFishGroup(this);

      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      areaBehavior.RemoveType(bulbFishBehavior.fish.targetId);
      exist = false;
    }

    void UpdateBulbFishGroupPosition(double currentTime)
    {
      if (exist)
      {
        // Both ends are inclusive. With spawnTime 10 and sustainTime 30, any time from 10 to 40
        // shows the fish, 40.5 removes it, and 5 does nothing yet.
        if (currentTime >= bulbFishGroup.spawnTime && currentTime <= bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
        {
          if (!swimCondition)
          {
            EnableGameObject();
            BulbFishBehavior bulbFishBehavior = GetComponentInChildren<BulbFishBehavior>();
            bulbFishBehavior.ShowAnimation();
            swimCondition = true;
          }
        }
        else if (currentTime > bulbFishGroup.spawnTime + bulbFishGroup.sustainTime)
        {
          DisableBulbFish();
        }
      }

    }

    /// <summary>
    /// Removes the fish immediately, whatever the current time, and hides it if it was shown.
    /// </summary>
    public void SpeedUpGroupPosition()
    {
      DisableBulbFish();

      BulbFishBehavior bulbFishBehavior = GetComponentInChildren<BulbFishBehavior>();
      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      areaBehavior.RemoveType(bulbFishBehavior.fish.targetId);
    }

    void DisableBulbFish()
    {
      pv.RemoveBulbFishGroup(this);

      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      BulbFishBehavior bulbFishBehavior = GetComponentInChildren<BulbFishBehavior>();
      areaBehavior.RemoveType(bulbFishBehavior.fish.targetId);

      if (swimCondition)
      {
        swimCondition = false;
        bulbFishBehavior.HideAnimation();
      }

      exist = false;
    }

    public void EnableGameObject()
    {
      gameObject.SetActive(true);
    }

    public void DisableGameObject()
    {
      gameObject.SetActive(false);
      // Clearing swimCondition here lets a later spawn show the fish again.
      swimCondition = false;
    }

    public void SwimGroup(double curGameTime)
    {
      UpdateBulbFishGroupPosition(curGameTime);
    }
  }
}
