/*
 * Wraps one crab in a group object that is shown and removed by game time. SpawnCrab initialises
 * the child crab, registers it with the PoolView and the game area, and checks the time window
 * right away. SwimGroup repeats that check on later ticks. The crab appears once when the time
 * enters spawnTime to spawnTime plus sustainTime, and is removed when the time passes the end.
 * After removal, exist blocks further updates.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
  public class CrabGroupBehavior : MonoBehaviour
  {
    public TargetObject crabGroup { get; private set; }
    PoolView pv;
    bool swimCondition;
    bool exist;

    public void SpawnCrab(PoolView poolView, TargetObject targetGroup, double curGameTime)
    {
      // Must be true before InitCrab, because a dead crab calls RemoveCrab from inside it and
      // clears this flag.
      exist = true;
      crabGroup = targetGroup;
      pv = poolView;

      //init target
      CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
      crabBehavior.InitCrab(crabGroup.targetInfo[0], this, pv, crabGroup.groupId);
      if (!exist) return;
      pv.AddCrab(crabGroup.targetInfo[0].targetId, crabBehavior);

      //add target in game area
      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      areaBehavior.SetType(crabGroup.targetInfo[0].targetId, crabGroup.targetInfo[0].targetType, crabBehavior);

      UpdateCrabGroupPosition(curGameTime);
    }

    internal void RemoveCrab(CrabBehavior crabBehavior)
    {
      pv.RemoveCrabGroup(this);

      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      areaBehavior.RemoveType(crabBehavior.fish.targetId);
      exist = false;
    }

    void UpdateCrabGroupPosition(double currentTime)
    {
      if (exist)
      {
        // The window is inclusive. With spawnTime 10 and sustainTime 30, the crab shows from 10 to
        // 40, and before 10 nothing happens.
        if (currentTime >= crabGroup.spawnTime && currentTime <= crabGroup.spawnTime + crabGroup.sustainTime)
        {
          if (!swimCondition)
          {
            EnableGameObject();
            CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
            crabBehavior.ShowAnimation();
            swimCondition = true;
          }
        }
        else if (currentTime > crabGroup.spawnTime + crabGroup.sustainTime)
        {
          // Passing the window deregisters the group.
          DisableCrab();
        }
      }

    }

    public void SpeedUpGroupPosition()
    {
      DisableCrab();

      CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      areaBehavior.RemoveType(crabBehavior.fish.targetId);
    }

    void DisableCrab()
    {
      pv.RemoveCrabGroup(this);

      Fish_GameAreaBehavior areaBehavior = GameObject.FindObjectOfType<Fish_GameAreaBehavior>();
      CrabBehavior crabBehavior = GetComponentInChildren<CrabBehavior>();
      areaBehavior.RemoveType(crabBehavior.fish.targetId);

      // HideAnimation runs only if the crab was shown. A crab removed before its window is only
      // unregistered.
      if (swimCondition)
      {
        swimCondition = false;
        crabBehavior.HideAnimation();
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
      // Reset here so a later spawn of this group can show the crab again.
      swimCondition = false;
    }

    public void SwimGroup(double curGameTime)
    {
      UpdateCrabGroupPosition(curGameTime);
    }
  }
}
