/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils{
	public class GenericStateMachine : MonoBehaviour {

	}

}
