/*
 * Moves a group of fish along a straight path taken from the pool view's route collection.
 * SpawnGroup matches child FishBehaviors to target entries by type and registers them with the
 * pool view. It then offsets the path, sets the facing flip and rotation, and places the group for
 * the current time. SwimGroup is called with the game time and moves the group by the elapsed
 * fraction of its time window, returning true once that window has passed. SpeedUpGroupPosition
 * sends the group to its end point early, and RemoveFish asks the pool view to remove the group
 * when its last fish is gone.
 */
using System.Collections.Generic;
using UnityEngine;
namespace MinoDex.Dino2
{
	public class GroupBehavior:MonoBehaviour
	{
		public GameObject[] dinos;
		public bool isRotate =false;

		private Animator groupAnimator;
		private PoolView pv;
		private List<FishBehavior> fishList;
		private Vector3 startPosition;
		private Vector3 endPosition;
		public TargetObject group{ get; private set;}
		/// <summary>
		/// Cleared by the first SpeedUpGroupPosition call, so later calls return at once.
		/// </summary>
		private bool isSwimming;
		private double previousMoveTime = 0;
		void Awake()
		{
			// May be null, which SpeedUpGroupPosition checks.
			groupAnimator = transform.GetChild(0).GetComponent<Animator> ();
		}

		public void SpawnGroup(PoolView poolView, TargetObject targetGroup, double curGameTime, bool rotateC)
		{
			isSwimming = true;
			//Spawn
			group = targetGroup;
			pv = poolView;
			fishList = new List<FishBehavior> ();

			List<FishBehavior> temp = new List<FishBehavior>(GetComponentsInChildren<FishBehavior> ());
			// For each target, the last remaining child of matching type is chosen (index 0 if
			// none matches) and then removed from temp, so two targets of the same type get
			// different children; with child types [5,5,7] and targets [7,5], indexes 2 then 1 are
			// chosen.
			for (int i = 0; i < targetGroup.targetInfo.Length; i++) {
				int keyId = 0;
				for (int k = 0; k < temp.Count; k++) {
					if(temp[k].FishType == targetGroup.targetInfo[i].targetType)keyId = k;
					// Every remaining child is re-initialised on each pass, so the child removed
					// after pass i keeps target i's data.
					temp [k].InitFish(group.targetInfo [i], this, pv);
				}
				if(!fishList.Contains(temp[keyId]))
				{
					fishList.Add(temp[keyId]);
				}
				pv.AddFish (group.targetInfo [i].targetId, temp[keyId]);

				pv.CheckVoPrefab(group.targetInfo [i].targetType);
				temp.RemoveAt (keyId);

			}
			RouteCollection.Path path = pv.rc.GetPath (targetGroup.pathId);
			Vector3 posOffset = new Vector3(targetGroup.pathOffset.x, targetGroup.pathOffset.y);
			startPosition = path.start + posOffset;
			endPosition = path.end + posOffset;



			// xPos is -1 for a rightward path and 1 otherwise; rotateC reverses x, and also
			// negates y for rotating groups or groups with dinos.
			int xPos = (endPosition.x - startPosition.x) > 0 ? -1:1;

			transform.parent = pv.fishHolder.transform;

			if (!rotateC) {
				transform.localScale = new Vector3 (xPos, 1f, 1f);
			} else if (!isRotate && dinos.Length == 0) {
				transform.localScale = new Vector3 (-xPos, 1f, 1f);
			} else {
				transform.localScale = new Vector3 (-xPos, -1f, 1f);
			}
				
			if (isRotate) {
					// Rotating groups turn by the angle between the path and up, negated when
					// moving right, so a path straight to the right gives -90 degrees.
					transform.rotation = Quaternion.Euler(0, 0, ((endPosition.x - startPosition.x) > 0 ? -1 : 1) * Vector2.Angle(endPosition - startPosition, Vector2.up));

			}
			UpdateGroupPosition(curGameTime);

			if (dinos.Length == 0) {
				
				return;
			}

			// dinos needs at least two entries; yPos is 1 when the path runs down or level, and
			// the two branches show the opposite dino for each direction.
			int yPos = (endPosition.y - startPosition.y) > 0 ? -1:1;




			if (!rotateC) {
				if (yPos == 1) {
					dinos [0].SetActive (false);
					dinos [1].SetActive (true);
				} else {
					dinos [1].SetActive (false);
					dinos [0].SetActive (true);
				}
			} else {
				if(yPos==1){
					dinos[0].transform.localScale = new Vector3(dinos[0].transform.localScale.x, -dinos[0].transform.localScale.y,1);
					dinos [1].SetActive (false);
					dinos [0].SetActive (true);
				}else{
					dinos[1].transform.localScale = new Vector3(dinos[1].transform.localScale.x, -dinos[1].transform.localScale.y,1);
					dinos [0].SetActive (false);
					dinos [1].SetActive (true);
				}
			}
		}

