/*
 * Raises a ColorEvent with either a preset color chosen by index or a color interpolated along
 * evenly spaced gradient stops for a 0–1 progress value. Awake calls ColorTween.Setup, which
 * splits the color list into segments. Report then finds the segment holding the value and lerps
 * within it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ColorEventHelper : MonoBehaviour
    {

        [Serializable]
        public class ColorTween
        {
            [Serializable]
            public class Tracker
            {
                public float startValue;
                public float endValue;
                public Color startColor;
                public Color endColor;
            }

            public Color[] colors;
            public ColorEvent triggerEvent;

            /// <summary>
            /// One entry per adjacent pair of colors. It stays null until Setup runs, and Report
            /// ignores calls made before then.
            /// </summary>
            private List<Tracker> tracker;


            public void Setup()
            {
                tracker = new List<Tracker>();

                if (colors == null)
                {
                    return;
                }


                // Each of the colors.Length - 1 segments covers an equal share of 0–1. Example:
                // three colors give segments [0, 0.5] and [0.5, 1]. With a single color the
                // division gives infinity, but the loop adds no segment, so Report never finds a
                // match.
                var oneSegment = 1 / (float)(colors.Length - 1);

                for (int a = 0; a < colors.Length - 1; a++)
                {
                    Tracker stored = new Tracker();

                    stored.startColor = colors[a];
                    stored.endColor = colors[a + 1];
                    stored.startValue = a * oneSegment;
                    stored.endValue = (a + 1) * oneSegment;

                    tracker.Add(stored);
                }
            }

            public void Report(float value)
            {
                if (tracker == null)
                {
                    return;
                }

                // Find returns the first match, so a value on a shared boundary such as 0.5 uses
                // the earlier segment. Values outside 0–1 match nothing and raise no event.
                // Example: 0.75 with red, green and blue lands halfway through the second segment,
                // giving an even mix of green and blue.
                var target = tracker.Find(x => value >= x.startValue && value <= x.endValue);

                if (target != null && triggerEvent!=null)
                {
                    var distance = target.endValue - target.startValue;
                    var progin = value - target.startValue;

                    triggerEvent.Invoke(Color.Lerp(target.startColor, target.endColor, progin / distance));
                }
            }

        }

        [SerializeField] private Color[] presetColors;


        [SerializeField] private ColorEvent triggerEvent;
        [SerializeField] private ColorTween colorTween = new ColorTween();


        private void Awake()
        {
            if (colorTween!=null)
            {
                colorTween.Setup();
            }
        }


        public void ExecuteColorTween(float progress)
        {
            if (colorTween !=null)
            {
                colorTween.Report(progress);
            }
        }

        /// <summary>
        /// presetIndex must be a valid index into presetColors.
        /// </summary>
        public void Execute(int presetIndex)
        {
            triggerEvent.Invoke(presetColors[presetIndex]);
        }
    }
}
