// Project class (was missing): the portrait top bar: player name and balance, back button, and the turn back to landscape.
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_TopView : MonoBehaviour
    {
        [SerializeField] private Text nameText;
        [SerializeField] private Text balanceText;
        [SerializeField] private GameObject backButton;
        [SerializeField] private Portrait_LeaveView leaveView;

        public double Balance { get; private set; }

        private void Awake()
        {
            backButton.GetComponent<Button>().onClick.AddListener(leaveView.Show);
        }

        public void InsertInfo(string username, double credit)
        {
            nameText.text = username;
            UpdateBalance(credit);
        }

        public void UpdateBalance(double credit)
        {
            Balance = credit;
            balanceText.text = AmtDisplayCalculation.SplitAmount(credit);
        }

        /// <summary>
        /// Puts the screen back in landscape (the host lobby is landscape only).
        /// </summary>
        public void SwitchResolution()
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }
}
