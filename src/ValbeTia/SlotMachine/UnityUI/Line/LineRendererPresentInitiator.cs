/*
 * Abstract component that creates line renderers from present properties and returns them as an
 * array of lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public abstract class LineRendererPresentInitiator : MonoBehaviour
    {
        public abstract List<LineRenderer>[] ExecuteInitiateLine(
            LineResultPresentExecutor.LinePresentProperties presentProperties);
    }
}
