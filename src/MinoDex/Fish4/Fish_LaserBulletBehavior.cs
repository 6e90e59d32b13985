/*
 * Turns a laser bullet to face its travel direction and, for the player's own shot only, spawns a
 * net carrying the gun, the bet and the bullet id; FireEnd destroys both.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
	public class Fish_LaserBulletBehavior : MonoBehaviour 
	{
		//Init
		public GameObject netPerfab;
		private GunView gv;
        private long shootId;
        private bool ownGun;
        private double shotBet;
		
		public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
		{
			gv = gunView;
            ownGun = ownBullet;
            shootId = bulletId;
            shotBet = betAmount;
			transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
			
			// Vector2.Angle is unsigned, so the sign comes from x. For example, a direction of (1,
			// 0) gives 90 degrees and a z rotation of -90, which turns the bullet's up axis to the
			// right.
			float angle = Vector2.Angle(movingDirection, Vector2.up);
			
			transform.rotation = Quaternion.Euler(0, 0, (movingDirection.x<0? 1: -1 ) * angle);
		}

		GameObject net;
		public void CreateNet()
		{
            if(!ownGun)
            {
                return;
            }
			net = GameObject.Instantiate(netPerfab);
			net.transform.position = transform.position;
			net.transform.rotation = transform.rotation;
			var n = net.GetComponent<NetBehavior>();
			n.gv = gv;
			n.betAmount = shotBet;
			n.thisGunType = 3;//superWeapon
			n.bulletId = shootId;
			net.SetActive(true);
		}
		
		public void FireEnd()
		{
			Destroy(net);
			Destroy(gameObject);
		}
	}
}
