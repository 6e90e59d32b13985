/*
 * Writes the player's name and credit into Text components on two serialized objects; UpdateInfo
 * changes only the credit.
 */
using UnityEngine;

namespace MinoDex.Dino
{
	public class Dino_LobbyInfoView : MonoBehaviour {
        [SerializeField] GameObject usernameObj = null;
        [SerializeField] GameObject creditObj = null;

		public void ShowInfo(string username, double credit) {
			usernameObj.GetComponent<UnityEngine.UI.Text>().text = username;
            // Uses default double formatting, with no digit grouping, unlike the grouped format in
            // Dino_UserInfoView.
            creditObj.GetComponent<UnityEngine.UI.Text>().text = credit.ToString();
		}
        
		public void UpdateInfo(double credit) {
            creditObj.GetComponent<UnityEngine.UI.Text>().text = credit.ToString();
		}
	}
}
