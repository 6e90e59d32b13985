/*
 * Animates one reel of a loading indicator. Awake records the reel's resting local position and
 * fills its boxes with sprites. Each physics step then either pushes the rigidbody upward under
 * light drag while looping, or raises the drag step by step and, once it reaches 2, tweens the
 * reel to one of two resting heights. A reel that climbs to the top height is snapped back to the
 * resting height, so the motion wraps around.
 */
using UnityEngine;
using System;


public class LoadingIndicatorReelHandler : MonoBehaviour 
{
	public Vector3 velocity;
	public bool isLooping = false;
	public GameObject[] Reel;
	public Sprite[] fruitSprites;
	public bool isLeanTweenEnable = false;

	private Vector3 defaultLocalPosition;
	float time;

	float fallForce;
	/// <summary>
	/// Drag applied while the reel is looping.
	/// </summary>
	float frictionValue = 0.4f;
	/// <summary>
	/// Height above the resting position at which the reel wraps back down; it is also the target
	/// of the upward tweens.
	/// </summary>
	float cameraMovementDelta = 0.92f;

	void Awake () 
	{
		defaultLocalPosition = this.gameObject.transform.localPosition;
		RandomizeReelBox ();
	}
	
	void Start () 
	{
	}
	
	void FixedUpdate () 
	{
		velocity = GetComponent<Rigidbody> ().velocity;
		
		if (this.isLeanTweenEnable) 
		{
			if(this.isLooping) 
			{
				GetComponent<Rigidbody> ().drag = frictionValue;
				GetComponent<Rigidbody> ().AddForce (Vector3.up * 1.5f);
			}
			else
			{
				// Drag grows by 0.01 each fixed step, so starting from a looping drag of 0.4 it
				// takes about 160 steps to reach 2 before the final tween starts.
				if (GetComponent<Rigidbody> ().drag < 2) 
				{
					GetComponent<Rigidbody> ().drag += 0.01f;
				} 
				else 
				{
					if (this.gameObject.transform.localPosition.y >= -0.61) 
					{
						LeanTween.moveLocalY (this.gameObject, defaultLocalPosition.y + cameraMovementDelta, 2);
					} 
					else 
					{
						LeanTween.moveLocalY (this.gameObject, defaultLocalPosition.y, 1);
					}

					// Cleared so the settling tween is started only once.
					this.isLeanTweenEnable = false;
				}
			}
		}

		if (this.gameObject.transform.localPosition.y >= (defaultLocalPosition.y + cameraMovementDelta)) 
		{
			this.gameObject.transform.localPosition = new Vector3 (this.gameObject.transform.localPosition.x ,defaultLocalPosition.y , 0f);
		}
	}

	public void Activate()
	{
		LeanTween.moveLocalY (this.gameObject, defaultLocalPosition.y + cameraMovementDelta, 0.2f).setLoopClamp().setRepeat(3);
	}
	
	private void RealReelSpin() 
	{
		
	}
	
	public void DeActivate()
	{
		this.isLooping = false;
	}
	
	public void RandomizeReelBox()
	{
		// Fills the first half of the reel with fruit sprites and mirrors each one into the second
		// half. Random.Range(1,5) on ints yields 1 to 4, so sprite 0 goes only to Reel[4]. With 10
		// boxes, box i pairs with box i+5, then Reel[4] is overwritten. Reel needs at least 5
		// entries and fruitSprites at least 5.
		for (int i = 0; i < Reel.Length/2; i++) 
		{
			var fruitIneedForThisBox = UnityEngine.Random.Range(1,5);
			Reel[i].GetComponent<SpriteRenderer>().sprite = fruitSprites[fruitIneedForThisBox];
			Reel[i + Reel.Length / 2].GetComponent<SpriteRenderer>().sprite = fruitSprites[fruitIneedForThisBox];
		}
		Reel[4].GetComponent<SpriteRenderer>().sprite = fruitSprites[0];

	}	
}
