/*
 * Runs a chat panel for one room over a VMChatConnManager connection. InitTaiXiuChatRoom clears
 * the panel, subscribes handlers for join, leave, send, broadcast and error responses, then joins
 * the room. Input unlocks only after the join response. Submitting the input field sends its text.
 * Each broadcast from the server becomes a pooled Text row under chatPanel, colored by message
 * type. ResetChatRoom returns the rows to the pool, locks input and logs out of the connection.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia;
using BriveMex;
using ValbeTia.Utils;
using System.Collections.Generic;
using System.Linq;

namespace BriveMex.MiniGames
{
    public class MiniGameChatManager : MonoBehaviour
	{
        public static ValbeTiaGameManager mLobbyGameManagerHandler { get; internal set; }


        [SerializeField]
        ResourcePoolController resPoolController;
        /// <summary>
        /// Used both as the initial pool size and as the cap at which the oldest Message is dropped
        /// from msgList.
        /// </summary>
        [SerializeField]
        int maxMsgCount;
        [SerializeField]
        string chatRoomid;
        [SerializeField]
        string chatAppId;
        /// <summary>
        /// Message entries for the rows added so far; generatedItems holds the pooled objects
        /// behind them.
        /// </summary>
        [SerializeField]
        List<Message> msgList = new List<Message>();
        public GameObject chatPanel, txtObj;
        public GameObject errorPopUp;
        public string playerName;
        public InputField chatBox;
        public Color colorInfo, colorPlayerMsg, colorPlayerName;

        private VMChatConnManager taixiuChatManager = null;

        private FakeProxyLoginProperties fakeLoginInfo;

        /// <summary>
        /// Pooled row objects taken so far. ResetChatRoom blanks each one and returns it to the
        /// pool.
        /// </summary>
        List<GameObject> generatedItems;

        /// <summary>
        /// Kept in a field and created once, so OnDisable removes the same delegate instance that
        /// OnEnable added.
        /// </summary>
        UnityAction<string> onEndEditListener;

        void OnEnable()
        {
            if (onEndEditListener == null)
                onEndEditListener = (string _) => { InputSubmit(); };
            chatBox.onEndEdit.AddListener(onEndEditListener);
            FakeDataReceiveEvent.OnDataReceiveEvent += StartConnectChat;
        }
        void OnDisable()
        {
            chatBox.onEndEdit.RemoveListener(onEndEditListener);
            FakeDataReceiveEvent.OnDataReceiveEvent -= StartConnectChat;
        }
        void Start()
        {
            generatedItems = new List<GameObject>();
            // The pool is keyed by txtObj.name, which both message methods use when taking rows,
            // and it starts with maxMsgCount items.
            resPoolController.InitPool(txtObj.name, txtObj, maxMsgCount, PoolInflationType.DOUBLE);
            taixiuChatManager = new VMChatConnManager();
            // Input stays locked until JoinChatListener confirms the join.
            ActiveInputField(false);

            fakeLoginInfo = FindObjectOfType<FakeProxyLoginProperties>();
        }

        private void StartConnectChat()
        {
        }

        /// <summary>
        /// Order matters here: reset first, then init with the app id, register the handlers, and
        /// only then join. The name is used both as playerName and as the join name.
        /// </summary>
        public void InitTaiXiuChatRoom(string name)
        {
            ResetChatRoom();

            playerName = name;
            chatRoomid = chatRoomid;
            taixiuChatManager.init(chatAppId);
            taixiuChatManager.addEvtListener(TaiXiuChatEnum.CommandCode.JOIN_CHAT, JoinChatListener);
            taixiuChatManager.addEvtListener(TaiXiuChatEnum.CommandCode.LEAVE_CHAT, LeaveChatListener);
            taixiuChatManager.addEvtListener(TaiXiuChatEnum.CommandCode.SEND_MESSAGE, SendMessageListener);
            taixiuChatManager.addEvtListener(TaiXiuChatEnum.CommandCode.BROADCAST_MESSAGE, BroadcastChatListener);
            taixiuChatManager.addEvtListener(TaiXiuChatEnum.CommandCode.ERROR, ErrorListener);
            taixiuChatManager.JoinRoom(chatRoomid, name);
        }
        public void LeaveChat()
        {
            taixiuChatManager.LeaveRoom(chatRoomid);
        }

        public void ResetChatContentPosition()
        {
            chatPanel.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        }
        /// <summary>
        /// Precondition: Start must have run, because generatedItems is read here without a null
        /// check and InitTaiXiuChatRoom calls this first.
        /// </summary>
        public void ResetChatRoom()
        {
            ActiveInputField(false);
            playerName = string.Empty;
            if (errorPopUp != null)
                errorPopUp.SetActive(false);
            if (msgList.Count > 0)
            {
                for (int i = 0; i < msgList.Count; i++)
                {
                    msgList[i].text = string.Empty;
                }
                msgList.Clear();
                msgList = new List<Message>();
            }
            // Pooled items go back to the pool and generatedItems is cleared afterwards.
            if (generatedItems.Count > 0)
            {
                for (int i = 0; i < generatedItems.Count; i++)
                {
                    generatedItems[i].GetComponent<Text>().text = string.Empty;
                    resPoolController.ReturnObjectToPool(generatedItems[i]);
                }
                generatedItems.Clear();
            }
            // Each reset also logs out on the connection, including the reset triggered by a leave
            // response.
            taixiuChatManager.LogoutGame();
        }
        /// <summary>
        /// Empty input is ignored; the field is cleared after sending.
        /// </summary>
        private void InputSubmit()
        {
            if (chatBox.text != string.Empty)
            {
                string playerNameString = string.Format("<color={0}>{1}</color>", ColorToHex(colorPlayerName), playerName);
                PlayerSendMessage(chatBox.text);
                chatBox.text = string.Empty;
            }
        }

        private void InputOnEdit() { }
        
        private void InputChanged() { }
        
        private void ActiveInputField(bool isActive = true)
        {
            chatBox.interactable = isActive;
        }
        private void PlayerSendMessage(string _msg)
        {
            taixiuChatManager.SendChatMessage(TaiXiuChatEnum.CommandCode.SEND_MESSAGE, chatRoomid, _msg);
        }

        // Get Response from server
        #region Server Response Listener
        //1. Response when user success join in chat
        private void JoinChatListener(object obj)
        {
            TaiXiuChatJoinRoomRespObj resp = obj as TaiXiuChatJoinRoomRespObj;
            // Input unlocks only once the server confirms the join.
            ActiveInputField(true);
        }
        //2. Response when user success leave chat
        private void LeaveChatListener(object obj)
        {
            TaiXiuChatLeaveRoomRespObj resp = obj as TaiXiuChatLeaveRoomRespObj;
            ResetChatRoom();
        }
        //3. Response when error happened
        private void ErrorListener(object obj)
        {
            TaiXiuChatErrorRespObj resp = obj as TaiXiuChatErrorRespObj;
            int status = resp.status;
            string text = string.Empty;
            switch (status)
            {
                case 404:
                    text = "Error: " + status + "\n" + TaiXiuChatEnum.ErrorCode.CHATROOM_FULL;
                    break;
                case 400:
                    text = "Error: " + status + "\n" + TaiXiuChatEnum.ErrorCode.INCOMPLETE_REQUEST;
                    break;
                case 500:
                    text = "Error: " + status + "\n" + TaiXiuChatEnum.ErrorCode.INTERNAL_ERROR;
                    break;
                case 401:
                    text = "Error: " + status + "\n" + TaiXiuChatEnum.ErrorCode.INVALID_APP_ID;
                    break;
                case 403:
                    text = "Error: " + status + "\n" + TaiXiuChatEnum.ErrorCode.PLAYER_NOT_IN_CHATROOM;
                    break;
                case 402:
                    text = "Error: " + status + "\n" + TaiXiuChatEnum.ErrorCode.ROOM_NOT_AVAILABLE;
                    break;
                default:
                    Debug.LogError("Unexpected Status: " + status);
                    break;
            }
            if (errorPopUp != null)
                errorPopUp.SetActive(true);
        }
        private void SendMessageListener(object obj)
        {
            TaiXiuChatSendMessageRespObj resp = obj as TaiXiuChatSendMessageRespObj;
            // Only a 200 status moves the chat content back to its anchored origin.
            if (resp.status == 200)
            {
                ResetChatContentPosition();
            }
        }
        #endregion Server Response Listener

        // Get Response from other user
        #region Broadcast Response Listener
        private void BroadcastChatListener(object obj)
        {
            TaiXiuChatContentlNode resp = obj as TaiXiuChatContentlNode;
            string name = resp.Name;
            string msgContent = resp.MsgContent;
            // Broadcasts with a null or empty name or content are dropped without adding a row.
            if (name == string.Empty ||name == null)
                return;
            if (msgContent == string.Empty || msgContent == null)
                return;
            BroadcastMessageToChat(name, msgContent);
        }
        #endregion Broadcast Response Listener
        void Update()
        {

        }

        /// <summary>
        /// Six-digit RGB hex, ignoring alpha. For example, (1, 0.5, 0) becomes "#FF7F00", because
        /// 0.5 * 255 = 127.5 truncates to 127.
        /// </summary>
        string ColorToHex(Color color)
        {
            return "#" + ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
        }
        byte ToByte(float value)
        {
            // Clamping to 0..1 keeps the cast in byte range; the cast truncates rather than
            // rounds.
            value = Mathf.Clamp01(value);
            return (byte)(value * 255);
        }
        void SendMessageToChat(string txt, Message.MessageType _msgType)
        {
            // At the cap, the oldest Message is removed from msgList before the new one is
            // appended.
            if (msgList.Count >= maxMsgCount)
            {
                msgList.Remove(msgList[0]);
            }
            Message message = new Message();
            message.text = txt;

            if (generatedItems == null)
            {
                generatedItems = new List<GameObject>();
            }

            var newText = resPoolController.GetObjectFromPool(txtObj.name,true);
            newText.SetActive(true);
            // After reparenting under the panel, localScale is reset to one so the row does not
            // keep a scale from its previous parent.
            newText.transform.SetParent(chatPanel.transform);
            newText.transform.localScale = Vector3.one;

            message.txtObj = newText.GetComponent<Text>();
            message.txtObj.text = message.text;
            message.txtObj.color = MessageTypeColor(_msgType);

            msgList.Add(message);
            generatedItems.Add(newText);
        }
        void BroadcastMessageToChat(string name, string msgContent)
        {
            if (msgList.Count >= maxMsgCount)
            {
                msgList.Remove(msgList[0]);
            }
            Message message = new Message();
            // The sender's name is wrapped in a rich-text color tag. With colorPlayerName #FF7F00,
            // name P1 and content hi, the row reads "<color=#FF7F00>P1</color>:hi".
            string playerNameString = string.Format("<color={0}>{1}</color>", ColorToHex(colorPlayerName), name);
            string playerMsg = msgContent;

            if (generatedItems == null)
            {
                generatedItems = new List<GameObject>();
            }
            var newText = resPoolController.GetObjectFromPool(txtObj.name, true);
            newText.SetActive(true);
            newText.transform.SetParent(chatPanel.transform);
            newText.transform.localScale = Vector3.one;
            message.text = playerNameString + ":" + playerMsg;
            message.txtObj = newText.GetComponent<Text>();
            message.txtObj.text = message.text;
            message.txtObj.color = MessageTypeColor(Message.MessageType.playerMessage);

            msgList.Add(message);
            generatedItems.Add(newText);
        }
        /// <summary>
        /// playerName and playerMessage have their own colors; info and any other value use
        /// colorInfo.
        /// </summary>
        Color MessageTypeColor(Message.MessageType msgType)
        {
            Color color = colorInfo;

            switch (msgType)
            {
                case Message.MessageType.playerName:
                    color = colorPlayerName;
                    break;
                case Message.MessageType.playerMessage:
                    color = colorPlayerMsg;
                    break;
                default:
                    color = colorInfo;
                    break;
            }

            return color;
        }
	}
    /// <summary>
    /// Links a line of chat text to the Text component that displays it.
    /// </summary>
    [Serializable]
    public class Message
    {
        public string text;
        public Text txtObj;
        public enum MessageType
        {
            playerMessage,
            playerName,
            info
        };
        public MessageType msgType;
    }
}
