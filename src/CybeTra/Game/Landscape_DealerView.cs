/*
 * Drives a DragonBones dealer armature through an idle loop, a tap reaction and one clip per game
 * event. Awake registers the tap handler and a listener for the armature's complete event, and
 * every completed clip returns the dealer to a freshly chosen idle. The inAnimate flag is shared
 * by the tap handler and that listener, and it blocks further taps until the current clip
 * completes. Each public Show method picks a clip from a small name array and fades it in on the
 * same layer and group as the running one.
 */
using DragonBones;
using UnityEngine;
using UnityEngine.UI;


namespace CybeTra.Game 
{
	public class Landscape_DealerView : MonoBehaviour 
	{
        #region UI

        public GameObject dealerBtn;

		public UnityArmatureComponent dealerAnimation;

		#endregion

		#region Variables

		private bool inAnimate;

		#endregion

		#region Builtin

		private void Awake()
		{
			dealerBtn.GetComponent<Button>().onClick.AddListener(DealerSelected);
			dealerAnimation.AddDBEventListener("complete", Check);
		}

        /// <summary>
        /// Runs after any clip completes, whether it came from a tap, an event or idle, so the idle
        /// loop restarts itself with a new random pick and taps are accepted again.
        /// </summary>
        private void Check(string e, EventObject eventObject)
        {
			inAnimate = false;
			ShowIdle();
        }

        private void Start() => ShowIdle();

		#endregion

		#region Private Functions

		private void DealerSelected()
        {
            // Only taps set inAnimate, so an event clip started by a Show method does not block a
            // tap, and the tap clip then replaces it.
            if (!inAnimate)
            {
				string[] animationArray = new string[2] { "dealer_shy_tapping", "dealer_move_hair" };
				string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
				dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
				inAnimate = true;
            }
        }

		private void ShowIdle()
		{
			string[] animationArray = new string[6] { "dealer_idle", "dealer_idle_eye_blink", "dealer_idle_smile", "dealer_idle_smile_eye_blink", "dealer_idle_looking_left", "dealer_idle_looking_right" };
			// Random.Range with int bounds excludes the upper bound, so random is 0 or 1. Half the
			// time the plain idle plays; otherwise all six names, plain idle included, are equally
			// likely. That gives plain idle 7/12 of picks and each other name 1/12.
			int random = UnityEngine.Random.Range(0, 2);
			int random2 = UnityEngine.Random.Range(0, animationArray.Length);
			string animation = string.Empty;
			if (random == 0)
			{
				animation = animationArray[0];
			}
			else
			{
				animation = animationArray[random2];
			}
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowStart()
		{
			string[] animationArray = new string[2] { "dealer_wink", "dealer_smile" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowBankerWin()
		{
			string[] animationArray = new string[1] { "dealer_banker_win" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowPlayerWin()
		{
			string[] animationArray = new string[1] { "dealer_player_win" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowTieWin()
		{
			string[] animationArray = new string[1] { "dealer_tie" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowShy()
		{
			string[] animationArray = new string[1] { "dealer_shy_tapping" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowAngry()
		{
			string[] animationArray = new string[1] { "dealer_angry_tapping" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowSurprise()
		{
			string[] animationArray = new string[1] { "dealer_surprise_tapping" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}

		public void ShowThreeCardsBankerWin()
		{
			// Random.Range(0, 2) picks either name with equal chance, while the single-name arrays
			// above always yield index 0.
			string[] animationArray = new string[2] { "dealer_3rd_card_animation_right_win", "dealer_3rd_card_animation_left_lose" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}
		
		public void ShowThreeCardsPlayerWin()
		{
			string[] animationArray = new string[2] { "dealer_3rd_card_animation_right_lose", "dealer_3rd_card_animation_left_win" };
			string animation = animationArray[UnityEngine.Random.Range(0, animationArray.Length)];
			dealerAnimation.animation.FadeIn(animation, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
		}
    
		#endregion
	}
}
