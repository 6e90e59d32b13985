/*
 * Destroys any object that collides with this object's 2D collider.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
    void OnCollisionEnter2D(Collision2D col)
    {
        Destroy(col.gameObject);
    }
}
