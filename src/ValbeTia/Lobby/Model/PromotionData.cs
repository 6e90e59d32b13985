/*
 * Turns the lobby's promotion JSON into PromotionData objects, one per entry of the "Promotion"
 * array. Each object holds per-locale arrays of image URLs, titles and descriptions, which callers
 * index by locale. It also holds an id, a read-more link and a button action, all exposed through
 * read-only getters.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace ValbeTia.Lobby.Model
{
	public class PromotionData
	{
		// Image URL based on different language, use to download the images
		private string[] imageURL;

		// When user press the "read More" button, will redirect user to this link
		private string descriptionURL;

		// Description based on different language
		private string[] description;

		// Tag line of the announcement
		private string[] title;

		// Identifier of the announcement to differentiate each announcement
		private string id;

		//0 - URL
		//1 - Open Game
		private int btnFuncType;

		/// <summary>
		/// Used as the game id when btnFuncType is 1.
		/// </summary>
		private string btnFuncParam;

		public const string KEY_ANNOUNCEMENT_ID = "Announcement";

		/// <summary>
		/// Returns an empty list when the "Promotion" key is absent, so callers can use Count
		/// without a null check.
		/// </summary>
		public static List<PromotionData> CreatePromotion (string node)
		{
			List<PromotionData> promotionData = new List<PromotionData>();
			JSONNode _jObj = JSON.Parse (node);
			if (_jObj ["Promotion"] != null) {
				for (int i = 0; i < _jObj ["Promotion"].Count; i++) {
					PromotionData _sData = new PromotionData ();

					int nDescriptionCount = _jObj ["Promotion"] [i] ["Description"].Count;
					int nTitleCount = _jObj ["Promotion"] [i] ["Title"].Count;

					_sData.id = (string)_jObj ["Promotion"] [i] ["Id"];
					// The image URLs, descriptions and titles each keep their JSON order, so
					// position i belongs to the same locale in all three arrays.
					_sData.imageURL = ReadTitleLocaleArray(_jObj["Promotion"][i]["ImageUrl"].AsArray);
					_sData.descriptionURL = (string)_jObj ["Promotion"] [i] ["UrlLink"];
					_sData.description = ReadTitleLocaleArray(_jObj["Promotion"][i]["Description"].AsArray);
					_sData.title = ReadTitleLocaleArray(_jObj["Promotion"][i]["Title"].AsArray);
					// AsInt makes a missing value 0, which selects the URL action.
					_sData.btnFuncType = _jObj ["Promotion"] [i] ["BtnFunc"].AsInt;
					_sData.btnFuncParam = (string)_jObj ["Promotion"] [i] ["BtnFuncParam"];

					promotionData.Add (_sData);
				}
			}
			return promotionData;
		}

		/// <summary>
		/// Copies each element as a string into an array of the same length, so an empty JSON array
		/// gives an empty result.
		/// </summary>
		private static string[] ReadTitleLocaleArray(SimpleJSON.JSONArray localeArray)
		{
			string[] readResult = new string[localeArray.Count];
			for (int i = 0; i < localeArray.Count; i++) {
				readResult [i] = (string)localeArray [i];
			}
			return readResult;
		}

		public string[] GetImageURL
		{
			get{ return imageURL; }
		}

		public string GetDescriptionURL
		{
			get{ return descriptionURL; }
		}

		public string GetAnnouncementID
		{
			get{ return id; }
		}

		public string[] GetTitle
		{
			get{ return title; }
		}

		public string[] GetDescription
		{
			get{ return description; }
		}

		public int GetBtnType
		{
			get{ return btnFuncType; }
		}

		public string GetBtnParam
		{
			get{ return btnFuncParam; }
		}
	}
}
