using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.MiniGames
{
    public class MiniGameSicBoBallController : MonoBehaviour
    {
        /*
         * AssignResult()
         * This function is used to assign color and number. 
         * It required color code to determine color of the result ball.
         * Parameters: 
         *      int number - number of the ball. It will be display at the middle of ball
         *      int code - color code of the ball. It will be assign color according to "colorSprite" in this script.
         *                 You can add more color code for different ball color by adding more sprite in "colorSprite", 
         *                 modify code in switch-case scope.
         *                 
         */
        public Sprite[] colorSprite;
        public Text numberText;
        public Image ballImage;

        /// <summary>
        /// Code 0 gives sprite 0 with white text and code 1 gives sprite 1 with black text; any
        /// other code falls back to the code 0 look and logs a warning. colorSprite needs at least
        /// two entries for code 1.
        /// </summary>
        public void AssignResult(int number = -1, int code = 0)
        {
            switch (code)
            {
                case 0:
                    this.ballImage.overrideSprite = this.colorSprite[0];
                    this.numberText.color = Color.white;
                    break;
                case 1:
                    this.ballImage.overrideSprite = this.colorSprite[1];
                    this.numberText.color = Color.black;
                    break;
                default:
                    this.ballImage.overrideSprite = this.colorSprite[0];
                    this.numberText.color = Color.white;
                    Debug.LogWarning("Please Assign Correct color code!");
                    break;
            }
            // A number of -1 hides the label and keeps its old text. The code below turns the label
            // back on when a later real number is assigned.
            if (number == -1)
            { 
                this.numberText.gameObject.SetActive(false);
                return;
            }

            this.numberText.gameObject.SetActive(true);
            this.numberText.text = number.ToString();
        }
    }
}
