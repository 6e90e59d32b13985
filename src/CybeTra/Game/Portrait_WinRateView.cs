// Project class (was missing): the portrait banner of the table's top winner (name, win rate, avatar).
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_WinRateView : MonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private Text nameText;
        [SerializeField] private Text rateText;
        [SerializeField] private RawImage avatarImage;

        public string TopName { get; private set; }
        public float TopRate { get; private set; }

        /// <summary>
        /// rate is a fraction (0.75 shows as 75%).
        /// </summary>
        public void ShowWinRate(string name, float rate, string avatarLink)
        {
            TopName = name;
            TopRate = rate;
            content.SetActive(true);
            nameText.text = name;
            // Rounded to the nearest whole percent: 0.756 gives 75.6 and shows 76%.
            // Mathf.RoundToInt sends an exact half to the even integer, so 0.125 shows 12%.
            rateText.text = Mathf.RoundToInt(rate * 100f) + "%";
            // With an empty link, or an inactive object, no load starts and the previous avatar
            // stays shown.
            if (!string.IsNullOrEmpty(avatarLink) && gameObject.activeInHierarchy)
            {
                StartCoroutine(LoadAvatar(avatarLink));
            }
        }

        /// <summary>
        /// Each call runs its own download. Whichever one finishes last sets the picture, and a
        /// failed one leaves the current texture as it is.
        /// </summary>
        private IEnumerator LoadAvatar(string url)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    avatarImage.texture = www.texture;
                }
            }
        }
    }
}
