using UnityEngine;

///<summary>
/// Fish destroys when out of the water.
///</summary>

public class FishDestroyByContact : MonoBehaviour
{
	public FishDestroyByContact ()
	{
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Destroys whatever leaves this trigger, so the trigger area must cover the whole play space.
	/// </summary>
	void OnTriggerExit2D (Collider2D other)
	{
		Destroy (other.gameObject);

	}

}
