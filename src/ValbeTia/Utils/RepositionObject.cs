/*
 * Places this object at the target's world x and y on demand, then sets local z to 0.01, local
 * rotation to identity and a uniform local scale of 0.01. targetPosition must be assigned before
 * RepositionNow is called.
 */
using UnityEngine;

namespace ValbeTia.Utils
{
    [ExecuteInEditMode]
    public class RepositionObject : MonoBehaviour
    {
        public Transform targetPosition;

        /// <summary>
        /// Force a reposition to this game object
        /// </summary>
        public void RepositionNow()
        {
            this.gameObject.transform.position = new Vector3(targetPosition.position.x, targetPosition.position.y, 0.0f);

            this.gameObject.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, 0.01f);
            this.gameObject.transform.localRotation = Quaternion.identity;
            this.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        }
    }
}
