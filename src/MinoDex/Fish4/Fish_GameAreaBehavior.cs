/*
 * Keeps a registry, keyed by target id, of the targets currently inside this area. It holds one
 * id-to-type dictionary shared by all kinds, plus one id-to-behavior dictionary per kind. Plain
 * fish register and unregister themselves through this object's trigger enter and exit. The other
 * kinds are added through the SetType overloads and leave only through RemoveType or ResetType.
 * Other code reads the dictionaries through the Get properties and calls IsValidTarget to check
 * whether an id is still registered. Start must run before any of these calls, because it creates
 * the dictionaries.
 */
using UnityEngine;

namespace MinoDex.Fish4
{
    public class Fish_GameAreaBehavior : MonoBehaviour
	{
        // var
        private System.Collections.Generic.Dictionary<int, int> fishTypeDic;
        /// <summary>
        /// Each kind's dictionary holds only ids of that kind, while fishTypeDic holds the type for
        /// ids of every kind, so one id appears in two dictionaries at once.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, FishBehavior> fishBehaviorDic;

        private System.Collections.Generic.Dictionary<int, DragonBehavior> dragonBehaviorDic;
        private System.Collections.Generic.Dictionary<int, TacoBehavior> tacoBehaviorDic;
        private System.Collections.Generic.Dictionary<int, CrabBehavior> crabBehaviorDic;
        private System.Collections.Generic.Dictionary<int, BulbFishBehavior> bulbFishBehaviorDic;
        private System.Collections.Generic.Dictionary<int, CrocodileBehavior> crocodileBehaviorDic;
        private System.Collections.Generic.Dictionary<int, Dragon2Behavior> dragon2BehaviorDic;
        private System.Collections.Generic.Dictionary<int, TurtleBehavior> turtleBehaviorDic;

		#region System function & Event function
		
		private void Start()
		{
			fishTypeDic = new System.Collections.Generic.Dictionary<int, int>();
			fishBehaviorDic = new System.Collections.Generic.Dictionary<int, FishBehavior>();
			
			dragonBehaviorDic = new System.Collections.Generic.Dictionary<int, DragonBehavior>();
			tacoBehaviorDic = new System.Collections.Generic.Dictionary<int, TacoBehavior>();
			crabBehaviorDic = new System.Collections.Generic.Dictionary<int, CrabBehavior>();
			bulbFishBehaviorDic = new System.Collections.Generic.Dictionary<int, BulbFishBehavior>();
			crocodileBehaviorDic = new System.Collections.Generic.Dictionary<int, CrocodileBehavior>();
			dragon2BehaviorDic = new System.Collections.Generic.Dictionary<int, Dragon2Behavior>();
			turtleBehaviorDic = new System.Collections.Generic.Dictionary<int, TurtleBehavior>();
		}
		
		#endregion System function & Event function

        #region Public method

		/// <summary>
		/// True for any id registered by a trigger entry or a SetType call and not yet removed,
		/// whatever its kind.
		/// </summary>
		public bool IsValidTarget(int targetId)
		{
			return fishTypeDic.ContainsKey(targetId);
        }
		
		/// <summary>
		/// These properties return the live dictionaries, not copies, so changes made through them
		/// change the registry itself.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, int> GetFishType

		{
			get
			{
				return fishTypeDic;
			}
		}
		
		public System.Collections.Generic.Dictionary<int, FishBehavior> GetFishBehavior
		{
			get
			{
				return fishBehaviorDic;
			}
		}

        public System.Collections.Generic.Dictionary<int, DragonBehavior> GetDragonBehavior
		{
			get
			{
				return dragonBehaviorDic;
			}
		}

        public System.Collections.Generic.Dictionary<int, TacoBehavior> GetTacoBehavior
		{
			get
			{
				return tacoBehaviorDic;
			}
		}

        public System.Collections.Generic.Dictionary<int, CrabBehavior> GetCrabBehavior
		{
			get
			{
				return crabBehaviorDic;
			}
		}

        public System.Collections.Generic.Dictionary<int, BulbFishBehavior> GetBulbFishBehavior
		{
			get
			{
				return bulbFishBehaviorDic;
			}
		}

        public System.Collections.Generic.Dictionary<int, CrocodileBehavior> GetCrocodileBehavior
		{
			get
			{
				return crocodileBehaviorDic;
			}
		}
		public System.Collections.Generic.Dictionary<int, Dragon2Behavior> GetDragon2Behavior
		{
			get
			{
				return dragon2BehaviorDic;
			}
		}
        public System.Collections.Generic.Dictionary<int, TurtleBehavior> GetTurtleBehavior
		{
			get
			{
				return turtleBehaviorDic;
			}
		}
		
		/// <summary>
		/// The overloads differ only in which kind dictionary they fill. A repeated key keeps its
		/// first type and its first behavior. For example, calling SetType(7, 2, a) and then
		/// SetType(7, 5, b) leaves type 2 and behavior a. The two checks are separate, so an id
		/// that already has a type can still get its behavior added.
		/// </summary>
		public void SetType(int key, int value, DragonBehavior bh)
		{
			if(!fishTypeDic.ContainsKey(key))
			{
				fishTypeDic.Add(key, value);
			}

			if(!dragonBehaviorDic.ContainsKey(key))
			{
				dragonBehaviorDic.Add(key, bh);
			}
		}
		
		public void SetType(int key, int value, TacoBehavior bh)
		{
			if(!fishTypeDic.ContainsKey(key))
			{
				fishTypeDic.Add(key, value);
			}
			if(!tacoBehaviorDic.ContainsKey(key))
			{
				tacoBehaviorDic.Add(key, bh);
			}
		}
		
