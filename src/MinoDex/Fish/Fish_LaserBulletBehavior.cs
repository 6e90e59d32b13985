/*
 * Controls a fired laser beam. Init aims it and stores the owner, shot id and ownership. CreateNet
 * spawns a hit net in the same position and rotation for the local player's laser only, and
 * FireEnd destroys the net together with the beam.
 */
using MinoDex;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class Fish_LaserBulletBehavior : MonoBehaviour
{
    public GameObject netPerfab;

    private GunView gv;

    private long shootId;
    private bool ownGun;
    private GameObject net;

    public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
    {
        this.gv = gunView;
        this.ownGun = ownBullet;
        this.shootId = bulletId;
        transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
        float angle = Vector2.Angle(movingDirection, Vector2.up);
        // Same aiming rule as the drill: the sign of x picks the turn direction, so the sprite's
        // up axis points along the heading.
        transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x < 0 ? 1 : -1) * angle);
    }

    public void CreateNet()
    {
        // Remote lasers create no net, so only the local player's laser can report hits.
        if(!ownGun) {
            return;
        }

        net = Instantiate(netPerfab);
        net.transform.position = transform.position;
        net.transform.rotation = transform.rotation;
        var nt = net.GetComponent<NetBehavior>();
        nt.gv = this.gv;
        // The bet is read from the gun view when the net is created, not taken from Init's
        // betAmount argument.
        nt.betAmount = this.gv.BetValue;
        nt.thisGunType = 3;
        nt.bulletId = this.shootId;
        net.SetActive(true);
    }


    public void FireEnd()
    {
        // The net is destroyed together with the beam, so its lifetime ends at FireEnd.
        Destroy(net);
        Destroy(gameObject);
    }
}
}
