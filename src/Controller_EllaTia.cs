using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Util;

public class Controller_EllaTia : MonoBehaviour {
	public tk2dUIItem objA;
	public GameObject objB;

	// Use this for initialization
	void Start () {
		objA.OnDown += delegate {
			MoveB();
		};
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void MoveB(){
		Vector3[] vector3s = new Vector3[2];
		vector3s [0] = new Vector3 (1, 0, 0);
		vector3s [1] = new Vector3 (0, 1, 0);

		// objB moves to (1, 1, 0) over 1 s on each press.
		LeanTween.move(objB, new Vector2(1,1), 1.0f);

	}
}
