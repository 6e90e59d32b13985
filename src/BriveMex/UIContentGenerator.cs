/*
 * Instantiates copies of a prefab under a holder object and keeps them in creation order, so
 * callers can reach items by index and destroy them all at once. The list is created in Awake, so
 * Generate, GetContent and CleanUp need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriveMex
{
    public class UIContentGenerator : MonoBehaviour
    {
        public List<GameObject> GeneratedObjects { get { return this.generatedObjects; } }

        [SerializeField] private GameObject holder;
        [SerializeField] private GameObject prefab;

        private List<GameObject> generatedObjects;

        private void Awake ()
        {
            // A missing reference is only logged with the object's name, and Awake continues.
            if (this.holder == null)
            {
                Debug.LogError(string.Format("On {0} : UIContentGenerator : holder is missing!", this.gameObject.name));
            }
            if (this.prefab == null)
            {
                Debug.LogError(string.Format("On {0} : UIContentGenerator : prefab is missing!", this.gameObject.name));
            }

            this.generatedObjects = new List<GameObject>();
        }

        public GameObject Generate ()
        {
            GameObject obj = GameObject.Instantiate(this.prefab);
            // SetParent keeps world scale by default, so the scale is reset to one afterwards and
            // the item matches the holder's scale.
            obj.transform.SetParent(this.holder.transform);
            obj.transform.localScale = Vector3.one;
            this.generatedObjects.Add(obj);
            return obj;
        }

        /// <summary>
        /// Returns only the objects made by this call, and they are also appended to
        /// GeneratedObjects.
        /// </summary>
        public List<GameObject> MassGenerate(int count)
        {
            List<GameObject> tempGeneratedObjects = new List<GameObject>();
            for (int i = 0; i < count; i ++)
            {
                tempGeneratedObjects.Add(this.Generate());
            }
            return tempGeneratedObjects;
        }

        public GameObject GetContent(int index)
        {
            // An index past the end returns null instead of throwing.
            if (index > this.generatedObjects.Count-1)
            {
                return null;
            }
            return this.generatedObjects[index];
        }

        public void CleanUp ()
        {
            // Destroys the objects and empties the list, so new content starts again at
            // index zero.
            for (int i = 0; i < this.generatedObjects.Count; i ++)
            {
                Destroy(this.generatedObjects[i]);
            }
            this.generatedObjects.Clear();
        }
    }
}
