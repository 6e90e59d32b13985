using UnityEngine;

public class TestLeanTweenRotate : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        // One full turn around forward every 2 s; -1 repeats without end.
        LeanTween.rotateAround(gameObject, Vector3.forward, 360, 2.0f).setRepeat(-1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
