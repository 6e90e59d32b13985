/*
 * Turns its object rotateSpeed degrees about its local negative Z axis every physics step.
 */
using UnityEngine;

public class SM_RotateManager : MonoBehaviour
{
    public int rotateSpeed = 5;

    private void FixedUpdate()
    {
        transform.Rotate(Vector3.back * rotateSpeed);
    }
}
