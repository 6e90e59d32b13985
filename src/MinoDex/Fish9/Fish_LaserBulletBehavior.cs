/*
 * Sets up one laser projectile and, only for the local player's own shots, spawns the net object
 * that carries the bet and bullet id. FireEnd then destroys both the net and the projectile.
 */
using UnityEngine;
namespace MinoDex.Fish9
{
public class Fish_LaserBulletBehavior : MonoBehaviour
{
    public GameObject netPerfab;

    private GunView gv;
    private long shootId;
    private bool ownGun;
    private double shotBet;
    private GameObject net;

    public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId,bool ownBullet)
    {
        gv = gunView;
        ownGun = ownBullet;
        shootId = bulletId;
        shotBet = betAmount;
        transform.localEulerAngles = new Vector3(0f, 0f, transform.localEulerAngles.z);
        // Vector2.Angle gives an unsigned 0 to 180 angle from up, so the sign comes from x.
        // Direction (1,1) gives 45, and x > 0 makes the z rotation -45, tilting it right.
        float angle = Vector2.Angle(movingDirection, Vector2.up);
        transform.rotation = Quaternion.Euler(0f, 0f, (movingDirection.x < 0 ? 1 : -1) * angle);
    }

    /// <summary>
    /// 建立水球
    /// </summary>
    public void CreateNet()
    {
        if (!ownGun)
            return;
        net = Instantiate(netPerfab);
        net.transform.position = transform.position;
        net.transform.rotation = transform.rotation;
        NetBehavior netBehavior = net.GetComponent<NetBehavior>();
        netBehavior.gv = gv;
        netBehavior.betAmount = shotBet;
        // Gun type 3 marks the net as laser-made. The bet is the betAmount passed to Init.
        netBehavior.thisGunType = 3;
        netBehavior.bulletId = shootId;
        net.SetActive(true);
    }

    public void FireEnd()
    {
        Destroy(net);
        Destroy(gameObject);
    }
}
}
