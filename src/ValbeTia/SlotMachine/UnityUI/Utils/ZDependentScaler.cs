/*
 * Scales this object's x and y each frame according to how far its z position lies from a
 * reference transform's z.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ZDependentScaler : MonoBehaviour
    {
        [SerializeField] private float scaleFactor;
        [SerializeField] private Transform zDefiner;

        private void Update()
        {
            // Example: scaleFactor 0.1 with this object 5 units further along z than zDefiner
            // gives a scale of 1.5. Large negative differences can push the scale to zero or
            // below, which mirrors the object.
            float targetScale = 1f + ((transform.position.z - zDefiner.transform.position.z) * scaleFactor);
            // z scale is left as it is.
            transform.localScale = new Vector3(targetScale, targetScale, transform.localScale.z);
        }
    }
}
