using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>
    /// Behaviour attached to line node objects.
    /// </summary>
    public class LineNodeObject : MonoBehaviour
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
