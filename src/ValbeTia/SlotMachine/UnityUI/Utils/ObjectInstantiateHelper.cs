/*
 * Spawns a copy of prefabReference, parented under holder when set. The copy goes to
 * spawnPosReference's world position, or this object's own position otherwise. selfPosOffset is
 * then added and the copy is activated.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ObjectInstantiateHelper : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefabReference;
        [SerializeField]
        private GameObject holder;
        [SerializeField]
        private Vector3 selfPosOffset;
        [SerializeField]
        private Transform spawnPosReference;

        public void ExecuteOnSelfPos()
        {
            GameObject insta;
            if (holder != null)
            {
                insta = Instantiate(prefabReference, holder.transform);
            }
            else
            {
                insta = Instantiate(prefabReference);
            }
            if (spawnPosReference != null)
            {
                insta.transform.position = spawnPosReference.position;
            }
            else
            {
                insta.transform.position = transform.position;
            }
            // The offset is added in local space, so under a holder it is measured in the holder's
            // space; with no parent it is a world offset.
            insta.transform.localPosition += selfPosOffset;
            // Activated explicitly so a prefab saved inactive still appears.
            insta.SetActive(true);
        }
    }
}
