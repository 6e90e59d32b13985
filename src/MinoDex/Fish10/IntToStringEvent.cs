/*
 * Forwards an int as text to an Inspector-wired string event. For example, 42 becomes "42".
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class IntToStringEvent : MonoBehaviour
    {
        [SerializeField]
        private StringEvent executeEvent;

        public void Execute(int fromValue)
        {
            this.executeEvent.Invoke(fromValue.ToString());
        }
    }
}
