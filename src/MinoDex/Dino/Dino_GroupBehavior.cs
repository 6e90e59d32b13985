/*
 * Moves a group of units in a straight line from a start to an end position over the group's
 * sustainTime, driven by game times from the pool view. SpawnGroup creates one unit per targetInfo
 * entry in the matching holder slot, sets its facing from the travel angle, registers it with the
 * pool view and places the group for the current time. MoveGroup returns true once the time window
 * has passed. SpeedUpGroupPosition works in two calls: the first slides the group forward and
 * fades it, and the second removes it from the pool view. RemoveDino removes the group after its
 * last unit leaves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.Dino {
	public class Dino_GroupBehavior : MonoBehaviour {		
		public Dino_TargetObject group { get; private set; }
		public bool rotateGroup;
		public List<Dino_UnitBehavior> dinoList { get; private set; }
		public GameObject[] holder;

		private Animator groupAnimator;
		private Dino_PoolView pv;
		void Awake () {
			// Assumes the group object has at least one child carrying the Animator.
			groupAnimator = transform.GetChild(0).GetComponent<Animator>();
		}

		private Vector3 startPosition;
		private Vector3 endPosition;

		private bool isMoving;

		private double previousMoveTime;
		
		private int tweenId;

		public void SpawnGroup( Dino_PoolView poolView, Dino_TargetObject targetGroup, Vector3 startPost, Vector3 endPost, double curGameTime, bool rotateC ) {
			isMoving = true;
			group = targetGroup;
			pv = poolView;
			startPosition = startPost;
			endPosition = endPost;
			dinoList = new List<Dino_UnitBehavior>();
			
			// The unsigned angle from straight up gets the sign of the horizontal travel, so
			// moving right gives 90 and moving left gives -90; z is dropped by the conversion to
			// Vector2.
			float angle = Vector2.Angle( (endPosition - startPosition).normalized, Vector2.up ) * ( endPosition.x-startPosition.x > 0 ? 1 : -1 );
			for( int i = 0; i < group.targetInfo.Length; i++ ) {
				GameObject dino = pv.CheckUnitPrefab(group.targetInfo[i].targetType).GetPrefab( angle, rotateC );
				
				// holder must have a slot for every targetInfo entry, or the index goes out of
				// range.
				GameObject gfx = Instantiate( dino, holder[i].transform );
				Dino_UnitBehavior dv = gfx.GetComponent<Dino_UnitBehavior>();
				dv.transform.localPosition = Vector3.zero;
				// A rotating group turns as a whole below, so its units stay unrotated. Otherwise
				// each unit either rotates by -angle or stays upright and is mirrored in x when
				// angle is positive, with y also flipped when rotateC is set.
				if( rotateGroup ) {
					dv.transform.localEulerAngles = Vector3.zero;
					dv.transform.localScale = dino.transform.localScale;
				}else{
					if( pv.CheckUnitPrefab(group.targetInfo[i].targetType).rotateUnit ) {
						dv.transform.localEulerAngles = new Vector3( 0, 0, -angle );
						dv.transform.localScale = dino.transform.localScale;
					}else{
						dv.transform.localEulerAngles = Vector3.zero;
						if( !rotateC ){
							dv.transform.localScale = new Vector3( dino.transform.localScale.x * (angle > 0 ? -1 : 1), dino.transform.localScale.y , dino.transform.localScale.z );
						}else{
							dv.transform.localScale = new Vector3( dino.transform.localScale.x * (angle > 0 ? -1 : 1), -dino.transform.localScale.y , dino.transform.localScale.z );
						}
					}
				}
				
				dv.InitFish( group.targetInfo[i], this, pv );
				if( !dinoList.Contains(dv) ) dinoList.Add(dv);
				pv.AddFish( group.targetInfo[i].targetId, dv );
				pv.CheckVoPrefab(group.targetInfo[i].targetType);
			}
			transform.parent = pv.fishHolder.transform;
			transform.localScale = Vector3.one;
			transform.localRotation = Quaternion.identity;
			if( rotateGroup ) {
				// rotateC adds a half turn to the group's heading.
				if( !rotateC ){
					transform.rotation = Quaternion.Euler( 0, 0, -angle );
				}else{
					transform.rotation = Quaternion.Euler( 0, 0, -angle-180 );
				}
			}
			UpdateGroupPosition( curGameTime );
		}
			
		private bool UpdateGroupPosition( double currentTime ) {
			// The position is interpolated over the window. With spawnTime 10, sustainTime 5 and
			// time 12, the group sits 40 percent of the way from start to end.
			if( currentTime >= group.spawnTime && currentTime <= group.spawnTime + group.sustainTime ) {
				transform.localPosition = startPosition + (endPosition-startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime );

				gameObject.SetActive(true);
			}else if( currentTime < group.spawnTime ){
				// early create
				transform.localPosition = startPosition;
				// A group created early waits hidden at its start point until its spawn time.
				gameObject.SetActive(false);
			}else{
				// Returns true only after the window has ended; the position is then left
				// unchanged.
				return true;
			}
			return false;
		}

		public void SpeedUpGroupPosition() {
			// On the second call, after the tween started, the group leaves the pool view without
			// waiting for the fade to finish.
			if( !isMoving ) {
				dinoList = new List<Dino_UnitBehavior>();
				pv.RemoveGroup(this);
				LeanTween.cancel(tweenId);
			}else{
				isMoving = false;
				// Over 2 seconds the group is advanced up to 2 time units beyond the last
				// MoveGroup time, while its units fade from 1 to 0.
				tweenId = LeanTween.value( gameObject, 0, 1, 2 ).setOnUpdate((float t) => {
					UpdateGroupPosition( previousMoveTime + ( t * 2 ));
					foreach( Dino_UnitBehavior fb in dinoList )
						fb.UpdateFade( 1 - t );
				}).setOnComplete(()=> { DisableDino(); }).id;
			}
		}

		private void DisableDino() {
			transform.localPosition = startPosition;
			gameObject.SetActive( false );
			LeanTween.cancel(tweenId);
			// Destroys only this component, not the GameObject, which stays inactive.
			Destroy(this);
			pv.CheckVoLeavePrefab(group.targetInfo[0].targetType);
		}

		public bool MoveGroup( double curGameTime ) {
			// Saved so a later speed-up continues from the last known game time.
			previousMoveTime = curGameTime;
			return UpdateGroupPosition( curGameTime );
		}

		public void RemoveDino( Dino_UnitBehavior fb ) {
			dinoList.Remove( fb );
			// The group is dropped from the pool view and its tween cancelled only when no units
			// remain.
			if( dinoList.Count == 0 ) {
				pv.RemoveGroup( this );
				LeanTween.cancel(tweenId);
				Destroy(this);
			}
		}
	}
}
