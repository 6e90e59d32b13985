/*
 * Scrolls blur sprites down on every physics step and wraps each one back to the top with a random
 * image once it passes the bottom, giving a looping reel blur.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
public class ReelBlurEffect : MonoBehaviour
    {

        public float scrollSpeed;
        public GameObject[] blur;
        public Sprite[] blurImage;

        float blurStartPosY = 1.5f;
        float blurEndPosY = -1.57f;

        void FixedUpdate()
        {
            foreach (GameObject blurObject in blur)
            {
                MoveObject(blurObject);
            }
        }

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so any sprite index in blurImage can be
        /// picked.
        /// </summary>
        public void RandomImage()
        {
            foreach (GameObject blurObject in blur)
            {
                blurObject.GetComponent<SpriteRenderer>().sprite = blurImage[Random.Range(0, blurImage.Length)];
            }

        }

        /// <summary>
        /// Moves down by scrollSpeed units per second. At or below -1.57 it jumps up by 3.07, the
        /// span back to 1.5, and keeps any overshoot: y of -1.6 becomes 1.47.
        /// </summary>
        void MoveObject(GameObject go)
        {
            go.transform.localPosition -= new Vector3(0, Time.deltaTime * scrollSpeed, 0.0f);

            if (go.transform.localPosition.y <= blurEndPosY)
            {
                go.transform.localPosition += new Vector3(0, blurStartPosY - blurEndPosY, 0.0f);
                go.GetComponent<SpriteRenderer>().sprite = blurImage[Random.Range(0, blurImage.Length)];
            }
        }
    }
}
