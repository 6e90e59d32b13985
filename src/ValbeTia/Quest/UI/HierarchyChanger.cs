/*
 * Reparents configured transforms on request: ExecuteHierarchyChanger moves the child of every
 * entry whose identifyString equals the given string under that entry's targetedParent, and a
 * string with no matching entry changes nothing at all.
 */
using UnityEngine;

namespace ValbeTia.Quest.UI
{
    public class HierarchyChanger : MonoBehaviour
    {
        [SerializeField] Properties[] properties;

        public void ExecuteHierarchyChanger(string identifyString)
        {
            for(int i = 0; i < properties.Length; i++)
            {
                if(properties[i].identifyString == identifyString)
                {
                    properties[i].child.SetParent(properties[i].targetedParent);
                }
            }
        }

        [System.Serializable]
        public class Properties
        {
            public string identifyString;
            public Transform child;
            public Transform targetedParent;
        }
    }
}
