/*
 * Tags a component with a pool name and pooled flag, and turns its whole GameObject on or off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using BriveMex.Utils;

namespace BriveMex
{
    public class PoolableObject : MonoBehaviour
    {
        public string poolName;
        public bool isPooled;

        public virtual void EnableBehaviour(bool _value)
        {
            this.gameObject.SetActive(_value);
        }   
    }
}
