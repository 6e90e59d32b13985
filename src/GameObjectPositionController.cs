/*
 * Copies the target's local position onto this object when enabled, then pushes this object's
 * local position back to the target every frame.
 */
using UnityEngine;

public class GameObjectPositionController : MonoBehaviour
{
    public GameObject target;
     
    void OnEnable()
    {
        gameObject.transform.localPosition = target.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        target.transform.localPosition = gameObject.transform.localPosition;
    }
}
