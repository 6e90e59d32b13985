/*
 * Pushes a colliding ball sideways with a horizontal force of 5 in one direction or the other.
 * While the ball's startNavigate countdown is nonzero, each hit decrements it and picks the
 * direction at random. At exactly zero, the ball is pushed toward its destination x.
 */
using UnityEngine;

public class ColliderBehave : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
    void OnCollisionEnter2D(Collision2D col)
    {
        // Integer Random.Range excludes the upper bound, so this gives 1 or 2, and only 2 later
        // maps to a leftward push.
        int rng = Random.Range(1, 3);
        if (col.gameObject.GetComponent<BallBehave>().startNavigate == 0)
        {
            bool isTrue;
            Debug.Log(col.gameObject.GetComponent<BallBehave>().destination + "/" + col.gameObject.transform.localPosition.x);

            // Example: destination -2.37 with the ball at x 0 sets isTrue, so a force of -5 pushes
            // it left toward the target.
            if (col.gameObject.GetComponent<BallBehave>().destination < col.gameObject.transform.localPosition.x)
            {
                isTrue = true;
            }
            else
            {
                isTrue = false;
            }
            if (isTrue)
            {
                rng = -5;
            }
            else
            {
                rng = 5;
            }
            Debug.Log(rng);
        }
        else
        {
            // Negative values also land here and keep counting down, so only exactly zero switches
            // to steering.
            col.gameObject.GetComponent<BallBehave>().startNavigate--;
            if (rng == 2)
            {
                rng = -5;
            }
            else
            {
                rng = 5;
            }
        }
        col.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(rng, 0));
    }
}
