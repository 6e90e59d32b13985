using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils.UI
{
    //Content Generator for rapid UI generation
    //Don't forget to call the Cleanup function when need
    public class UIContentGenerator : MonoBehaviour 
    {
        /// <summary>
        /// Holds every object made by Generate, including those from MassGenerate. The list is
        /// created in Awake, so this is null before Awake runs.
        /// </summary>
        public List<GameObject> GeneratedObjects
        {
            get
            {
                return generatedObjects;
            }
        }

        //Container for the instantiated prefab
        [SerializeField] private GameObject holder;
        //Prefab object to be instantiated
        [SerializeField] private GameObject prefab;

        //Stores the created object
        private List<GameObject> generatedObjects;
        
        //For defensive programming
        void Awake()
        {
            if(holder == null)
                Debug.LogError("On " + gameObject.name + " : UIContentGenerator : holder is missing!");
            if (prefab == null)
                Debug.LogError("On " + gameObject.name + " : UIContentGenerator : prefab is missing!");

            generatedObjects = new List<GameObject>();
        }

        //Generate a new from prefab and return it
        public GameObject Generate()
        {
            GameObject temp = GameObject.Instantiate<GameObject>(prefab);
            // SetParent keeps the world transform, so the scale is reset to one below to undo the
            // holder's scaling.
            temp.transform.SetParent(holder.transform);
            temp.transform.localScale = Vector3.one;
            generatedObjects.Add(temp);

            return temp;
        }

        //Bulk generation
        public List<GameObject> MassGenerate(int count)
        {
            // Returns only the objects made in this call; all of them are also in
            // GeneratedObjects.
            List<GameObject> temp = new List<GameObject>();

            for (int i = 0; i < count; i++)
                temp.Add(Generate());

            return temp;
        }

        //Get specific content
        public GameObject GetContent(int index)
        {
            // An index past the end gives null instead of throwing.
            if (index > generatedObjects.Count - 1)
                return null;

            return generatedObjects[index];
        }

        //Cleanup all instantiated object
        public void CleanUp()
        {
            // Destroy takes effect at the end of the frame, so the objects still exist for the
            // rest of this one.
            for (int i = 0; i < generatedObjects.Count; i++)
                Destroy(generatedObjects[i]);
            generatedObjects.Clear();
        }
    }
}
