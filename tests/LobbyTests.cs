/*
 * Checks the lobby before the board exists. The connection label and the Join button follow the
 * Photon connection, and a successful join opens a six-player room and loads the scene holding the
 * GameManager.
 */
using Photon.Pun;
using UnityEngine.UI;
using Xunit;

// The stand-ins keep one world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LobbyTests
{
    [Fact]
    public void JoinCreatesARoomForSixAndLoadsIngame()
    {
        Game game = new Game();
        Assert.Equal("온라인 : 마스터 서버와 연결 됨", game.Get<Text>("ConnectionInfo").text);
        Assert.True(game.Get<Button>("Join").interactable);

        Assert.Equal("", game.Run("click Join"));

        Assert.Equal(6, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.NotNull(game.Get<GameManager>("GameManager"));
    }

    [Fact]
    public void DropRetriesWithTheButtonOffUntilConnected()
    {
        Game game = new Game();
        PhotonNetwork.Disconnect();
        Game.Frame();
        Assert.Equal("오프라인 : 마스터 서버와 연결되지 않음\n 접속 재시도중...", game.Get<Text>("ConnectionInfo").text);
        // Join is turned off while offline, so Run refuses the click with an error text instead of
        // an empty string.
        Assert.Equal("Join can't be pressed now", game.Run("click Join"));

        // By this point the retry has reconnected, and the label and button are back.
        Assert.Equal("온라인 : 마스터 서버와 연결 됨", game.Get<Text>("ConnectionInfo").text);
        Assert.True(game.Get<Button>("Join").interactable);
    }

    [Fact]
    public void ConnectWhileNotConnectedDoesNothing()
    {
        Game game = new Game();
        PhotonNetwork.Disconnect();
        game.Get<Test>("Test").Connect();

        // No frame ran after Disconnect, so the label still shows the online text, and Connect
        // joined no room.
        Assert.Equal("온라인 : 마스터 서버와 연결 됨", game.Get<Text>("ConnectionInfo").text);
        Assert.Null(PhotonNetwork.CurrentRoom);
        Game.Settle();
    }
}
