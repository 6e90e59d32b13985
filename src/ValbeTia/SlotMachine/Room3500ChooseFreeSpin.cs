/*
 * Shows a free-spin choice panel. Each option button gets a click handler that works only on the
 * first click after the panel is enabled: it greys the other options, lights the chosen option's
 * Flash child and raises SelectFreeSpin with that option's index. Two seconds later it fades the
 * background and plays the Hide animation. OnEnable re-arms the selection and subscribes to the
 * canvas-group interactable event; OnDisable unsubscribes and stops the room's BGM source.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	public class Room3500ChooseFreeSpin : MonoBehaviour
	{
		// choose free spin
		public Image bg;
		public Animator animator;
		[Space(10)]
		public Button[] option;
		public event Action<int> SelectFreeSpin;
		// keep track
		private bool selectEnable;
		// caching
		private Image[] image;
		private GameObject[] flash;
		private CanvasGroup canvasGroup;


        #region MONO BEHAVIOUR
        void Awake()
		{
			// cache
			image = new Image[option.Length];
			flash = new GameObject[option.Length];
			for (int i = 0; i < option.Length; i++)
			{
				image[i] = option[i].GetComponent<Image>(); // normal source
				// Each option needs a child named Flash; without it Find returns null and reading
				// gameObject throws.
				flash[i] = option[i].transform.Find("Flash").gameObject; // there is a flash object in its children
				flash[i].SetActive(false);
			}
		}

		// Use this for initialization
		void Start()
		{
			// add listener this time
			for (int i = 0; i < option.Length; i++)
			{
				int index = i; // cache for local
				// Listeners are added once in Start rather than in OnEnable, so toggling the panel
				// does not duplicate them.
				option[index].onClick.AddListener( () => 
					{
						OnClickSelection(index);
					});
			}
		}

		void OnEnable()
		{
			Reset();
			// register
			SlotMachineEvent.OnSetCanvasGroupInteractable += SetCanvasGroupInteractable;
			// play effect
			CommonFunction.TweenAlpha( bg , 0.0f , 0.7f , 0.45f , 0.0f);
		}

		void OnDisable()
		{
			// unregister
			SlotMachineEvent.OnSetCanvasGroupInteractable -= SetCanvasGroupInteractable;
			ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<ValbeTia.SlotMachine.Sound.Room3500AudioManager>().asBgm.Stop();

		}
		#endregion

        #region CANVAS GROUP
        /// <summary>
        /// Fetches or adds a CanvasGroup on first use, then toggles whether all options accept
        /// input.
        /// </summary>
        public void SetCanvasGroupInteractable( bool interactable )
        {
            if( canvasGroup == null )
            {
                // get canvasgroup
                canvasGroup = GetComponent<CanvasGroup>();
                if( canvasGroup == null )
                {
                    // add it in
                    canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }

            canvasGroup.interactable = interactable;
        }
        #endregion

        #region METHOD
        private void OnClickSelection(int index)
		{
			// re entrancy
			if (!selectEnable)
				return;
				
			// declare
			selectEnable = false;
			ValbeTia.SlotMachine.Sound.GameAudioManager.instance.PlaySfx( ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<ValbeTia.SlotMachine.Sound.Room3500AudioManager>().freeSpinSelectSfx );

			// play effect
			for (int i = 0; i < image.Length; i++)
			{
				// not selected
				if (i != index)
				{
					CommonFunction.TweenColor(image[i], Color.white, Color.gray, 0.5f, 0);
				}
				// selected
				else
				{
					flash[i].SetActive(true);
				}
			}

			// delay effec to hide
			CommonFunction.DelayCall(this, 2.0f, () =>
				{
					// play hide
					CommonFunction.TweenAlpha(bg, 0.7f, 0.0f, 0.45f, 0.0f);
					animator.Play("Hide");
					ValbeTia.SlotMachine.Sound.GameAudioManager.instance.StopAudioSourceSFX();
				});

			// raise event at room 
			if (SelectFreeSpin != null) {
				// The event fires at once, before the delayed two-second hide runs.
				SelectFreeSpin.Invoke (index);
			}
		}

		private void Reset()
		{
			// enable as default
			selectEnable = true;
			// Undoes what a previous selection changed (grey tint, lit flash), so the panel can be
			// shown again.
			for (int i = 0; i < image.Length; i++)
			{
				image[i].color = Color.white;
				flash[i].SetActive(false);
			}
		}
		#endregion

	}
}
