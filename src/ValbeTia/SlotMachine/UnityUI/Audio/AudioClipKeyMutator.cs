/*
 * Rewrites audio keys that are made of parts joined by a separator character: it matches the first
 * part against the string form of a configured target entity and swaps the second part for a
 * replacement. Setup must run before ResolveKey, because ResolveKey splits on the stored separator
 * and that field holds '\0' until Setup sets it. Keys that split into fewer than two parts, or
 * that match no rule, come back unchanged.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    public class AudioClipKeyMutator : MonoBehaviour
    {
        [Serializable]
        public class MutatorProperties
        {
            [Serializable]
            public class EntityProperties
            {
                public string originString;
                public string replaceString;
            }

            public AudioEntity targetEntity;
            public EntityProperties[] entityPropertieses;
        }


        [SerializeField] private string mutatorKey;
        [SerializeField] private MutatorProperties[] mutatorPropertieses;

        private char formatSeperator;


        public string MutatorKey
        {
            get { return mutatorKey; }
        }

        public void Setup(char formatSeperator)
        {
            this.formatSeperator = formatSeperator;
        }

        /// <summary>
        /// Example with separator '_' and a rule for entity "Spin" that maps "Start" to
        /// "StartFast": "Spin_Start_Loop" splits into three parts and comes back as
        /// "Spin_StartFast_Loop". The first matching entity/origin pair wins, and an entity entry
        /// with no matching origin lets the search go on to the next entry.
        /// </summary>
        public string ResolveKey(string originFormat)
        {
            var tar = originFormat.Split(formatSeperator);

            if (tar.Length < 2)
            {
                return originFormat;
            }

            bool hit = false;
            for (int a = 0; a < mutatorPropertieses.Length; a++)
            {
                var current = mutatorPropertieses[a];
                if (current.targetEntity.ToString() == tar[0])
                {

                    for (int b = 0; b < current.entityPropertieses.Length; b++)
                    {
                        if (tar[1] == current.entityPropertieses[b].originString)
                        {
                            tar[1] = current.entityPropertieses[b].replaceString;
                            hit = true;
                            break;
                        }
                    }
                }

                if (hit)
                {
                    break;
                }
            }

            if (!hit)
            {
                return originFormat;
            }

            // The parts are joined again with the same separator. Empty parts from adjacent
            // separators are kept, so only the second part differs from the input.
            originFormat = string.Empty;
            for (int a = 0; a < tar.Length; a++)
            {
                originFormat += tar[a];

                if (a != tar.Length - 1)
                {
                    originFormat += formatSeperator;
                }
            }

            return originFormat;
        }

    }
}
