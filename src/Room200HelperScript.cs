/*
 * Forwards a rocket-launch event to the Room 200 bonus manager, which is looked up once in Awake.
 */
using UnityEngine;

public class Room200HelperScript : MonoBehaviour {

	private SM_Room200BonusManager	bonusManager;

	private void Awake ()
	{
		bonusManager	= FindObjectOfType<SM_Room200BonusManager> ();
	}

	public void OnRocketLaunched ()
	{
		bonusManager.OnRocketExplodes ();
	}
}
