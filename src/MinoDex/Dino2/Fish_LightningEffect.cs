/*
 * Stretches a lightning graphic from the launcher to a target transform. ShotTarget sets the
 * target and flip flag and draws at once. Update redraws every frame while the target exists and
 * hides the effect once it becomes null.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
	public class Fish_LightningEffect : MonoBehaviour {
		public Transform							launcherTransform;
		public RectTransform						lightningTransform;
		private Transform                           targetTransform;
		private Canvas 								parentCanvas;
		private bool flipC = false;
		void Awake()
		{
			parentCanvas = GetComponentInParent<Canvas>();
		}

		// Use this for initialization
		void Start () 
		{
			// Starts hidden until ShotTarget supplies a target.
			this.gameObject.SetActive(false);
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(targetTransform != null) {
				UpdateLightningEffect();
			}
			else{
				this.gameObject.SetActive(false);
			}
		}
		
		public void ShotTarget(Transform target, bool flip) 
		{
			targetTransform = target;
			flipC = flip;
			if(targetTransform != null) {
				UpdateLightningEffect();
			}
			else{
				this.gameObject.SetActive(false);
			}
		}
		
		private void UpdateLightningEffect()
		{
			this.gameObject.SetActive(true);
			this.gameObject.transform.position = launcherTransform.position;
			if (!flipC) {
				Vector2 diff = targetTransform.position -  launcherTransform.position;
				// Atan2 measures from the +x axis, and subtracting 90 turns the graphic's up axis
				// toward the target. A target straight to the right, diff (1,0), gives -90
				// degrees; the flipped branch subtracts another 180.
				this.gameObject.transform.eulerAngles = new Vector3 (0f, 0f, Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg - 90);
				// Length is the world distance divided by the canvas y scale, giving canvas units,
				// then scaled by 0.85. Distance 2 at scale 0.01 gives 200, then 170.
				lightningTransform.sizeDelta = new Vector2 (lightningTransform.sizeDelta.x, diff.magnitude / parentCanvas.transform.localScale.y * 0.85f);
			} else {
				Vector2 diff = targetTransform.position -  launcherTransform.position;
				this.gameObject.transform.eulerAngles = new Vector3 (0f, 0f, Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg - 90 - 180);
				lightningTransform.sizeDelta = new Vector2 (lightningTransform.sizeDelta.x, diff.magnitude / parentCanvas.transform.localScale.y * 0.85f);
			}
		}
	}
}
