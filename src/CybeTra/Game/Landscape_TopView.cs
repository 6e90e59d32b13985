/*
 * Connects the top bar's home, menu and more-table buttons to their views when the object wakes.
 * The home and menu clicks also play a button sound, and the menu click starts a button animation
 * that CloseMenuAnimation reverses. FullSelected passes the full-screen request to the scene's
 * GameImpl.
 */
namespace CybeTra.Game
{
    using UnityEngine;
    using UnityEngine.UI;
    using Sound;

    public class Landscape_TopView : MonoBehaviour
    {
        [Header("Button Content")]
        [SerializeField] private GameObject homeButton;
        [SerializeField] private GameObject menuButton;
        [SerializeField] private GameObject moreTableButton;
        
        [SerializeField] private Landscape_MenuView menuView;
        [SerializeField] private Landscape_LeaveView leaveView;
        [SerializeField] private Landscape_MoreTableView moreTableView;
        [SerializeField] private LoadingView loadingView;

        private GameImpl gameImpl;

        /// <summary>
        /// Each serialized button must carry a Button component, or GetComponent returns null and
        /// the AddListener call throws.
        /// </summary>
        private void Awake() {

            // GameImpl is looked up once, so it must already be in the scene when Awake runs;
            // FullSelected relies on this reference.
            gameImpl = FindObjectOfType<GameImpl>();
            homeButton.GetComponent<Button>().onClick.AddListener(HomeSelected);
            menuButton.GetComponent<Button>().onClick.AddListener(MenuSelected);
            moreTableButton.GetComponent<Button>().onClick.AddListener(moreTableView.Show);
        }

        public void HomeSelected() {
            
            leaveView.Show();

            // The sound controller is searched for on every click instead of being cached.
            Baccarat_SfxController audioController = FindObjectOfType<Baccarat_SfxController>();
            audioController.PlayBackBtn();

        }

        public void MenuSelected() {
            menuView.Show();
            menuButton.GetComponent<Animator>().Play("InGameBackRunAnimation");

            Baccarat_SfxController audioController = FindObjectOfType<Baccarat_SfxController>();
            audioController.PlaySettingBtn();

        }

        /// <summary>
        /// Plays the reverse of the clip that MenuSelected starts, returning the menu button to its
        /// resting state.
        /// </summary>
        public void CloseMenuAnimation()
        {
            menuButton.GetComponent<Animator>().Play("InGameBackRewindAnimation");
        }

        public void FullSelected() {
            gameImpl.SetFullScreen();
        }
    }
}
