/*
 * Lets the player catch a Room 201 fish by clicking it. Unless the bonus manager has item presses
 * disabled, the fish's 2D physics stops, the manager is told of the catch, and the fish grows to
 * 1.5 times its size over half a second and is then destroyed.
 */
using UnityEngine;

///<summary>
/// Fish behaviour. When clicked, "catch" the fish. 
///</summary>

namespace ValbeTia.SlotMachine.Room201LuckyAngler
{
	public class Fish : MonoBehaviour
	{
		private SM_Room201BonusManager bonusManager;

		void Start()
		{
			bonusManager = FindObjectOfType<SM_Room201BonusManager>();
		}

		void OnMouseDown()
		{
			CaughtThisFish ();
		}

		void CaughtThisFish()
		{
			if (bonusManager.itemPressDisable) {
				return;
			}

			Rigidbody2D rb2 = GetComponent<Rigidbody2D>();
			rb2.angularVelocity = 0F;
			rb2.Sleep ();
		
			bonusManager.CatchAFish();

			Vector3 bigger = new Vector3(transform.localScale.x * 1.5f, transform.localScale.y * 1.5f, transform.localScale.z * 1.5f);
			LeanTween.scale (gameObject, bigger, 0.5f).setOnComplete (() => {
				Destroy (gameObject);
			});

		}
	}
}
