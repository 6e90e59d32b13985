/*
 * Parses a JSON string with SimpleJSON into AnnouncementData objects, one per element of the
 * top-level Announcement array. ImageUrl, Description and Title are read as string arrays through
 * ReadTitleLocaleArray, and the other fields are read directly. Read-only properties expose the
 * parsed values. If the Announcement key is missing, the result is an empty list, not null.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using ValbeTia;

namespace ValbeTia.Lobby.Model {
    public class AnnouncementData {
        public const string KEY_ANNOUNCEMENT_ID = "Announcement";

        string[] imageURL;
        string descriptionURL;
        string[] description;
        string[] title;
        string id;
        int btnFuncType;
        string btnFuncParam;

        public AnnouncementData() {
        }

        public static List<AnnouncementData> CreateAnnouncement(string node) {
            List<AnnouncementData> announcementList = new List<AnnouncementData>();
            JSONNode jsonNode = JSON.Parse(node);

            // Without this check, a payload lacking the key produces an empty list and the loop
            // never runs.
            if (jsonNode[KEY_ANNOUNCEMENT_ID] != null) {
                int numOfAnnouncements = jsonNode[KEY_ANNOUNCEMENT_ID].Count;
                for (int i = 0; i < numOfAnnouncements; i++) {
                    AnnouncementData item = new AnnouncementData();
                    int pointLength = jsonNode[KEY_ANNOUNCEMENT_ID][i]["Description"].Count;
                    int btnTxtLength = jsonNode[KEY_ANNOUNCEMENT_ID][i]["Title"].Count;
                    item.id = (string)jsonNode[KEY_ANNOUNCEMENT_ID][i]["Id"];
                    item.imageURL = ReadTitleLocaleArray(jsonNode[KEY_ANNOUNCEMENT_ID][i]["ImageUrl"].AsArray);
                    item.descriptionURL = (string)jsonNode[KEY_ANNOUNCEMENT_ID][i]["UrlLink"];
                    item.description = ReadTitleLocaleArray(jsonNode[KEY_ANNOUNCEMENT_ID][i]["Description"].AsArray);
                    item.title = ReadTitleLocaleArray(jsonNode[KEY_ANNOUNCEMENT_ID][i]["Title"].AsArray);
                    item.btnFuncType = jsonNode[KEY_ANNOUNCEMENT_ID][i]["BtnFunc"].AsInt;
                    item.btnFuncParam = (string)jsonNode[KEY_ANNOUNCEMENT_ID][i]["BtnFuncParam"];
                    announcementList.Add(item);
                }
            }
            return announcementList;
        }

        /// <summary>
        /// Copies each element, in order, into a string array of the same length using SimpleJSON's
        /// implicit string conversion. An empty JSON array yields an empty string array. It is used
        /// for the image, description and title arrays alike.
        /// </summary>
        static string[] ReadTitleLocaleArray(JSONArray localeArray) {
            string[] ret = new string[localeArray.Count];
            for (int i = 0; i < localeArray.Count; i++) {
                ret[i] = localeArray[i];
            }
            return ret;
        }

        /// <summary>
        /// These properties return the internal arrays themselves, so a caller that changes an
        /// element changes this object's data.
        /// </summary>
        public string[] GetImageURL => imageURL;
        public string GetDescriptionURL => descriptionURL;
        public string GetAnnouncementID => id;
        public string[] GetTitle => title;
        public string[] GetDescription => description;
        public int GetBtnType => btnFuncType;
        public string GetBtnParam => btnFuncParam;

    }
}
