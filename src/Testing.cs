/*
 * On each Fire1 press, spawns a ball at the pointer on the z 0 plane and gives its BallBehave the
 * inspector destination used for collision steering.
 */
using UnityEngine;

public class Testing : MonoBehaviour {
    public GameObject myball;
    public GameObject destinationObj;
    public float destination=-2.37f;

    void Start () {
		
	}
	
	void Update () {
		if (Input.GetButtonDown ("Fire1")) {
            
            // Depth 10 sets how far in front of the camera the screen point is projected.
            Vector3 point = Camera.main.ScreenToWorldPoint (new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
            // Integer Range gives -10 to 4, and a result of 0 is replaced by 10.
            float dustHeight=Random.Range(-10,5);
            if (dustHeight == 0)
            {
                dustHeight = 10;
            }
            Debug.Log(dustHeight);
            GameObject playerBall = Instantiate (myball, new Vector3 (point.x, point.y,0), Quaternion.identity);
            playerBall.GetComponent<BallBehave>().destination=destination;
           
		}
	}
}
