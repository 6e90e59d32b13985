/*
 * Keeps this object at the fixed position and rotation offset from its parent that it had in
 * Awake, so it follows the parent without inheriting later changes to that offset.
 */
using UnityEngine;

public class Dino_FlyingShadowBehavior : MonoBehaviour
{
    Vector3 positionOffset;
    Vector3 rotationOffset;

    void Awake()
    {
        positionOffset = gameObject.transform.position - gameObject.transform.parent.position;
        rotationOffset = gameObject.transform.eulerAngles - gameObject.transform.parent.eulerAngles;
    }

    void Update()
    {
        gameObject.transform.position = gameObject.transform.parent.position + positionOffset;
        gameObject.transform.eulerAngles = gameObject.transform.parent.eulerAngles + rotationOffset;
    }
}
