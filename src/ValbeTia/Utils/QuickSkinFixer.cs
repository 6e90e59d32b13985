/*
 * Provides in-scene helpers for swapping tk2d art. ChangeSymbol, ScaleSymbol and
 * GetCurrentSymbolAnimation visit the symbol object of each SymbolManager in the scene.
 * ChangeSymbol sets each symbol's animation library and displayed sprite, and ScaleSymbol sets its
 * scale. ChangeSpriteCollection moves every tk2dSprite under targetGO from
 * originalSpriteCollection to newSpriteCollection by sprite name. SwitchSpriteCollection swaps
 * those two fields so the same call runs the reverse move. The animator field is scratch state
 * that each symbol loop overwrites with the last animator it visited.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;

namespace ValbeTia.Utils{
	[ExecuteInEditMode]
	public class QuickSkinFixer : MonoBehaviour {
		public tk2dSpriteAnimation spriteAnimation;

		private tk2dSpriteAnimator animator;

		public float symbolScale = 1;
		public string defaultSpriteName = "1";
		public float symbolDistanceY;
		public bool repositionToggle;
		/// <summary>
		/// Uses the sprite id of the first frame of the clip named defaultSpriteName in the new
		/// library.
		/// </summary>
		public void ChangeSymbol(){
			int clipId;
			if(spriteAnimation.GetClipByName(defaultSpriteName)!=null){
				clipId = spriteAnimation.GetClipByName(defaultSpriteName).frames[0].spriteId;
			}else{
				Debug.LogError("Sprite name not found : "+ defaultSpriteName);
				// Falls back to the animator left by an earlier loop; if no loop has run yet,
				// nothing changes.
				if(animator==null) return;
				clipId = animator.Library.clips[animator.DefaultClipId].frames[0].spriteId;
			}
			SymbolManager[] symbolManagers = FindObjectsOfType<SymbolManager>();
			foreach (SymbolManager manager in symbolManagers)
			{
				animator = manager.GetSymbolObject().GetComponent<tk2dSpriteAnimator>();
				if(animator!=null){
					animator.Library = spriteAnimation;
					// Looks the id up in the collection of the first frame of the default clip, so
					// the id has to exist there.
					animator.Sprite.SetSprite (animator.Library.clips[animator.DefaultClipId].frames[0].spriteCollection, clipId);
				}
			}
		}
		public tk2dSpriteAnimation GetCurrentSymbolAnimation(){
			SymbolManager[] symbolManagers = FindObjectsOfType<SymbolManager>();
			foreach (SymbolManager manager in symbolManagers)
			{
				animator = manager.GetSymbolObject().GetComponent<tk2dSpriteAnimator>();
				if(animator!=null){
					return animator.Library;
				}
			}
			return null;
		}
		public void ScaleSymbol(){
			SymbolManager[] symbolManagers = FindObjectsOfType<SymbolManager>();
			foreach (SymbolManager manager in symbolManagers)
			{
				animator = manager.GetSymbolObject().GetComponent<tk2dSpriteAnimator>();
				if(animator!=null){
					animator.Sprite.scale = Vector3.one*symbolScale;
				}
			}
		}
		[SerializeField]
		public List<GameObject> errorGameObject;
		public GameObject targetGO;
		public tk2dSpriteCollectionData originalSpriteCollection;
		public tk2dSpriteCollectionData newSpriteCollection;
		public void ChangeSpriteCollection(GameObject bottomBar){
			if(targetGO == null || originalSpriteCollection == null || newSpriteCollection == null){
				Debug.LogError("Target Game Object, original sprite collection, and new  sprite collection cannot be null");
				return;
			}
			tk2dSprite sprite = null;
			string spriteName = string.Empty;

			// Recreated on each call, so it lists only this run's failures.
			errorGameObject = new List<GameObject>();
			List<GameObject> childList = GetChildRecursively(targetGO);
			// The target itself is processed after all of its descendants.
			childList.Add(targetGO);
			foreach (GameObject child in childList){
				sprite = child.GetComponent<tk2dSprite>();
				if(sprite != null && sprite.Collection == originalSpriteCollection ){
					spriteName = sprite.CurrentSprite.name;
					sprite.Collection = newSpriteCollection;
					// check error
					if(!sprite.SetSprite(spriteName)){
						sprite.Collection = originalSpriteCollection;
						sprite.SetSprite(spriteName);
						errorGameObject.Add(child);
					}
				} 
			}
		}
		public void SwitchSpriteCollection(){
			tk2dSpriteCollectionData temp = newSpriteCollection;
			newSpriteCollection = originalSpriteCollection;
			originalSpriteCollection = temp;
		}

		/// <summary>
		/// Gets the child recursively.
		/// </summary>
		/// <returns>The child recursively.</returns>
		/// <param name="target">Target.</param>
		private List<GameObject> GetChildRecursively(GameObject target){
			List<GameObject> targetList = new List<GameObject>();
			for (int i = 0; i < target.transform.childCount; i++)
			{
				targetList.Add(target.transform.GetChild(i).gameObject);
				if(target.transform.childCount > 0){
					targetList.AddRange(GetChildRecursively(target.transform.GetChild(i).gameObject));
				}
			}
			return targetList;
		}
	}
}
