/*
 * Flips the assigned objects: StartFlip squashes each one's X scale to 0 over waitTime, waits that
 * long, then tweens them back to full scale with a cubic ease-out, while PlayWhip and StopWhip
 * start or freeze the whip armature animation at frame 0.
 */
using UnityEngine;
using System.Collections;

namespace ValbeTia.SlotMachine.Game
{
    public class Room6300EnterFreeSpinTransition : MonoBehaviour {

		public GameObject[] objects;
		public DragonBones.UnityArmatureComponent whip;
		public float waitTime=0.4f;

		void Start () {
        
		}

		void OnEnable(){
		}

		public void StartFlip(){
			StartCoroutine(Flip());
		}

		public void PlayWhip(){
			whip.animation.GotoAndPlayByFrame ("zorro_whip_animation", 0, 1);
		}
		public void StopWhip(){
			whip.animation.GotoAndStopByFrame ("zorro_whip_animation", 0);
		}

		IEnumerator Flip(){
			for (int i = 0; i < objects.Length; i++) {
				LeanTween.scale(objects[i],new Vector3(0,1,1),waitTime);
			}
			yield return new WaitForSeconds(waitTime);
			for (int i = 0; i < objects.Length; i++) {
				LeanTween.scale(objects[i],new Vector3(1,1,1),waitTime).setEase(LeanTweenType.easeOutCubic);
			}
		}
	}
}
