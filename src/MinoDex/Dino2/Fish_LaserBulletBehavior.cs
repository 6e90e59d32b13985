/*
 * Laser beam object: Init stores gun, shot id, ownership and bet and aims the beam. CreateNet
 * spawns a NetBehavior hit area with gun type 3, and FireEnd destroys the net and the beam.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
	public class Fish_LaserBulletBehavior : MonoBehaviour {
		public GameObject netPerfab;

		private GunView gv;
		private long shootId;
		private bool ownGun;
		private double shotBet;

		private GameObject net;
		
		public void Init(GunView gunView, Quaternion laserRotation, Vector3 movingDirection, double betAmount, long bulletId, bool ownBullet)
		{
			this.gv = gunView;

			this.ownGun = ownBullet;
			this.shootId = bulletId;
			this.shotBet = betAmount;

			this.transform.localEulerAngles = new Vector3 (0f, 0f, this.transform.localEulerAngles.z);
			float angle = Vector2.Angle (movingDirection, Vector2.up);
			// Same unsigned-angle sign rule as the drill: direction (0,1) gives 0 degrees, and
			// (1,1) gives -45.
			this.transform.rotation = Quaternion.Euler (0, 0, (movingDirection.x < 0 ? 1 : -1) * angle);
		}

		public void CreateNet(){
			// Beams fired by other players get no net, so only the owner's client creates hit
			// reports.
			if (!this.ownGun)
				return;

			net = GameObject.Instantiate (netPerfab);
			net.transform.position = this.transform.position;
			net.transform.rotation = this.transform.rotation;
			NetBehavior drillNet = net.GetComponent<NetBehavior> ();
			drillNet.gv = gv;
			// The net takes the betAmount passed to Init.
			drillNet.betAmount = shotBet;
			drillNet.thisGunType = 3;
			drillNet.bulletId = this.shootId;
			net.SetActive (true);
		}

		public void FireEnd(){
			Destroy (net);
			Destroy (this.gameObject);
		}
	}
}
