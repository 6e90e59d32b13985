/*
 * Fans one key out to several AnimationHelper components. Every group whose key matches runs each
 * of its helper entries with that entry's own executeKey, in array order.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class AnimationHelperGroup : MonoBehaviour
    {
        [SerializeField] private Properties[] propertieses;


        [System.Serializable]
        public class Properties
        {
            public string key;

            [System.Serializable]
            public class HelperProperties
            {
                public AnimationHelper helper;
                public string executeKey;
            }


            public HelperProperties[] HelperPropertieses;
        }


        /// <summary>
        /// Groups that share a key all run, not only the first. Each helper then applies its own
        /// key matching through ExecuteAnimationHelper.
        /// </summary>
        public void ExecuteProperties(string key)
        {
            for (int a = 0; a < propertieses.Length; a++)
            {
                if (propertieses[a].key == key)
                {
                    var current = propertieses[a];

                    for (int b = 0; b < current.HelperPropertieses.Length; b++)
                    {
                        var helper = current.HelperPropertieses[b].helper;
                        helper.ExecuteAnimationHelper(current.HelperPropertieses[b].executeKey);
                    }
                }
            }
        }

    }
}