		private bool UpdateGroupPosition(double currentTime)
		{
			if(currentTime >= group.spawnTime && currentTime <= (group.spawnTime + group.sustainTime))
			{
				// Inside the window the position is interpolated linearly: with spawnTime 10,
				// sustainTime 20 and time 15, the group sits 25% along the path.
				transform.localPosition = startPosition + (endPosition - startPosition) * (float)((currentTime - group.spawnTime) / group.sustainTime);
				gameObject.SetActive (true);
			}else if(currentTime < group.spawnTime){
				DisableFish ();
			}else
			{
				return true;
			}
			return false;
		}

		public void SpeedUpGroupPosition()
		{
			if (!isSwimming) {
				return;
			}

			isSwimming = false;

			if (groupAnimator != null) {
				groupAnimator.speed = 3;
			}

			// Each remaining fish fades out and has its type cleared; the group then slides to its
			// end point over 3 s and is hidden.
			for (int i = 0; i < fishList.Count; i++) {
				if (fishList [i] != null) {
					fishList [i].SpeedUpAnimation ();
					Fish_GameAreaBehavior gb = FindObjectOfType<Fish_GameAreaBehavior>();
					gb.RemoveType (fishList [i].fish.targetId);

				}
			}

			LeanTween.moveLocal (gameObject, endPosition, 3)
				.setOnComplete (delegate() {
					DisableFish ();
					
			});
		}

		private void DisableFish()
		{
			transform.localPosition = startPosition;
			gameObject.SetActive(false);
			for (int i = 0; i < fishList.Count; i++) {
				if (fishList [i] != null) {
					Fish_GameAreaBehavior gb = FindObjectOfType<Fish_GameAreaBehavior>();
					gb.RemoveType (fishList [i].fish.targetId);
				}
			}
			// Only the first target's type is passed, so group.targetInfo must not be empty.
			pv.CheckVoLeavePrefab (group.targetInfo[0].targetType);

		}

		public bool SwimGroup(double curGameTime)			//True if the group has finish swimming
		{
			previousMoveTime = curGameTime;
			return UpdateGroupPosition(curGameTime);
		}

		public void RemoveFish(FishBehavior fb)
		{
			if (fb.FishType > 200) {
				Debug.Log("Remove Fish");
			}

			// RemoveType runs for every entry equal to fb, but Remove then drops only the first
			// match.
			for (int i = 0; i < fishList.Count; i++) {
				if (fishList [i] == fb) {
					Fish_GameAreaBehavior gb = FindObjectOfType<Fish_GameAreaBehavior>();
					gb.RemoveType (fishList [i].fish.targetId);
				}
			}
			
			fishList.Remove (fb);

			// When the last fish is gone, the group is handed to pv.RemoveGroup.
			if (fishList.Count == 0) {
				pv.RemoveGroup (this);
			}
		}
	}
}
