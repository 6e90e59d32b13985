/*
 * Draws a UI lightning bolt from the launcher to a target. ShotTarget stores the target and flip
 * flag and places the bolt at once. Update then re-aims it every frame while a target exists and
 * hides the object once the target is null. Start hides it until the first shot.
 */
using UnityEngine;

namespace MinoDex.MicroFish 
{
	public class Fish_LightningEffect : MonoBehaviour 
	{
		public Transform launcherTransform;

		public RectTransform lightningTransform;

		private Transform targetTransform;

		private Canvas parentCanvas;

		private bool flipC;

		void Awake()
		{
			// The canvas scale converts world distance into canvas units for the bolt's length.
			parentCanvas = GetComponentInParent<Canvas>();
		}

		void Start()
		{
			gameObject.SetActive (false);
		}

		void Update()
		{
			if (targetTransform != null) {
				UpdateLightningEffect ();
			} else {
				gameObject.SetActive (false);
			}			
		}

		public void ShotTarget(Transform target, bool flip)
		{
			targetTransform = target;
			flipC = flip;

			if (targetTransform != null) {
				UpdateLightningEffect ();
			} else {
				gameObject.SetActive (false);
			}
		}

		void UpdateLightningEffect()
		{
			gameObject.SetActive (true);

			gameObject.transform.position = launcherTransform.position;

			if (!flipC) {
				Vector2 dir = targetTransform.position - launcherTransform.position;


				// Atan2 gives the angle from the +x axis, and subtracting 90 turns local up toward
				// the target; a target straight right, dir (1,0), gives -90.
				gameObject.transform.eulerAngles = new Vector3 (0f, 0f, Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg - 90f);

				// World distance divided by the canvas y scale, then shortened to 85%: distance
				// 200 at scale 2 gives 85.
				lightningTransform.sizeDelta = new Vector2 (lightningTransform.sizeDelta.x, dir.magnitude / parentCanvas.transform.localScale.y * 0.85f);
			} else {
				Vector2 dir = targetTransform.position - launcherTransform.position;
			
				// The extra 180 points local down at the target instead of local up.
				gameObject.transform.eulerAngles = new Vector3 (0f, 0f, Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg - 90f - 180f);
				lightningTransform.sizeDelta = new Vector2 (lightningTransform.sizeDelta.x, dir.magnitude / parentCanvas.transform.localScale.y * 0.85f);
			}
		}
	}
}
