/*
 * Declares a MonoBehaviour component whose body holds no fields or methods.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Utils
{
    public class CircleDrawer : MonoBehaviour
    {

    }
}
