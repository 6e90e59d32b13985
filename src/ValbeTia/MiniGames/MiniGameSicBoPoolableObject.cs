/*
 * Base class for pooled objects, where EnableBehaviour turns the whole object on or off.
 * PoolAbleResult overrides it to fade through CanvasGroup alpha instead, so the object stays
 * active.
 */
using UnityEngine;

namespace ValbeTia.MiniGames
{
    public class PoolableObject : MonoBehaviour
    {
        public string poolName;
        public bool isPooled;

        public virtual void EnableBehaviour(bool _value)
        {
            gameObject.SetActive(_value);
        }

    }

    public class PoolAbleResult : PoolableObject
    {
        private CanvasGroup cg;

        public override void EnableBehaviour(bool _value)
        {
            // The CanvasGroup is fetched again on every call.
            cg = GetComponent<CanvasGroup>();
            cg.alpha = _value ? 1f : 0f;  
        }

        void Start()
        {

        }

        void Update()
        {

        }
 
    }
}
