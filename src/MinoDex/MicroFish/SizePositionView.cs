/*
 * Resizes this RectTransform to follow the screen's aspect ratio. Start and FixedUpdate compute
 * width divided by height, rounded to two decimals, and pass it to setScreenSize. Below a ratio of
 * 2.1 the size stays 1280x720; from 2.1 up, both sides scale by ratio/2.1, and ratios from 2.1 to
 * 2.2 also take 150 off the width. FixedUpdate resizes only when the rounded ratio changes.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class SizePositionView : MonoBehaviour
    {
        private float defaultRatio;
        private RectTransform currentTransform;
        
        void Start()
        {
            currentTransform = GetComponent<RectTransform>();
            // For example, 2340x1080 gives 2.1666..., which rounds to 2.17.
            float ratio = Mathf.Round(((float) Screen.width / Screen.height) * 100)/100;
            Debug.Log(Screen.height + " / " + Screen.width);
            defaultRatio = ratio;
            
            if (ratio >= 2.1 && ratio <= 2.2)
            {
                setScreenSize(defaultRatio,true);
            }
            else
            {
                setScreenSize(defaultRatio,false);
            }
        }
        
        void FixedUpdate()
        {
            float ratio = Mathf.Round(((float) Screen.width / Screen.height) * 100)/100;

            // Comparing rounded values avoids resizing on tiny float differences.
            if (defaultRatio != ratio)
            {
                defaultRatio = ratio;
                if (ratio >= 2.1 && ratio <= 2.2)
                {
                    setScreenSize(defaultRatio,true);
                }
                else
                {
                    setScreenSize(defaultRatio,false);
                }
            }
        }
        
        private void setScreenSize(double defaultRatio, bool newType = false)
        {
            int currX = 0;
            int currY = 0;
            Debug.Log(defaultRatio);
            // Tracing 2.17: ratioNum is about 1.033, giving 1322x744, and with newType the width
            // becomes 1172.
            double ratioNum = defaultRatio / 2.1;
            Debug.Log(ratioNum);
            if (ratioNum < 1)
            {
                currentTransform.sizeDelta = new Vector2(1280f,720f);
            }
            else
            {
                currX = (int)(1280 * ratioNum);
                currY = (int)(720 * ratioNum);
                Debug.Log(currX);
                if (newType)
                {
                    currentTransform.sizeDelta = new Vector2(currX - 150, currY);
                }
                else
                {
                    currentTransform.sizeDelta = new Vector2(currX, currY);
                }
            }
        }
    }
}
