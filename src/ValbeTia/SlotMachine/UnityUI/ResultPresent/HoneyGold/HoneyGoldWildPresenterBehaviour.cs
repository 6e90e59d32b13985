/*
 * Holds a LifeSpan value and lets a spawned object remove its own GameObject through DestroySelf.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent.HoneyGold
{
    public class HoneyGoldWildPresenterBehaviour : MonoBehaviour
    {
        public float LifeSpan = 10f;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
