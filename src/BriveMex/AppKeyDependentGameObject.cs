/*
 * On Start, for every entry whose app key equals Configuration.CurrentAppKey, sets each listed
 * GameObject active or inactive according to that entry's toActive flag; entries for other keys
 * are skipped.
 */
using UnityEngine;

namespace BriveMex
{
    public class AppKeyDependentGameObject : MonoBehaviour
    {
        [System.Serializable]
        public class DependentObject
        {
            public AppKey targetedAppKey;
            public bool toActive;
            public GameObject[] objsToSwicthOff;
        }

        [SerializeField] private DependentObject[] AppKeyDependentObjects;

        // Start is called before the first frame update
        void Start()
        {
            for (int i = 0; i < AppKeyDependentObjects.Length; i++)
            {
                // Several entries may match the current key; they apply in array order, so for an
                // object listed twice the later entry wins.
                if (AppKeyDependentObjects[i].targetedAppKey != Configuration.CurrentAppKey) continue;

                bool active = AppKeyDependentObjects[i].toActive;
                
                for (int j = 0; j < AppKeyDependentObjects[i].objsToSwicthOff.Length; j++)
                {
                    AppKeyDependentObjects[i].objsToSwicthOff[j].SetActive(active);
                }
            }
        }
    }
}
