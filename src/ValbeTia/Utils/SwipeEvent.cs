/*
 * Carries the measurements of one finished swipe; speed and relativeSpeed divide the distances by
 * the duration in seconds each time they are read.
 */
using UnityEngine;

namespace ValbeTia.Utils
{
	public class SwipeEvent{
		public SwipeInputDetector.Direction direction;
		public float duration;
		public float speed{
			get{
				return distance/duration;
			}
		}
		public float relativeSpeed{
			get{
				return relativeDistance/duration;
			}
		}
		public Vector2 vector;
		public float angle;
		public float distance;
		public float relativeDistance;
	}
}
