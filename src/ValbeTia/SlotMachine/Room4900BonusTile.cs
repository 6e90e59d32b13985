/*
 * Handles one tappable tile on a bonus pick screen. Reveal hides the button face, plays the
 * Animator state named after the tile's row type, shows the given sprite and disables input. Reset
 * restores the face and input, and Lock only disables input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine
{
    public class Room4900BonusTile : MonoBehaviour
    {
        /// <summary>
        /// Member names must match Animator state names, because Reveal plays the state by
        /// ToString().
        /// </summary>
        private enum AnimationType
        {
            top,
            mid,
            bottom
        }

        [SerializeField] private GameObject content;
        [SerializeField] private Button button;
        
        [SerializeField] private AnimationType animType;

        private Animator animator;

        public Button TileButton
        {
            get { return button; }
        }
        
        private void Awake()
        {
            this.animator = GetComponent<Animator>();
        }

        public void Reveal(Sprite sprite)
        {
            button.image.CrossFadeAlpha(0f, .01f, true);
            this.animator.Play(this.animType.ToString());
            content.GetComponent<Image>().sprite = sprite;
            button.interactable = false;
        }

        public void Reset()
        {
            button.image.CrossFadeAlpha(1f, .01f, true);
            button.interactable = true;
        }

        public void Lock()
        {
            button.interactable = false;
        }
    }
}
