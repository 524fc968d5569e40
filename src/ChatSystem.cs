/*
 * Runs three chat channels over Photon: prisoner and guard chats that append each message to a
 * scrolling log, and a free chat that shows only the latest message for three seconds. Start hooks
 * each input field's submit event to its send method. The send method broadcasts the text by RPC
 * to every client, the sender included, then clears the field. Each receiving client appends or
 * replaces its own text and resizes the content panel to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
public class ChatSystem : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private PhotonView PV;

    [Header("PrisonChat")]
    [SerializeField]
    private GameObject chatGameObject;

    [SerializeField]
    private TMP_InputField inputField;

    [SerializeField]
    private TextMeshProUGUI chatText;

    [SerializeField]
    private GameObject content;

    private string tempChat;

    [Header("GuardChat")]
    [SerializeField]
    private GameObject guardChatGameObject;

    [SerializeField]
    private TMP_InputField guardInputField;

    [SerializeField]
    private TextMeshProUGUI guardChatText;

    [SerializeField]
    private GameObject guardContent;

    private string tempGuardChat;

    [Header("FreeChat")]
    [SerializeField]
    private GameObject freeChatObject;

    [SerializeField]
    private TextMeshProUGUI freeChatText;

    [SerializeField]
    private TMP_InputField freeinputField;

    private string tempFreeChat;

    void Start()
    {
        // The lambdas discard the submitted string; each send method reads the field's text
        // itself.
        inputField.onSubmit.AddListener(delegate{PlayChat();});
        guardInputField.onSubmit.AddListener(delegate{GuardPlayChat();});
        freeinputField.onSubmit.AddListener(delegate{PlayFreeChat();});
    }

    public void TurnOnOffChatSystem()
    {
        chatGameObject.SetActive(!chatGameObject.activeSelf);
    }

    public void PlayChat()
    {
        PV.RPC("Chatting", RpcTarget.All, inputField.text);
        // Cleared after the RPC call, which has already taken the text as its argument.
        inputField.text = null;
    }

    [PunRPC]
    private void Chatting(string _chat)
    {
        tempChat = _chat;
        // Each message is prefixed with a newline, so the log holds an empty line before the first
        // message.
        chatText.text += "\n" + tempChat;
        CustonContentsSizeFitter();
    }

    public void CustonContentsSizeFitter()
    {
        // Copies the chat text's current RectTransform size to the content panel, then sets the
        // panel's vertical anchored position to 0 while keeping its x.
        Vector2 sizeDelta = new Vector2(chatText.GetComponent<RectTransform>().sizeDelta.x, chatText.GetComponent<RectTransform>().sizeDelta.y);
        content.GetComponent<RectTransform>().sizeDelta = sizeDelta;

        Vector2 anchorPos = new Vector2(content.GetComponent<RectTransform>().anchoredPosition.x, 0);
        content.GetComponent<RectTransform>().anchoredPosition = anchorPos;
    }

    public void GuardTurnOnOffChatSystem()
    {
        guardChatGameObject.SetActive(!guardChatGameObject.activeSelf);
    }

    public void GuardPlayChat()
    {
        PV.RPC("GuardChatting", RpcTarget.All, guardInputField.text);
        guardInputField.text = null;
    }

    [PunRPC]
    private void GuardChatting(string _chat)
    {
        tempGuardChat = _chat;
        guardChatText.text += "\n" + tempGuardChat;
        GuardCustonContentsSizeFitter();
    }

    public void GuardCustonContentsSizeFitter()
    {
        Vector2 sizeDelta = new Vector2(guardChatText.GetComponent<RectTransform>().sizeDelta.x, guardChatText.GetComponent<RectTransform>().sizeDelta.y);
        guardContent.GetComponent<RectTransform>().sizeDelta = sizeDelta;

        Vector2 anchorPos = new Vector2(guardContent.GetComponent<RectTransform>().anchoredPosition.x, 0);
        guardContent.GetComponent<RectTransform>().anchoredPosition = anchorPos;
    }

    public void TurnOnFreeChatInputField()
    {
        freeinputField.gameObject.SetActive(true);
    }

    public void PlayFreeChat()
    {
        PV.RPC("FreeChatting", RpcTarget.All, freeinputField.text);
        freeinputField.text = null;
        // The field is hidden after each send, so TurnOnFreeChatInputField must show it again
        // before the next message.
        freeinputField.gameObject.SetActive(false);
    }

    [PunRPC]
    private void FreeChatting(string _chat)
    {
        tempFreeChat = _chat;
        freeChatText.text = tempFreeChat;
        // Stopping by name before restarting means a new message resets the three-second timer,
        // instead of being hidden early by the previous coroutine.
        StopCoroutine("TurnOnOffFreeChatTextImage");
        freeChatObject.gameObject.SetActive(false);
        StartCoroutine("TurnOnOffFreeChatTextImage");
    }

    IEnumerator TurnOnOffFreeChatTextImage()
    {
        freeChatObject.gameObject.SetActive(true);

        yield return new WaitForSeconds(3f);

        freeChatObject.gameObject.SetActive(false);
    }
}
