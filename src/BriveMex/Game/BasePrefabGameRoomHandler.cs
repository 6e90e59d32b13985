/*
 * Lets an animated thumbnail prefab lend three of its UI parts (frame, thumbnail and info) to
 * another hierarchy and take them back later. The owner calls InsertData first, because the stored
 * scale factor is applied when the frame and thumbnail parts are moved by their Set*Parent calls.
 * ResetAll reverses the moves by returning all three parts under this object's own RectTransform,
 * which is cached in Awake. The remaining virtual methods are empty hooks for subclasses.
 */
using UnityEngine;

namespace BriveMex.Game {
	public class BasePrefabGameRoomHandler : MonoBehaviour
	{
		[Header("Assigned Target UI Reference")]
		[SerializeField] private RectTransform rtFrame;
		[SerializeField] private RectTransform rtThumbnail;
		[SerializeField] private RectTransform rtInfo;

		private RectTransform parent;
		private float scaleFactor;

		//external reference
		protected GameRoom parentGameRoom = null;
		protected GameData assignedGameData = null;

		private void Awake() {
			// Cached so that ResetAll can re-parent the lent parts even after they have been moved
			// out of this object's hierarchy.
			parent = GetComponent<RectTransform>();
		}

		protected virtual void Start() {
		}

		protected virtual void OnDestroy() {
		}

		public virtual void InsertData(GameRoom _room, GameData _data, float _scaleFactor) {
			parentGameRoom = _room;
			assignedGameData = _data;
			scaleFactor = _scaleFactor;
		}

		/// <summary>
		/// Sets the parent for the frame components
		/// </summary>
		/// <param name="_transform">new parent</param>
		public virtual void SetFrameParent(Transform _transform) {
			//assign the parent
			rtFrame.SetParent(_transform, false);
			// Last sibling is drawn last in a UI hierarchy, so the moved part renders above
			// anything already in the target container.
			rtFrame.SetAsLastSibling();

			// Only direct children are scaled, and z stays 1; for example, a scale factor of 0.8
			// gives each child (0.8, 0.8, 1).
			foreach(Transform _t in rtFrame) {
				_t.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
			}
		}

		/// <summary>
		/// To push the parent for the thumbnail components
		/// </summary>
		/// <param name="_transform">new parent</param>
		public virtual void SetThumbnailParent(Transform _transform) {
			//assign the parent
			rtThumbnail.SetParent(_transform, false);
			rtThumbnail.SetAsLastSibling();

			foreach(Transform _t in rtThumbnail) {
				_t.localScale = new Vector3(scaleFactor, scaleFactor, 1f);
			}
		}

		/// <summary>
		/// To push the parent for the info components
		/// </summary>
		/// <param name="_transform">new parent</param>
		public virtual void SetInfoParent(Transform _transform) {
			//assign the parent
			rtInfo.SetParent(_transform, false);
			rtInfo.SetAsLastSibling();
		}

		public float GetScaleFactor() {
			return scaleFactor;
		}

		public virtual void ReassignThumbnailImage(Transform oriThumbnail) {
		}

		public virtual void DetectAndSetGameMode(GameData data) {
		}

		public RectTransform GetParent() {
			return parent;
		}

		public virtual void ResetAll() {
			parentGameRoom = null;
			assignedGameData = null;

			// The parts are moved back under this object so that destroying it also destroys them;
			// they do not stay behind in the owner's containers.
			rtFrame.SetParent(parent.transform, false);
			rtThumbnail.SetParent(parent.transform, false);
			rtInfo.SetParent(parent.transform, false);
		}
	}
}
