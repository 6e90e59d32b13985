/*
 * Fades a CanvasGroup out once no pointer has been held on any listed button for hideTime seconds,
 * and shows topLayer when the fade ends. Start adds PointerDown and PointerUp entries to each
 * EventTrigger, and these keep numButtonClick as a count of held presses. Update only advances the
 * idle timer while that count is zero, and every press resets it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MinoDex.Dino2
{
	public class HideUiController : MonoBehaviour
	{
		[SerializeField] CanvasGroup uiGroup;
		[SerializeField] EventTrigger [] button;
		[SerializeField] GameObject topLayer;

		[SerializeField]int numButtonClick;
		float curTime;
		[SerializeField]float hideTime = 5.0f;

		void Start()
		{
			numButtonClick = 0;
			curTime = 0;

			EventTrigger.Entry up = new EventTrigger.Entry();
			up.eventID = EventTriggerType.PointerUp;
			up.callback.AddListener( ( data ) => { ButtonUp(( PointerEventData)data ); } );
			EventTrigger.Entry down = new EventTrigger.Entry();
			down.eventID = EventTriggerType.PointerDown;
			down.callback.AddListener( ( data ) => { ButtonDown(( PointerEventData)data ); } );

			for( int i = 0; i < button.Length; ++i )
			{
				button[ i ].triggers.Add(down);
				button[ i ].triggers.Add(up);
			}
		}

		void Update()
		{
			if( numButtonClick <= 0 )
			{
				curTime += Time.deltaTime;
				if( curTime >= hideTime )
				{
					curTime = 0.0f;
					// The fade only starts from a near-fully visible UI, so a UI that is already
					// hidden is not faded again each time the timer expires.
					if( uiGroup.alpha >= 0.9f )
					{
						LeanTween.value(gameObject, 1.0f, 0.0f, 0.2f).setOnUpdate(
							( float value )=>
							{
								uiGroup.alpha = value;
							}).setOnComplete(
							()=>
							{
								topLayer.SetActive( true );
							});				
					}
				}
			}
		}
		private void ButtonDown( PointerEventData data)
		{
			// Alpha at exactly zero means fully hidden, so the UI tweens back in; a partly faded
			// UI snaps straight to full alpha.
			if( numButtonClick <= 0 && uiGroup.alpha <= 0.0f )
			{
				LeanTween.value(gameObject, 0.0f, 1.0f, 0.2f).setOnUpdate(
					( float value )=>
					{
						uiGroup.alpha = value;
					}).setOnComplete(
					()=>
					{
						topLayer.SetActive( false );
					});
			}
			else if( numButtonClick <= 0 && uiGroup.alpha < 1.0f )
			{
				uiGroup.alpha = 1.0f;
				topLayer.SetActive( false );
			}
				
			curTime = 0.0f;
			numButtonClick++;
		}
		private void ButtonUp( PointerEventData data)
		{
			// No lower bound is applied, so a PointerUp without a matching PointerDown drives the
			// count below zero.
			numButtonClick--;
		}
	}	
}
