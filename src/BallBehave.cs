/*
 * Stores a target x and a countdown that collision handlers read.
 */
using UnityEngine;

public class BallBehave : MonoBehaviour
{
    public float destination;
    public int startNavigate;

    void Start() {
    }

    void Update() {
    }
}
