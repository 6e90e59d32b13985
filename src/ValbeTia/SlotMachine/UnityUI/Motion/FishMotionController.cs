/*
 * Holds settings for moving a set of rect transforms within a frame rect. Each frame Update walks
 * the transforms and checks whether each one's local position lies inside the frame's rect, moving
 * on past any that lie outside.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Motion
{
    public class FishMotionController : MonoBehaviour
    {
        [SerializeField] private RectTransform frameRect;

        [SerializeField] private RectTransform[] motionTransforms;

        [SerializeField] private float yAreaSpawnRatio = 0.6f;

        [SerializeField] private float xAreaSpawnRatio = 0.5f;

        [SerializeField] private float movementSpeed = 20.0f;

        [SerializeField] private float maxTiltAngle = 10.0f;

        [SerializeField] private float minChangeTiltInterval = 4.0f;

        [SerializeField] private float maxChangeTiltInterval = 7.0f;

        private void Update()
        {
            for(int i=0; i < motionTransforms.Length; i++)
            {
                var targetTransform = motionTransforms[i];

                // The frame's rect is in its own local space and only the x and y of the position
                // are compared.
                if (frameRect.rect.Contains(targetTransform.localPosition) == false)
                {
                    continue;
                }
            }
        }

        private void ReSpawnTransform(RectTransform targetTransform)
        {
            
        }
    }
}
