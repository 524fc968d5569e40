/*
 * Connects to Photon on start and moves the player into a game room. The join button is enabled
 * once the master server is reached. Connect then joins a random room or, if none is available,
 * creates one for up to six players. Joining a room loads the Ingame scene, and a disconnect
 * disables the button and retries at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;

public class Test : MonoBehaviourPunCallbacks
{
    string gameVersion = "1";

    public Text connectionInfoText;
    public Button joinBtn;

    void Start()
    {
        Screen.SetResolution(960, 540, FullScreenMode.Windowed);
        // Photon matches only clients that use the same GameVersion.
        PhotonNetwork.GameVersion = gameVersion;
        PhotonNetwork.ConnectUsingSettings();
        joinBtn.interactable = false;
        connectionInfoText.text = "마스터 서버에 접속중...";
    }

    public override void OnConnectedToMaster()
    {
        joinBtn.interactable = true;
        connectionInfoText.text = "온라인 : 마스터 서버와 연결 됨";
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        joinBtn.interactable = false;
        connectionInfoText.text = "오프라인 : 마스터 서버와 연결되지 않음\n 접속 재시도중...";
        PhotonNetwork.ConnectUsingSettings();
    }

    public void Connect()
    {
        // Clicks before the connection is up do nothing, although the button is also kept
        // non-interactable until then.
        if (PhotonNetwork.IsConnected)
        {
            connectionInfoText.text = "룸에 접속...";
            PhotonNetwork.JoinRandomRoom();
        }
    }

    public override void OnJoinedLobby()
    {
        connectionInfoText.text = "로비에 접속 완료!";
        PhotonNetwork.LoadLevel("Main");
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        connectionInfoText.text = "빈 방 없음, 새로운방 생성...";
        // A null name lets the server assign one.
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = 6 });
    }

    public override void OnJoinedRoom()
    {
        connectionInfoText.text = "방 참가 성공!";
        PhotonNetwork.LoadLevel("Ingame");
    }
}
