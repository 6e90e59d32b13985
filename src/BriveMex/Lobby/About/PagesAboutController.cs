/*
 * Pages through the About contents one at a time. Start hides every page except the first by
 * scaling it to zero. The next and previous buttons shrink the current page and move the index
 * with wrap-around. The new page grows back once the shrink tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Lobby.About
{
public class PagesAboutController : BaseLobbyAboutController
{
	[Space(10.0f)]
	[Header("Child UI element")]
	[SerializeField]
	private Button btnNext;
	[SerializeField]
	private Button btnPrevious;

	private int currentContentPage;

	[Header("Font Type")]
	[SerializeField]
	private Font[] fontType;

	/// <summary>
	/// Initialize setting
	/// </summary>
	protected override void Start()
	{
		base.Start();

		if (btnPrevious != null)
		{
			btnPrevious.onClick.AddListener(() => ButtonClicked(-1));
		}

		if (btnNext != null)
		{
			btnNext.onClick.AddListener(() => ButtonClicked(1));
		}

		// Starts at 1 so that page 0, matching currentContentPage's default of zero, stays visible
		// as the first page.
		for (int i = 1; i < aboutContent.Length; i++)
		{
			aboutContent[i].transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// Remove all button listener
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (btnPrevious != null)
		{
			btnPrevious.onClick.RemoveAllListeners();
		}

		if (btnNext != null)
		{
			btnNext.onClick.RemoveAllListeners();
		}
	}

	/// <summary>
	/// Trigger when button next or previous is clicked
	/// </summary>
	/// <param name="_direction"></param>
	private void ButtonClicked(int _direction)
	{
		// The shrink targets the old page, but ShowAboutDetails runs only after the tween ends. By
		// then the index below has already moved, so it grows the new page.
		LeanTween.scale(aboutContent[currentContentPage], new Vector3(0.0f, 0.0f, 0.0f), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowAboutDetails);

		currentContentPage += _direction;
		// Wraps both ways: with three pages, previous from 0 gives -1 and becomes 2, and next from
		// 2 gives 3 and becomes 0.
		if (currentContentPage < 0)
		{
			currentContentPage = aboutContent.Length - 1;
		}
		else if (currentContentPage > (aboutContent.Length - 1))
		{
			currentContentPage = 0;
		}
	}

	/// <summary>
	/// Tweening for showing current content
	/// </summary>
	private void ShowAboutDetails()
	{
		LeanTween.scale(aboutContent[currentContentPage], new Vector3(1.0f, 1.0f, 1.0f), 0.1f).setEase(LeanTweenType.easeOutBounce);
	}
}
}
