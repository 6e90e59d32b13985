/*
 * Forwards an animation's end notification to the bonus manager's WonTheBonusGame.
 */
using UnityEngine;

public class MuseEndAnimation : MonoBehaviour
{
	public SM_Room204BonusManager bonusManager;

	public void NotifyEndAnimation()
	{
		Debug.Log("end of animation..");
		bonusManager.WonTheBonusGame ();
	}
	
}
