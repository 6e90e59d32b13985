/*
 * Swaps the material on every Renderer under this object, inactive ones included, to the material
 * registered under a key. Renderers are gathered once in Awake, so renderers added later are not
 * switched.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MaterialSwitchHelper : MonoBehaviour
    {
        [SerializeField]
        private Properties[] propertieses;

        private Renderer[] renderers;

        void Awake()
        {
            renderers = gameObject.GetComponentsInChildren<Renderer>(true);
        }

        /// <summary>
        /// Matching entries are applied in array order, so with duplicate keys the last one stays;
        /// an unknown key changes nothing.
        /// </summary>
        public void Execute(string key)
        {
            for (int i = 0; i < propertieses.Length; i++)
            {
                if(propertieses[i].key == key)
                {
                    Material mat = propertieses[i].material;
                    for(int j = 0; j < renderers.Length; j++)
                    {
                        renderers[j].material = mat;
                    }
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public string key;
            public Material material;
        }
    }
}
