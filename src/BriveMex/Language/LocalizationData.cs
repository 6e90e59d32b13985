/*
 * JSON shape of one locale's strings as read with JsonUtility: its locale id and a list of
 * key–value items.
 */
namespace BriveMex.Language
{
	[System.Serializable]
	public class LocalizationData
	{

		public string localeId;
		public LocalizationItem[] items;
	}

	[System.Serializable]
	public class LocalizationItem
	{
		public string key;
		public string value;
	}
}
