/*
 * Spins the object around its local z axis at speed degrees per second.
 */
using UnityEngine;

namespace ValbeTia.MiniGames {
  public class RotateObject : MonoBehaviour {
    public float speed;

    void Update () {
			gameObject.transform.localEulerAngles += new Vector3 (0f, 0f, Time.deltaTime * speed);
		}
  }
}
