/*
 * Wraps a DragonBones UnityArmatureComponent so inspector events and other scripts can play, fade,
 * pause or stop armature animations by key. On each enable it applies the configured
 * InitProperties in order, either jumping to a progress point and playing or pausing at a time.
 * Play paths raise onAnimationPlayed with the clip key so listeners can track what started;
 * pausing and stopping do not. String entry points parse compact formats: "key-times" in
 * PlayAnimation and slash-separated key:value pairs in PlayAnimationWithCustomFormat.
 */
using UnityEngine;
using DragonBones;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class DragonBoneUACHelper : MonoBehaviour
	{
        #region Classes
        /// <summary>
        /// In each entry, parameters hold the clip name at index 0 and a float at index 1: a
        /// progress for GoToAndPlay and a time for PauseAt.
        /// </summary>
        [System.Serializable]
		public class InitProperties
		{
			#region Enums
			public enum PropertiesType
			{
				GoToAndPlay,
				PauseAt,
			}
			#endregion
			public PropertiesType type;
			public string[] parameters;
		}
        #endregion

        #region Properties and Member
        [SerializeField] InitProperties[] initPropertieses = null;
		[SerializeField] UnityArmatureComponent uacComponent = null;
		public System.Action<string> onAnimationPlayed;
		#endregion

		#region Behaviour One Functions
		void Awake ()
		{
			// Falls back to a component on the same GameObject; if none is found, only an error is
			// logged.
			if (uacComponent == null)
			{
				uacComponent = GetComponent<UnityArmatureComponent> ();
			}

			if (uacComponent == null)
			{
				Debug.LogError ("UAC component missing!");
			}
		}

		public void OnEnable ()
		{
			// Runs on every enable, not just the first, so reactivating the object reapplies the
			// initial states.
			for (int i = 0; i < initPropertieses.Length; i++)
			{
				ExecuteTargetProperties (initPropertieses[i]);
			}
		}

		#endregion

		#region RecalLib_Caller
		public void FadeInAnimation (string clipKey, float fadeInTime, int playTimes = 1)
		{

			uacComponent.animation.FadeIn (clipKey,
				fadeInTime,
				playTimes);
			FireAnimationPlayedCallback (clipKey);

		}

		public void PlayAnimation (string key)
		{
			int playingTime = 1;

			// Example: "Idle-3" plays clip Idle three times, and a key without a dash plays once;
			// only the first two dash-separated parts are used.
			var d = key.Split ('-');
			if (d.Length > 1)
			{
				key = d[0];
				playingTime = int.Parse (d[1]);
			}

			// Play methods do nothing until the armature's animation object exists, which
			// IsAnimationInited reports.
			if (uacComponent.animation != null)
			{
				uacComponent.animation.Play (key, playingTime);
				FireAnimationPlayedCallback (key);
			}

		}



		public void PlayAnimationOnce (string key)
		{
			if (uacComponent.animation != null)
			{
				uacComponent.animation.Play (key, 1);
				FireAnimationPlayedCallback (key);
			}

		}

		public void PlayAnimationLoop (string key)
		{
			if (uacComponent.animation != null)
			{
				// A play count of 0 is passed for looping play.
				uacComponent.animation.Play (key, 0);
				FireAnimationPlayedCallback (key);
			}

		}


		/// <summary>
		/// format : key:%key/times:%times
		/// </summary>
		/// <param name="key"></param>
		public void PlayAnimationWithCustomFormat (string key)
		{
			// Example: "key:Win/times:2/isfade:true/fadetime:0.3" fades Win in over 0.3 and plays
			// it twice. Keys match case-insensitively, unknown keys are ignored, and without
			// isfade the clip plays directly; fadeTime stays -1 when not given.
			int times = 1;
			float fadeTime = -1;
			string playKey = string.Empty;
			bool isFade = false;

			var subKeys = key.Split ('/');
			for (int i = 0; i < subKeys.Length; i++)
			{
				var kvp = subKeys[i].Split (':');
				switch (kvp[0].ToLower ())
				{
					case "key":
						playKey = kvp[1];
						break;
					case "times":
						times = int.Parse (kvp[1]);
						break;
					case "fadetime":
						fadeTime = float.Parse (kvp[1]);
						break;
					case "isfade":
						isFade = bool.Parse (kvp[1]);
						break;
				}
			}

			if (uacComponent.animation != null)
			{
				if (isFade)
				{
					// FadeInAnimation raises the played callback itself, so only the direct-play
					// branch calls it here.
					FadeInAnimation (playKey, fadeTime, times);
				}
				else
				{
					uacComponent.animation.Play (playKey, times);
					FireAnimationPlayedCallback (playKey);
				}
			}

		}


		public void StopAnimation ()
		{
			if (uacComponent.animation != null)
			{
				uacComponent.animation.Stop ();
			}

		}
		#endregion

		#region Helper Functions
		public void ExecuteInitProperties (int index)
		{
			ExecuteTargetProperties (initPropertieses[index]);
		}

		public bool IsAnimationInited ()
        {
			return uacComponent.animation != null;
        }

		public float GetClipDuration (string key)
        {
			// Returns 0 with a logged error when the lookup for the key yields null.
			if(uacComponent.animation.animations[key] == null)
            {
				Debug.LogError ("unable to get animation data with key : " + key);
				return 0f;
			}
			return uacComponent.animation.animations[key].duration;
		}
		#endregion

		#region Private Functions
		void ExecuteTargetProperties (InitProperties targetProperties)
		{
			switch (targetProperties.type)
			{
				case InitProperties.PropertiesType.GoToAndPlay:
					if (uacComponent.animation != null)
				{
					uacComponent.animation.GotoAndPlayByProgress (targetProperties.parameters[0],
					float.Parse (targetProperties.parameters[1]));
					// Only GoToAndPlay reports the clip as played; PauseAt raises no callback.
					FireAnimationPlayedCallback (targetProperties.parameters[0]);
				}
				break;
				case InitProperties.PropertiesType.PauseAt:
					if (uacComponent.animation != null)
					{
						uacComponent.animation.GotoAndStopByTime (targetProperties.parameters[0],
						float.Parse (targetProperties.parameters[1]));
					}
					break;

			}
		}

		void FireAnimationPlayedCallback (string key)
        {
			if(onAnimationPlayed != null)
            {
				onAnimationPlayed(key);
            }
        }
		
        #endregion
	}
}
