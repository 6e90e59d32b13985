/*
 * Empty MonoBehaviour in the slot machine model namespace; Start and Update have no body, so
 * attaching it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Model
{
    public class SlotMachine : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
