/*
 * Plays the Animator state named clipName on this object whenever PopUpManagerV2 raises a popup
 * event that matches eventMode, eventType and isPlay. It listens only while the component is
 * enabled.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.Utils{
	public class PopupPlayAnimation : MonoBehaviour {
		
		private Animator _animator;
		private Animator animator{
			get{
				if(_animator == null){
					_animator = gameObject.GetComponent<Animator>();
				}
				return _animator;
			}
		}
		[Space(10)]
		public string clipName;
		[Header("Condition")]
		public EventMode eventMode;
		public enum EventMode{
			Normal,
			FreeSpin,
			Bonus,
			Jackpot,
			Respin
		}
		public PopupEvent eventType;
		public bool isPlay;


		void OnEnable(){
			PopUpManagerV2.OnPopupEvent += PopupCallBack;
		}
		void OnDisable(){
			PopUpManagerV2.OnPopupEvent -= PopupCallBack;
		}

		/// <summary>
		/// The mode arrives as an int and is cast by position, so 0 is Normal and 4 is Respin.
		/// </summary>
		private void PopupCallBack(int eventMode,PopupEvent eventType,bool isPlay){
			if((EventMode)eventMode == this.eventMode && this.eventType == eventType && this.isPlay == isPlay){
				animator.Play(clipName);
			}
		}
	}
}
