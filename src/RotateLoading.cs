using UnityEngine;

public class RotateLoading : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Runs per physics step: 5 degrees each; at the default 0.02 s step that is 250 degrees per
	/// second.
	/// </summary>
	void FixedUpdate () {
		transform.Rotate(Vector3.forward * 5);
	}
}
