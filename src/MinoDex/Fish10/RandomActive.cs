using UnityEngine;

namespace MinoDex.Fish10
{
    // randomly activates a gameobject from the passed in array of objects
    public class RandomActive : MonoBehaviour
    {
        // data
        [SerializeField]
        private GameObject[] objectsToActivate;
        [SerializeField]
        private bool executeOnEnable;

        // methods
        private void OnEnable()
        {
            // When executeOnEnable is set, a fresh pick happens every time this object is enabled.
            if(this.executeOnEnable)
            {
                Execute();
            }
        }

        /// <summary>
        /// Exactly one entry ends up active. An empty array throws on the index, and a null entry
        /// throws.
        /// </summary>
        public void Execute()
        {
            // deactivate all
            for(int i=0; i<this.objectsToActivate.Length; ++i)
            {
                this.objectsToActivate[i].SetActive(false);
            }

            // pick one and active
            int objectId = Random.Range(0, this.objectsToActivate.Length);

            this.objectsToActivate[objectId].SetActive(true);
        }
    }
}
