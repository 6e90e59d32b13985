/*
 * Each Boom call counts a blast and spawns the explosion prefab at this object's position under
 * its grandparent. It hands the explosion's NetBehavior this shot's gun view and bullet id, a
 * fixed gun type of 6 and a hit-sending flag, then destroys the explosion after 2.5 s.
 */
using UnityEngine;
using TMPro;

namespace MinoDex.BranoNex
{
	public class BombCrabBehavior : MonoBehaviour
	{
		public long bulletId = -1;
		public double betAmount = 0;
		public int thisGunType;
		public GunView gv;
		public int boomCount = 0;
		public GameObject boomExpEffect;
		public bool isOwnGun;
		public GameObject[] countObj;
		// Use this for initialization
		void Start ()
		{
			
		}

		// Update is called once per frame
		void Update ()
		{
			
		}

		public void UpdateText ()
		{
			
		}

		public void Boom ()
		{
			boomCount++;
			UpdateText ();
			// This object needs a parent and a grandparent, or transform.parent.parent fails.
			GameObject boomExp = Instantiate (boomExpEffect, gameObject.transform.parent.parent);
			boomExp.transform.position = transform.position;
			NetBehavior netBehavior = boomExp.GetComponentInChildren<NetBehavior> ();
			netBehavior.gv = gv;
			netBehavior.thisGunType = 6;
			netBehavior.bulletId = bulletId;
			netBehavior.isSendHit = !isOwnGun;
			PlayExpSfx ();
			Destroy (boomExp, 2.5f);
		}

		public void PlayBoomSfx ()
		{

		}

		public void PlayExpSfx ()
		{

		}

		public void Destroy ()
		{
			Destroy (gameObject);
		}
	}
}
