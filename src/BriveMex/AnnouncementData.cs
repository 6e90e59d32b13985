/*
 * Parses a JSON string into a list of announcement records. Each record holds an id, a link, a
 * button function type and parameter, and per-locale arrays of image URLs, descriptions and
 * titles. CreateAnnouncement walks the "Announcement" array and fills each record through
 * ReadTitleLocaleArray. The read-only properties then return the stored fields as they are.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace BriveMex
{
[System.Serializable]
public class AnnouncementData
{
    private string[] imageURL;
    private string descriptionURL;
    private string[] description;
    private string[] title;
    private string id;
    private int btnFuncType;
    private string btnFuncParam;

    public const string KEY_ANNOUNCEMENT_ID = "Announcement";

    /// <summary>
    /// Read json node and convert into list of announcement data
    /// </summary>
    /// <param name="node"></param>
    /// <returns></returns>
    public static List<AnnouncementData> CreateAnnouncement(string node)
    {
		List<AnnouncementData> result = new List<AnnouncementData>();
		JSONNode json = JSON.Parse(node);

		// When the parsed root has no "Announcement" entry, the loop is skipped and an empty list
		// is returned.
		if (json[KEY_ANNOUNCEMENT_ID] != null)
		{
			int count = json[KEY_ANNOUNCEMENT_ID].Count;
			for (int i = 0; i < count; i++)
			{
				AnnouncementData temp = new AnnouncementData();

				// Ids, links and button parameters are read as strings, and the button type as an
				// integer, from the i-th element of the array.
				temp.id					= json[KEY_ANNOUNCEMENT_ID][i]["Id"];
				temp.imageURL			= ReadTitleLocaleArray(json[KEY_ANNOUNCEMENT_ID][i]["ImageUrl"].AsArray);
				temp.descriptionURL		= json[KEY_ANNOUNCEMENT_ID][i]["UrlLink"];
				temp.description		= ReadTitleLocaleArray(json[KEY_ANNOUNCEMENT_ID][i]["Description"].AsArray);
				temp.title				= ReadTitleLocaleArray(json[KEY_ANNOUNCEMENT_ID][i]["Title"].AsArray);
				temp.btnFuncType = json[KEY_ANNOUNCEMENT_ID][i]["BtnFunc"].AsInt;
				temp.btnFuncParam = json[KEY_ANNOUNCEMENT_ID][i]["BtnFuncParam"];

				result.Add(temp);
			}
		}
		
		return result;
	}

    /// <summary>
    ///  Read all the title of announcement with their locale
    /// </summary>
    /// <param name="localeArray"></param>
    /// <returns></returns>
    public static string[] ReadTitleLocaleArray(JSONArray localeArray)
	{
		// The result has exactly as many slots as the JSON array, in the same order, so an empty
		// array yields an empty string array. It is used for image URLs, descriptions and titles
		// alike.
		string[] result = new string[localeArray.Count];
		for (int i = 0; i < localeArray.Count; i++)
		{
			result[i] = localeArray[i];
		}
		return result;
	}

	public string[] GetImageURL
	{
		get { return imageURL; }
	}

    public string GetDescriptionURL
    {
        get { return descriptionURL; }
    }

    public string GetAnnouncementID
    {
        get { return id;  }
    }
    
    public string[] GetTitle
    {
        get { return title;  }
    }
    
    public string[] GetDescription
    {
        get { return description;  }
    }

	public int GetBtnType
	{
		get { return btnFuncType; }
	}

	public string GetBtnParam
	{
		get { return btnFuncParam; }
	}
}
}
