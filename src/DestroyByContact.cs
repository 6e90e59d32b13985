using UnityEngine;


/*
 * Destroy an object by other coming colider.
 * */

public class DestroyByContact : MonoBehaviour {
	void Start(){
		}
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Only objects tagged for the Room300 banana are destroyed; the other collider needs the
		/// 3D trigger setup.
		/// </summary>
		void OnTriggerEnter(Collider other)
		{
			if(other.tag == "Bonus/Room300Banana")
			{
				Destroy (other.gameObject);
			}
		}
}
