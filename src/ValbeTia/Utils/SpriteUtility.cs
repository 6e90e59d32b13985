/*
 * Changes only the alpha of a tk2dSprite, SpriteRenderer or UI Image and keeps its RGB. A zero
 * time applies it at once, and any other time tweens it with LeanTween. Each overload returns this
 * so calls can be chained.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils{
	public class SpriteUtility{
		private System.Action action;
		public SpriteUtility SetTransparency(tk2dSprite sprite,float toTransparency,float transitionTime=0,System.Action onCompleteAction=null){
			Color c = new Color(sprite.color.r,sprite.color.g,sprite.color.b,toTransparency);
			// With a zero time the callback runs synchronously before returning. Otherwise it runs
			// when the tween completes.
			if(transitionTime == 0){
				sprite.color = c;
				if(onCompleteAction!=null)onCompleteAction();
			}else{
				// Tweens the full colour from its current value, bound to the sprite's GameObject.
				LeanTween.value(sprite.gameObject,sprite.color,c,transitionTime)
				.setOnUpdate((Color val)=>{ sprite.color = val;})
				.setOnComplete(onCompleteAction);
			}
			return this;
		}
		public SpriteUtility SetTransparency(SpriteRenderer sprite,float toTransparency,float transitionTime=0,System.Action onCompleteAction=null){
			Color c = new Color(sprite.color.r,sprite.color.g,sprite.color.b,toTransparency);
			if(transitionTime == 0){
				sprite.color = c;
				if(onCompleteAction!=null)onCompleteAction();
			}else{
				LeanTween.value(sprite.gameObject,sprite.color,c,transitionTime)
				.setOnUpdate((Color val)=>{ sprite.color = val;})
				.setOnComplete(onCompleteAction);
			}		
			return this;
		}
		public SpriteUtility SetTransparency(Image sprite,float toTransparency,float transitionTime=0,System.Action onCompleteAction=null){
			Color c = new Color(sprite.color.r,sprite.color.g,sprite.color.b,toTransparency);
			if(transitionTime == 0){
				sprite.color = c;
				if(onCompleteAction!=null)onCompleteAction();
			}else{
				LeanTween.value(sprite.gameObject,sprite.color,c,transitionTime)
				.setOnUpdate((Color val)=>{ sprite.color = val;})
				.setOnComplete(onCompleteAction);
			}		
			return this;
		}
	}
}
