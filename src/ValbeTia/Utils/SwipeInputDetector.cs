/*
 * Watches the first touch each frame. On Began it records the start point and time. On Ended it
 * measures the swipe, classifies its direction by type and raises swipe.OnSwipe. A single
 * SwipeEvent instance is overwritten for every swipe, so listeners must copy any values they keep.
 */
using UnityEngine;

namespace ValbeTia.Utils{
	public class SwipeInputDetector : MonoBehaviour {
		[Space(5)]
		public SwipeType type;
		public enum SwipeType{
			Horizontal = 0,
			Vertical = 1,
			_4Direction = 2,
			_8Direction = 3
		}
		
		public Swipe swipe;
		
		private SwipeEvent eventData;
		private Vector2 startPosition;
		private float timer;
		/// <summary>
		/// Screen diagonal taken when the field is initialised. On 1920x1080 it is about 2203, so a
		/// 1101-pixel swipe gives a relativeDistance near 0.5.
		/// </summary>
		private float diagonalLength = Mathf.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height));

		private void Awake(){
			swipe = new Swipe();
			eventData = new SwipeEvent();
		}

		private void Update(){

			if (Input.touchCount > 0) {
				var touch = Input.touches[0];
				switch(touch.phase){
					case TouchPhase.Began:
					timer = Time.timeSinceLevelLoad;
					startPosition = touch.position;
					break;

					case TouchPhase.Ended:
					
					var vector = touch.position - startPosition;
					// Signed angle from straight up: 0 is up, +90 right, -90 left. When x is 0 the
					// sign is negative, so a swipe straight down gives -180.
					var angle = Vector2.Angle(new Vector2(0, 1),vector) * (vector.x>0 ? 1 : -1);

					eventData.direction = clasifySwipeDirection(type,angle);
					eventData.duration = Time.timeSinceLevelLoad - timer;
					eventData.vector = vector;
					eventData.angle = angle;
					eventData.distance = vector.magnitude;
					eventData.relativeDistance = vector.magnitude/diagonalLength;
					
					swipe.SwipeEvent(eventData);
					break;
				}
			}
		}
		/// <summary>
		/// Sector boundaries go to the side directions. In _4Direction exactly 45 is Right. In
		/// _8Direction 100 is neither below 67.5 nor above 112.5, so it is Right.
		/// </summary>
		private Direction clasifySwipeDirection(SwipeType swipeType,float angle){
			switch(swipeType){
				case 	SwipeType.Horizontal:
				return angle > 0 ? Direction.Right : Direction.Left;
			
				case 	SwipeType.Vertical:
				return Mathf.Abs(angle) < 90 ? Direction.Up : Direction.Down;
			
				case	SwipeType._4Direction:
				if(angle > 135||angle < -135) return Direction.Down;
				else if(angle < 45 && angle > -45) return Direction.Up;
				else {
				 return angle>0 ? Direction.Right : Direction.Left;
				}

				case	SwipeType._8Direction:
				var _angle = Mathf.Abs(angle);
				if(_angle<22.5f) return Direction.Up;
				else if(_angle>157.5f) return Direction.Down;
				else if(_angle<67.5f) return angle>0 ? Direction.UpRight : Direction.UpLeft;
				else if(_angle>112.5f) return angle>0 ? Direction.DownRight : Direction.DownLeft;
				else {
				 return angle>0 ? Direction.Right : Direction.Left;
				}

				default : return Direction.Undefine;
			}
		}
		public enum Direction{
			Up = 0,
			Down= 1,
			Left= 2,
			Right = 3,
			UpLeft = 4,
			UpRight = 5,
			DownLeft = 6,
			DownRight = 7,
			Undefine = 8
		}

		public delegate void SwipeDelegate(SwipeEvent swipeEvent);

		/// <summary>
		/// Exposes only subscribe and unsubscribe; SwipeEvent calls the listeners synchronously and
		/// does nothing when there are none.
		/// </summary>
		public class Swipe{
			private SwipeDelegate swipeDelegate;
			public event SwipeDelegate OnSwipe{
				add{swipeDelegate += value;}
				remove{swipeDelegate -= value;}
			}
			public void SwipeEvent(SwipeEvent swipeEvent){
				if(swipeDelegate!=null) swipeDelegate(swipeEvent);
			}
		}
	}
}
