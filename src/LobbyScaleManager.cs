/*
 * Fits the lobby layout to the main camera's aspect ratio once, at Awake. The first band the ratio
 * reaches is used, from 1.70 and wider down to below 1.50. Narrower bands shrink the top, room and
 * bottom content more, move the room content, place the RightGameMask child and pin the bottom
 * content's world y to -0.95. The widest band only moves the mask and leaves the rest as laid out
 * in the scene.
 */
using UnityEngine;

public class LobbyScaleManager : MonoBehaviour {

	public GameObject topContent;
	public GameObject roomContent;
	public GameObject bottomContent;

	private Transform rightGameMask;
	private float rightGameMaskY;

	void Awake()
	{
		// Aspect is width over height, e.g. 1920x1080 gives 1.78 (first band), 1440x900 gives 1.6
		// (the 1.59 band) and 2048x1536 gives 1.33 (last band).
		float ratio = Camera.main.aspect;
		// roomContent needs a child "Masks" holding "RightGameMask"; if the first is missing, Find
		// returns null and the chained call throws.
		rightGameMask = roomContent.transform.Find("Masks").Find("RightGameMask");
		rightGameMaskY = -0.75f;
		if (ratio >= 1.70) //16 : 9
		{
			rightGameMask.transform.localPosition = new Vector2(3.57f,rightGameMaskY);
		}
		else if(ratio >= 1.66)
		{
			// In this band the room content keeps its scale and only its position changes, while
			// the top and bottom shrink to 0.93.
			topContent.transform.localScale = new Vector3(0.93f,0.93f,1);
			bottomContent.transform.localScale = new Vector2(0.93f,0.93f);
			roomContent.transform.localPosition = new Vector2 (-1.92f, 0.78f);
			rightGameMask.transform.localPosition = new Vector2(3.41f,rightGameMaskY);
			// Only the world y is replaced; x and z are read back from the current position so
			// they stay the same.
			bottomContent.transform.position = new Vector3 (bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
		}
		else if(ratio >= 1.59) // 16 : 10
		{
			topContent.transform.localScale = new Vector3(0.9f,0.9f,1);
			roomContent.transform.localScale = new Vector3(0.9f,0.9f,1);
			bottomContent.transform.localScale = new Vector2(0.9f,0.9f);
			roomContent.transform.localPosition = new Vector2 (-1.85f, 0.67f);
			rightGameMask.transform.localPosition = new Vector2(3.68f,rightGameMaskY);
			bottomContent.transform.position = new Vector3 (bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
		}
		else if(ratio >= 1.50)
		{
			topContent.transform.localScale = new Vector3(0.84f,0.84f,1);
			roomContent.transform.localScale = new Vector3(0.9f,0.9f,1);
			bottomContent.transform.localScale = new Vector2(0.84f,0.84f);
			roomContent.transform.localPosition = new Vector2 (-1.73f, 0.65f);
			rightGameMask.transform.localPosition = new Vector2(3.33f,rightGameMaskY);
			bottomContent.transform.position = new Vector3 (bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
		}
		else //iPad ratio or lower
		{
			// Below 1.50 all three areas get the smallest scale, 0.76, and the room content sits
			// furthest right at x -1.56.
			topContent.transform.localScale = new Vector3(0.76f,0.76f,1);
			roomContent.transform.localScale = new Vector3(0.76f,0.76f,1);
			bottomContent.transform.localScale = new Vector2(0.76f,0.76f);
			bottomContent.transform.position = new Vector3 (bottomContent.transform.position.x, -0.95f, bottomContent.transform.position.z);
			roomContent.transform.localPosition = new Vector2 (-1.56f, 0.59f);
			rightGameMask.transform.localPosition = new Vector2(3.56f,rightGameMaskY);
		}
	}
}
