/*
 * Maps string keys to Animator calls set up in the inspector, so one key can set a bool, fire a
 * trigger or play a state on a chosen Animator. Every entry whose key matches runs, in array
 * order.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class AnimationHelper : MonoBehaviour
    {
        [SerializeField] private Properties[] propertieses;

        [System.Serializable]
        public class Properties
        {
            public string key;
            public Animator targetedAnimator;
            public MessageType messageType;
            public string[] values;
        }


        public enum MessageType
        {
            SetBool,
            SetTrigger,
            Play
        }

        public void ExecuteAnimationHelper(string key)
        {
            for (int a = 0; a < propertieses.Length; a++)
            {
                var current = propertieses[a];

                if (current.key == key)
                {
                    ExecuteProperties(current);
                }
            }
        }

        /// <summary>
        /// values holds the arguments. SetBool reads values[0] as the parameter name and parses
        /// values[1] with bool.Parse, so it needs two entries with "true" or "false" text.
        /// SetTrigger and Play read only values[0].
        /// </summary>
        private void ExecuteProperties(Properties properties)
        {
            switch (properties.messageType)
            {
                case MessageType.SetBool:
                    properties.targetedAnimator.SetBool(properties.values[0], bool.Parse(properties.values[1]));
                    break;
                case MessageType.SetTrigger:
                    properties.targetedAnimator.SetTrigger(properties.values[0]);
                    break;
                case MessageType.Play:
                    properties.targetedAnimator.Play(properties.values[0]);
                    break;
            }
        }
    }
}
