/*
 * Keeps spare bullet objects in a first-in, first-out list: returnBullet takes the front item, or
 * null when the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletManager : MonoBehaviour {
	public List<GameObject> desposeBullet = new List<GameObject>();

	public void AddBullet(GameObject obj)
	{
		desposeBullet.Add (obj);
	}

	public GameObject returnBullet()
	{
		if (desposeBullet.Count != 0) {
			var tmp = desposeBullet [0];
			desposeBullet.RemoveAt (0);
			return tmp;
		} else {
			return null;
		}
	}
}
