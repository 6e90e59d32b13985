// Project class (was missing): the G3 win-line presenter base: receives the located win lines and scatters of one result and shows them.
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>
    /// Base for presenters that show one result's located wins. The controller calls Setup once
    /// with its lines-shown and completion callbacks, PresentResult for each result, and
    /// StopPresentResult to end it. PresentResult stores the properties before the subclass's
    /// ExecutePresentResult runs. Subclasses report progress through NotifyLinesShown, which fires
    /// the registered ShowIndividual or ShowGeneral event and then the controller's callback, and
    /// through PresentCompleted. The nested property classes are plain holders: their constructors
    /// keep the arrays they are given by reference.
    /// </summary>
    public abstract class LineResultPresentExecutor : MonoBehaviour
    {
        /// <summary>
        /// A result's wins, located on the reels: per reel set, each win line (or scatter) with its cells and symbol objects.
        /// </summary>
        public class LinePresentProperties
        {
            /// <summary>
            /// Indexed by array position. Each set's own reelSetIndex carries the reel set it came
            /// from.
            /// </summary>
            public LinePropertiesSet[] linePropertiesSet;
            public ScatterPropertiesSet[] scatterPropertiesSet;

            public LinePresentProperties(LinePropertiesSet[] linePropertiesSet, ScatterPropertiesSet[] scatterPropertiesSet)
            {
                this.linePropertiesSet = linePropertiesSet;
                this.scatterPropertiesSet = scatterPropertiesSet;
            }

            public class LinePropertiesSet
            {
                public int reelSetIndex;
                public Properties[] properties;

                public LinePropertiesSet(int reelSetIndex, Properties[] properties)
                {
                    this.reelSetIndex = reelSetIndex;
                    this.properties = properties;
                }

                public class Properties
                {
                    public WinPresentController.WinShowPropertiesSet.Properties winShowProperties;
                    /// <summary>
                    /// locations, targetObjects and positions are parallel arrays: element k of
                    /// each describes the same cell. A target may be null when the cell had no
                    /// symbol object.
                    /// </summary>
                    public Vector2Int[] locations;
                    public ReelObjectSymbol[] targetObjects;
                    public Vector3[] positions;

                    public Properties(WinPresentController.WinShowPropertiesSet.Properties winShowProperties, Vector2Int[] locations, ReelObjectSymbol[] targetObjects, Vector3[] positions)
                    {
                        this.winShowProperties = winShowProperties;
                        this.locations = locations;
                        this.targetObjects = targetObjects;
                        this.positions = positions;
                    }
                }
            }

            public class ScatterPropertiesSet
            {
                public int reelSetIndex;
                public Properties[] properties;

                public ScatterPropertiesSet(int reelSetIndex, Properties[] properties)
                {
                    this.reelSetIndex = reelSetIndex;
                    this.properties = properties;
                }

                public class Properties
                {
                    public WinPresentController.WinScatterShowPropertiesSet.Properties winScatterProperties;
                    public Vector2Int[] locations;
                    public ReelObjectSymbol[] targetObjects;

                    public Properties(WinPresentController.WinScatterShowPropertiesSet.Properties winScatterProperties, Vector2Int[] locations, ReelObjectSymbol[] targetObjects)
                    {
                        this.winScatterProperties = winScatterProperties;
                        this.locations = locations;
                        this.targetObjects = targetObjects;
                    }
                }
            }
        }

        private Action<int, int[]> linesShownCallback;
        private Action presentCompletedCallback;
        /// <summary>
        /// Holds one multicast delegate per event type.
        /// </summary>
        private Dictionary<PresentExecutorActionIdentifier, Action<object[]>> executorEvents = new Dictionary<PresentExecutorActionIdentifier, Action<object[]>>();

        protected LinePresentProperties currentPresentProperties;

        public void Setup(Action<int, int[]> linesShownCallback, Action presentCompletedCallback)
        {
            this.linesShownCallback = linesShownCallback;
            this.presentCompletedCallback = presentCompletedCallback;
        }

        public void RegisterEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callback)
        {
            if (executorEvents.ContainsKey(eventType))
            {
                // Combines delegates, so each registered callback fires on every notification.
                // Registering the same delegate twice makes it fire twice.
                executorEvents[eventType] += callback;
            }
            else
            {
                executorEvents.Add(eventType, callback);
            }
        }

        public void PresentResult(LinePresentProperties linePresentProperties, LinePresentVariant variant)
        {
            // Stored before ExecutePresentResult, so the helpers a subclass calls there already
            // see the new result. StopPresentResult does not clear it.
            currentPresentProperties = linePresentProperties;
            ExecutePresentResult(linePresentProperties, variant);
        }

        public void StopPresentResult()
        {
            StopExecutePresentResult();
        }

        protected abstract void ExecutePresentResult(LinePresentProperties linePresentProperties, LinePresentVariant variant);

        protected abstract void StopExecutePresentResult();

        /// <summary>
        /// Lines of a reel set now visible: all at once (ShowGeneral) or one (ShowIndividual).
        /// </summary>
        protected void NotifyLinesShown(int reelSetIndex, int[] lineIndexesInSet)
        {
            // One index maps to ShowIndividual. Any other length, including zero, maps to
            // ShowGeneral.
            PresentExecutorActionIdentifier eventType = lineIndexesInSet.Length == 1 ? PresentExecutorActionIdentifier.ShowIndividual : PresentExecutorActionIdentifier.ShowGeneral;
            Action<object[]> callback;
            if (executorEvents.TryGetValue(eventType, out callback) && callback != null)
            {
                // Handlers receive the set position and the line indexes as an object array, in
                // that order.
                callback(new object[] { reelSetIndex, lineIndexesInSet });
            }
            if (linesShownCallback != null)
            {
                // The controller's callback runs after the registered event handlers.
                linesShownCallback(reelSetIndex, lineIndexesInSet);
            }
        }

        protected void PresentCompleted()
        {
            // Each call counts one presenter toward the controller's total. A presenter that never
            // calls it keeps the presentation from completing.
            if (presentCompletedCallback != null)
            {
                presentCompletedCallback();
            }
        }
    }
}