		public void SetType(int key, int value, CrabBehavior bh)
		{
			if(!fishTypeDic.ContainsKey(key))
			{
				fishTypeDic.Add(key, value);
			}
			if(!crabBehaviorDic.ContainsKey(key))
			{
				crabBehaviorDic.Add(key, bh);
			}
		}
		
		public void SetType(int key, int value, BulbFishBehavior bh)
		{
			if(!fishTypeDic.ContainsKey(key))
			{
				fishTypeDic.Add(key, value);
			}
			if(!bulbFishBehaviorDic.ContainsKey(key))
			{
				bulbFishBehaviorDic.Add(key, bh);
			}
		}
		
		public void SetType(int key, int value, CrocodileBehavior bh)
		{
			if(!fishTypeDic.ContainsKey(key))
			{
				fishTypeDic.Add(key, value);
			}
			if(!crocodileBehaviorDic.ContainsKey(key))
			{
				crocodileBehaviorDic.Add(key, bh);
			}
		}

        public void SetType(int key, int value, TurtleBehavior bh)
		{
			if(!fishTypeDic.ContainsKey(key))
			{
				fishTypeDic.Add(key, value);
			}
			if(!turtleBehaviorDic.ContainsKey(key))
			{
				turtleBehaviorDic.Add(key, bh);
			}
		}

		public void SetType(int key, int value, Dragon2Behavior bh)
		{
			if(!fishTypeDic.ContainsKey(key))
			{
				fishTypeDic.Add(key, value);
			}
			if(!dragon2BehaviorDic.ContainsKey(key))
			{
				dragon2BehaviorDic.Add(key, bh);
			}
		}
		
		/// <summary>
		/// Removes the id from every dictionary, so the caller doesn't need to know the target's
		/// kind; an id that isn't present is simply skipped.
		/// </summary>
		public void RemoveType(int targetId)
		{
			if(fishTypeDic.ContainsKey(targetId))
			{
				fishTypeDic.Remove(targetId);
			}
			if(fishBehaviorDic.ContainsKey(targetId))
			{
				fishBehaviorDic.Remove(targetId);
			}
			if(dragonBehaviorDic.ContainsKey(targetId))
			{
				dragonBehaviorDic.Remove(targetId);
			}
			if(tacoBehaviorDic.ContainsKey(targetId))
			{
				tacoBehaviorDic.Remove(targetId);
			}
			if(crabBehaviorDic.ContainsKey(targetId))
			{
				crabBehaviorDic.Remove(targetId);
			}
			if(bulbFishBehaviorDic.ContainsKey(targetId))
			{
				bulbFishBehaviorDic.Remove(targetId);
			}
			if(crocodileBehaviorDic.ContainsKey(targetId))
			{
				crocodileBehaviorDic.Remove(targetId);
			}
			if(dragon2BehaviorDic.ContainsKey(targetId))
			{
				dragon2BehaviorDic.Remove(targetId);
			}
			if(turtleBehaviorDic.ContainsKey(targetId))
			{
				turtleBehaviorDic.Remove(targetId);
			}
		}
		
		/// <summary>
		/// Assigns fresh dictionaries instead of clearing the old ones, so a dictionary a caller
		/// took earlier from a Get property keeps its old contents.
		/// </summary>
		public void ResetType()
		{
			fishTypeDic = new System.Collections.Generic.Dictionary<int, int>();
			fishBehaviorDic = new System.Collections.Generic.Dictionary<int, FishBehavior>();
			
			dragonBehaviorDic = new System.Collections.Generic.Dictionary<int, DragonBehavior>();
			tacoBehaviorDic = new System.Collections.Generic.Dictionary<int, TacoBehavior>();
			crabBehaviorDic = new System.Collections.Generic.Dictionary<int, CrabBehavior>();
			bulbFishBehaviorDic = new System.Collections.Generic.Dictionary<int, BulbFishBehavior>();
			crocodileBehaviorDic = new System.Collections.Generic.Dictionary<int, CrocodileBehavior>();
			turtleBehaviorDic = new System.Collections.Generic.Dictionary<int, TurtleBehavior>();
			dragon2BehaviorDic = new System.Collections.Generic.Dictionary<int, Dragon2Behavior>();
		}
		
		/// <summary>
		/// Only colliders tagged "Fish" whose parents carry a FishBehavior are registered here,
		/// with the id and FishType read on entry; other kinds are not added by this handler.
		/// </summary>
		private void OnTriggerEnter2D(Collider2D other)
		{
			
			if(other.tag == "Fish")
			{
				if(other.GetComponentInParent<FishBehavior>() != null)
				{
					int id = other.GetComponentInParent<FishBehavior>().fish.targetId;
					int type = other.GetComponentInParent<FishBehavior>().FishType;
					// An id that is already present keeps the type stored first, including a type
					// set by SetType.
					if(!fishTypeDic.ContainsKey(id))
					{
						fishTypeDic.Add(id, type);
					}				
					if(!fishBehaviorDic.ContainsKey(id))
					{
						fishBehaviorDic.Add(id, other.GetComponentInParent<FishBehavior>());
					}
				}
			}
		}
		
		/// <summary>
		/// Only targets with a FishBehavior are removed on exit; entries that SetType added for
		/// other kinds stay until RemoveType or ResetType.
		/// </summary>
		private void OnTriggerExit2D(Collider2D other)
		{
			if(other.tag == "Fish")
			{
				if(other.GetComponentInParent<FishBehavior>() != null)
				{
					int id = other.GetComponentInParent<FishBehavior>().fish.targetId;
					if(fishTypeDic.ContainsKey(id))
					{
						fishTypeDic.Remove(id);
					}
					if(fishBehaviorDic.ContainsKey(id))
					{
						fishBehaviorDic.Remove(id);
					}
				}
			}
		}
		
		#endregion Public method
    }
}
