/*
 * Drives a bomb crab's explosion and its effects. Boom spawns an explosion object at the crab for
 * a fixed time and passes the crab's gun, bullet and ownership data to its NetBehavior. The sound
 * methods act only for the local player's gun. The camera-shake methods act only once the shake
 * object has been found.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
  public class BombCrabBehavior : MonoBehaviour
  {
    public double betAmount;
    public long bulletId = -1;
    public int thisGunType;
    public GunView gv;
    public int boomCount;
    public GameObject boomExpEffect;
    public bool isOwnGun;

    /// <summary>
    /// Cached on the first ShakeCamera call. StopShake3 does nothing until that call has found the
    /// object.
    /// </summary>
    GameObject shakeObj;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each call adds one to boomCount, which PlayBoomSfx passes as its sound index. The spawned
    /// object is destroyed 2.5 seconds later.
    /// </summary>
    public void Boom()
    {
      boomCount++;
      // The explosion is parented to the crab's grandparent rather than the crab, so destroying
      // the crab does not destroy the explosion with it.
      GameObject boomExpObj = GameObject.Instantiate(boomExpEffect, gameObject.transform.parent.parent);
      boomExpObj.transform.position = transform.position;
      NetBehavior netBehavior = boomExpObj.GetComponentInChildren<NetBehavior>();
      netBehavior.gv = gv;
      netBehavior.thisGunType = 6;
      netBehavior.bulletId = bulletId;
      netBehavior.isSendHit = !isOwnGun;
      PlayBoom4Sfx();
      GameObject.Destroy(boomExpObj, 2.5f);
    }

    public void PlayBoomSfx()
    {
      // Sound plays only for the local gun, and is skipped without error if no FishSfxController
      // is in the scene.
      if (isOwnGun)
      {
        var sfxController = GameObject.FindObjectOfType<FishSfxController>();
        if (sfxController != null)
          sfxController.PlayBoom(boomCount);
      }
    }

    public void PlayExpSfx()
    {
      if (isOwnGun)
      {

      }
    }

    /// <summary>
    /// The numbered variants play fixed sound indexes 0 to 3, regardless of boomCount.
    /// </summary>
    public void PlayBoom1Sfx()
    {
      if (isOwnGun)
      {
        var sfxController = GameObject.FindObjectOfType<FishSfxController>();
        if (sfxController != null)
          sfxController.PlayBoom(0);
      }
    }

    public void PlayBoom2Sfx()
    {
      if (isOwnGun)
      {
        var sfxController = GameObject.FindObjectOfType<FishSfxController>();
        if (sfxController != null)
          sfxController.PlayBoom(1);
      }
    }

    public void PlayBoom3Sfx()
    {
      if (isOwnGun)
      {
        var sfxController = GameObject.FindObjectOfType<FishSfxController>();
        if (sfxController != null)
          sfxController.PlayBoom(2);
      }
    }
    public void PlayBoom4Sfx()
    {
      if (isOwnGun)
      {
        var sfxController = GameObject.FindObjectOfType<FishSfxController>();
        if (sfxController != null)
          sfxController.PlayBoom(3);
      }
    }

    public void Destroy()
    {
      GameObject.Destroy(gameObject);
    }

    public void ShakeCamera()
    {
      if (shakeObj == null)
      {
        shakeObj = GameObject.Find("ShakeCamera");
      }

      if (shakeObj != null)
      {
        ShakeCamera shakeCamera = shakeObj.GetComponent<ShakeCamera>();
        shakeCamera.ShakeLoop();
      }
    }

    public void StopShake3()
    {
      if (shakeObj != null)
      {
        ShakeCamera shakeCamera = shakeObj.GetComponent<ShakeCamera>();
        shakeCamera.StopLoop();
      }
    }
  }
}
