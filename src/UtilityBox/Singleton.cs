/*
 * Resolves and caches one instance of a MonoBehaviour type. Instance first searches the scene for
 * an existing component and throws if more than one exists. Otherwise LoadGameObject looks for a
 * GameObject by the namespace-stripped type name, then its "(Clone)" variant, then a Resources
 * prefab of that name, and finally creates an empty object. It ensures that object carries T. The
 * cache is a static field, and each closed generic type has its own.
 */
using System;
using UnityEngine;

namespace UtilityBox
{
	/// <summary>
	/// Singleton base has as aim to actually load another GameObject that has the desired Singleton class script attached onto it. It is not meant to be handled as "derivable base class" that will operate an inherit object of itself.
	/// Usage:
	/// public class ManagerUsage : Singleton<ManagerUsage> {
	/// 	protected ManagerUsage() {}   // [!] Comment this out on iOS platform.
	///	}
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		/// <summary>
		/// Generic statics are per constructed type, so each T keeps its own cached instance.
		/// </summary>
		static T _instance;
		protected Singleton() {  }

		/// <summary>
		/// Reports only whether an instance is cached and never searches or creates one.
		/// </summary>
		public static bool IsAwake {
			get{ return _instance != null; }
		}

		/// <summary>
		/// "Game.AudioManager" becomes "AudioManager". With no dot, LastIndexOf returns -1 and the
		/// whole name is kept.
		/// </summary>
		static string GetObjectNameStripNamespace(string goName)
		{
			return goName.Substring(goName.LastIndexOf(".")+1);
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static T Instance
		{
			get
			{
				var mytype = typeof(T);
				if (_instance == null)
				{
					// Look for any game object with desired class already attached.
					_instance = (T)FindObjectOfType(mytype);
					
					if (_instance == null) 
					{
						string thename = mytype.ToString();
						LoadGameObject(thename);
					}
					else
					{
						CleanUp(mytype);
					}
				}
				return _instance;
			}
		}

		/// <summary>
		/// Instances the name of the using GO.
		/// </summary>
		/// <returns>The using GO.</returns>
		public static T InstanceUsingGO(string goName)
		{
			var mytype = typeof(T);
			if (_instance == null)
			{
				// Look for any game object with desired class already attached.
				_instance = (T)FindObjectOfType(mytype);
				
				if (_instance == null) 
				{
					LoadGameObject(goName);
				}
				else
				{
					CleanUp(mytype);
				}
			}
			return _instance;
		}

		static void CleanUp(Type mytype)
		{
			// Counts every live component of the type found in the scene and throws when there is
			// more than one.
			int count = FindObjectsOfType(mytype).Length;
			if (count > 1)
			{
				Debug.LogError("Singleton: there are " + count.ToString() + " of " + mytype.Name);

				throw new Exception("Too many (" + count.ToString() + ") prefab singletons of type: " + mytype.Name);
			}
		}

		/// <summary>
		/// Loads the game object.
		/// </summary>
		/// <param name="goName">Go name.</param>
		static void LoadGameObject(string goName)
		{
			goName = GetObjectNameStripNamespace(goName);
			
			// Search the object first
			GameObject go = GameObject.Find(goName);
			
			if (go == null)
			{
				// Also check clone
				go = GameObject.Find(goName + "(Clone)");
			}
			
			if (go == null)
			{
				// Finally try another method to load the object.
				var prefab = Resources.Load(goName, typeof(GameObject));
				if (prefab != null)
				{
					// Instantiate names the copy with a "(Clone)" suffix, which the second Find
					// above matches on later lookups.
					go = (GameObject)Instantiate(prefab);
				}
				
				if (go == null)
				{
					go = new GameObject();
					
					//Change its name
					go.name = goName;
				}
			}
			
			//Set a reference to this script value
			_instance = go.GetComponent<T>();

			// A found or created object without T gets the component added, so the cache is never
			// left null here.
			if (_instance == null)
			{
				_instance = go.AddComponent<T>();
			}
		}
	}
}
