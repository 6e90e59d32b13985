/*
 * Spins a lobby globe about its local y axis until a spot is chosen. It then tweens the globe over
 * half a second to the stored angle for that spot and leaves it there, since nothing here turns
 * selfRotate back on.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public class Dino_Lobby_EarthBehavior : MonoBehaviour
    {
        public float[] positionY;
        public float rotateSpeed = 10f;

        private bool selfRotate = true;
        
        private void Start()
        {
            // Starts at a random angle between -360 and 0 degrees.
            gameObject.transform.localRotation = Quaternion.Euler(0f, Random.Range(-360f, 0f), 0f);
        }

        private void Update()
        {
            if(selfRotate)
            {
                Vector3 newEulerAngle = gameObject.transform.localRotation.eulerAngles - new Vector3(0f, rotateSpeed * Time.deltaTime, 0f);
                if(newEulerAngle.y <= -360f)
                {
                    newEulerAngle += new Vector3(0f, 360f, 0f);
                }

                gameObject.transform.localRotation = Quaternion.Euler(newEulerAngle);
            }
        }

        public void RotateToSpot(int index)
        {
            selfRotate = false;

            float fromAngle = gameObject.transform.localRotation.eulerAngles.y;
            // index must be within positionY.
            float toAngle = positionY[index];
            // Picks the shorter way round. For example, going from 350 to 10 the gap is 340, so
            // toAngle becomes 370 and the globe turns 20 degrees forward instead of 340 back.
            if(Mathf.Abs(toAngle - fromAngle) > 180f)
            {
                if(toAngle > fromAngle)
                {
                    toAngle -= 360f;
                }
                else
                {
                    toAngle += 360f;
                }
            }
            LeanTween.value(gameObject, 0f, 1f, 0.5f).setEase(LeanTweenType.easeOutSine)
            .setOnUpdate((float t) =>
            {
                gameObject.transform.localRotation = Quaternion.Euler(0f, fromAngle + (toAngle - fromAngle) * t, 0f);
            })
            .setOnComplete(() =>
            {
                gameObject.transform.localRotation = Quaternion.Euler(0f, toAngle, 0f);
            });
        }
    }
}
