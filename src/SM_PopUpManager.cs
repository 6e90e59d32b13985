/*
 * Declares a slot-machine pop-up manager that adds nothing to PopUpManagerV1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ValbeTia.SlotMachine;

public class SM_PopUpManager : PopUpManagerV1
{
}
