using UnityEngine;

public class Test_MotionTweenObject : MonoBehaviour {
    public GameObject[] gameObjects;
    public float toY;
	// Use this for initialization
	void Start () {
        foreach (GameObject gameObject in gameObjects)
        {
            // Each object moves to toY in 2 s, jumps back to its start and repeats.
            LeanTween.moveY(gameObject, toY, 2.0f).setLoopClamp();
        }
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
