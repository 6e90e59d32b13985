using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    
    /// <summary>
    /// Holds a serialized array of line renderers; no member of this class reads it.
    /// </summary>
    public class PreGeneratedLinePresentInitiator : LineRendererPresentInitiator
    {
        [SerializeField]
        private LineRenderer[] lineReferences;
    }
    
}
