// Joined from MinoDex.Dino2.Fish_GameAreaBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish10; the dinosaur maps left out (Fish10 has none).
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
	/// <summary>
	/// Tracks the fish currently inside this object's 2D trigger, keyed by targetId, in two maps:
	/// one to fish type and one to FishBehavior. Entries come from trigger enter or SetType and
	/// leave on trigger exit, RemoveType or ResetType. IsValidTarget answers from the type map
	/// only.
	/// </summary>
	public class Fish_GameAreaBehavior : MonoBehaviour {

		private Dictionary<int, int> fishTypeDic;
		private Dictionary<int, FishBehavior> fishBehaviorDic;

		void Start()
		{
			fishTypeDic = new Dictionary<int, int>();
			fishBehaviorDic = new Dictionary<int, FishBehavior> ();
		}

		public bool IsValidTarget(int targetId)
		{
			return fishTypeDic.ContainsKey(targetId);
		}

		public Dictionary<int, int> GetFishType {
			get {
				return fishTypeDic;
			}
		}
		public Dictionary<int, FishBehavior> GetFishBehavior {
			get {
				return fishBehaviorDic;
			}
		}




		/// <summary>
		/// Fills only the type map and does not store the fish argument. An existing key keeps its
		/// first value.
		/// </summary>
		public void SetType(int key, int value, UnityEngine.Object fish)
		{
			if(!fishTypeDic.ContainsKey(key)){
				fishTypeDic.Add (key, value);
			}

		}

		public void RemoveType(int targetId)
		{
			if(fishTypeDic.ContainsKey(targetId)){
				fishTypeDic.Remove (targetId);
			}
			if(fishBehaviorDic.ContainsKey(targetId)){
				fishBehaviorDic.Remove (targetId);
			}
		}

		/// <summary>
		/// Both maps are replaced with new ones rather than cleared, so a reference taken earlier
		/// from GetFishType or GetFishBehavior still holds the old contents.
		/// </summary>
		public void ResetType()
		{
			fishTypeDic = new Dictionary<int, int> ();
			fishBehaviorDic = new Dictionary<int, FishBehavior> ();

		}

		void OnTriggerEnter2D (Collider2D other)
		{
			// The collider may belong to a child, so FishBehavior is looked up on it or its
			// parents. For a key already present, the first entry wins.
			if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>()!=null) {
				int key = other.GetComponentInParent<FishBehavior>().fish.targetId;
				int value = other.GetComponentInParent<FishBehavior>().FishType;
				if(!fishTypeDic.ContainsKey(key)){
					fishTypeDic.Add (key, value);
				}
				if(!fishBehaviorDic.ContainsKey(key)){
					fishBehaviorDic.Add (key, other.GetComponentInParent<FishBehavior>());
				}
			}
		}

		void OnTriggerExit2D (Collider2D other)
		{
			if (other.tag == "Fish" && other.GetComponentInParent<FishBehavior>()!=null) {
				int key = other.GetComponentInParent<FishBehavior>().fish.targetId;
				if(fishTypeDic.ContainsKey(key)){
					fishTypeDic.Remove (key);
				}
				if(fishBehaviorDic.ContainsKey(key)){
					fishBehaviorDic.Remove (key);
				}
			}
		}
	}
}
