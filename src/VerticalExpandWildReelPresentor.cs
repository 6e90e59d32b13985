using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ValbeTia.Utils.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;

/// <summary>
/// This component defines no behaviour of its own, since both Unity callbacks are empty.
/// </summary>
public class VerticalExpandWildReelPresentor : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
