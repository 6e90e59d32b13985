using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    
    /// <summary>
    /// Holds the scene's line renderers, one per payline, and hands out those of the win lines.
    /// </summary>
    public class PreGeneratedLinePresentInitiator : LineRendererPresentInitiator
    {
        [SerializeField]
        private LineRenderer[] lineReferences;

        public override List<LineRenderer>[] ExecuteInitiateLine(LineResultPresentExecutor.LinePresentProperties presentProperties)
        {
            List<LineRenderer>[] lines = new List<LineRenderer>[presentProperties.linePropertiesSet.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = new List<LineRenderer>();
                foreach (LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties properties in presentProperties.linePropertiesSet[i].properties)
                {
                    // Win lines are numbered from one.
                    LineRenderer line = lineReferences[properties.winShowProperties.lineIndex - 1];
                    line.gameObject.SetActive(false);
                    lines[i].Add(line);
                }
            }
            return lines;
        }
    }
    
}
