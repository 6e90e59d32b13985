/*
 * Fetches contact entries from the lobby service the first time the popup opens and fills the
 * panel with items. ShowPopup sends the contactUs request only while contactDatasDic is empty, and
 * the manager passes the reply back through OnDataReceived. ResolveContactUsData parses that reply
 * and, on status 200, stores each non-empty entry and creates up to five items under refParent.
 * Later openings reuse the stored data and the items already built, and only turn the spinner off.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using BriveMex.Network;
using SimpleJSON;
using BriveMex;
using UnityEngine.UI;

namespace PelveRix.CashMarket
{
    public class ContactUsController : PopupPanelBehaviour,
        LobbyServiceManager.IServiceDataResolver
    {
        #region Enum

        private enum PlatformTitle
        {
            Facebook,
            Future1,
            Future2,
            Future3,
            Instagram,
            Line,
            QQ,
            Skype,
            Telegram,
            TikTok,
            Twitter,
            Viber,
            WeChat,
            Whatsapp
        }

        #endregion /Enum

        #region Serialize Field

        [SerializeField]
        private RectTransform refParent;
        [SerializeField]
        private ContactUsDataItem dataItem;
        [SerializeField]
        private GameObject objSpinner;

        #endregion /Serialize Field

        #region Local

        /// <summary>
        /// Filled by ResolveContactUsData and never cleared, so its count decides whether ShowPopup
        /// sends a request again. It is created in Start, which must run before ShowPopup.
        /// </summary>
        Dictionary<string, string> contactDatasDic;

        #endregion /Local

        #region MonoBehaviour

        protected override void Start()
        {
            if (btnShowPopup != null) btnShowPopup.onClick.AddListener(ShowPopup);
            if (btnClosePopup != null) btnClosePopup.onClick.AddListener(HidePopup);

            contactDatasDic = new Dictionary<string, string>();
        }

        protected override void OnDisable()
        {
            if (btnShowPopup != null) btnShowPopup.onClick.RemoveListener(ShowPopup);
            if (btnClosePopup != null) btnClosePopup.onClick.RemoveListener(HidePopup);
        }

        #endregion /MonoBehaviour

        #region LobbyServiceManager.IServiceDataResolver

        /// <summary>
        /// Handles only contactUs replies; every other service type is reported as not resolved.
        /// </summary>
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            if (_serviceType == LobbyServiceAPI.contactUs)
            {
                _resolveResult = ResolveContactUsData(_response);
            }
            else
            {
                _resolveResult = false;
            }
        }

        #endregion /LobbyServiceManager.IServiceDataResolver

        #region PopupPanelBehaviour

        public override void ShowPopup()
        {
            objSpinner.SetActive(true);
            base.ShowPopup();

            // An empty dictionary means no reply has been stored yet, including after a failed
            // one, so the request is sent again.
            if (contactDatasDic.Count <= 0)
            {
                var isForceMaintenance = false;
                RequestContactUs reqData = new RequestContactUs();
                reqData.Token = ValbeTiaGameManager.Instance.lobbyServiceToken;

                ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.contactUs,
                        BestHTTP.HTTPMethods.Post, this, isForceMaintenance, reqData);
            }
            else
            {
                objSpinner.SetActive(false);
            }
        }

        #endregion /PopupPanelBehaviour

        #region Private Method

        private void UpdateData()
        {
        }

        private bool ResolveContactUsData(object _response)
        {
            // The response is cast straight to string, so it must be the raw JSON text. "Contacts"
            // is indexed only when the parse result is not null.
            var nodeJSONNode = JSON.Parse((string)_response);
            var nodeContactList = nodeJSONNode != null ? nodeJSONNode["Contacts"] : null;

            int statusCode = -1;

            if (nodeJSONNode != null)
            {
                // Any status other than 200 returns false and leaves the spinner on and the
                // dictionary unchanged.
                statusCode = nodeJSONNode["Status"].AsInt;

                if (statusCode == 200)
                {
                    if (nodeContactList.Count > 0)
                    {
                        foreach (var keyValue in nodeContactList)
                        {
                            // Entries with empty values are skipped, so they neither fill the
                            // dictionary nor get an item.
                            if (!string.IsNullOrEmpty((string)keyValue.Value))
                            {
                                contactDatasDic.Add(keyValue.Key, (string)keyValue.Value);
                            }
                        }
                    }

                    if (contactDatasDic.Count > 0)
                    {
                        int i = 0;
                        foreach (var elem in contactDatasDic)
                        {
                            // At most five items are built, in the dictionary's enumeration order:
                            // with seven stored contacts, the first five get items and all seven
                            // stay in the dictionary.
                            if (i == 5) break;

                            var itemInstantiate = Instantiate(dataItem.gameObject, refParent);
                            itemInstantiate.SetActive(true);

                            itemInstantiate.GetComponent<ContactUsDataItem>().UpdateText(
                                elem.Key, elem.Value);

                            i++;
                        }
                    }

                    objSpinner.SetActive(false);

                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        #endregion /Private Method
    }
}
