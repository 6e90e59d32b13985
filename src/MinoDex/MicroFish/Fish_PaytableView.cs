// Joined from MinoDex.Fish4.Fish_PaytableView (the family copy of the shared fish framework), namespace changed to MinoDex.MicroFish.
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    /// <summary>
    /// Shows a paged info panel. Awake wires every next button to NextContent and every exit button
    /// to HidePaytable, so each button object needs a Button component. ShowPaytable activates the
    /// panel with only page 0 visible. NextContent hides every page before showing the new one.
    /// </summary>
    public class Fish_PaytableView : MonoBehaviour
    {
		#region SF
		
		[SerializeField]
		private GameObject[] content;
		[SerializeField]
		private GameObject[] nextButton;
		[SerializeField]
		private GameObject[] exitButton;
		
		#endregion SF

        #region Private member
        private int page;
		#endregion Private member

        #region Public method

        private void Awake()
		{
			foreach(var button in nextButton)
			{
				button.GetComponent<Button>().onClick.AddListener(NextContent);
			}
			
			foreach(var button in exitButton)
			{
				button.GetComponent<Button>().onClick.AddListener(HidePaytable);
			}
		}
		
		public void ShowPaytable()
		{
			this.gameObject.SetActive(true);
			foreach(var obj in content)
			{
				obj.SetActive(false);
			}
			page = 0;
			content[page].SetActive(true);
		}
		
		public void HidePaytable()
		{
			this.gameObject.SetActive(false);
		}

		public void NextContent()
		{
			page++;
			
			// The page wraps after 1, so only content[0] and content[1] are reached. From page 1,
			// the increment gives 2, which resets to 0.
			if(page > 1)
			{
				page = 0;
			}
			
			foreach(var obj in content)
			{
				obj.SetActive(false);
			}
			
			content[page].SetActive(true);
		}
        #endregion Public method
    }
}
