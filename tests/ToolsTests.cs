/*
 * Exercises the in-game tools on a zero-size map built through BoardTests.Start, since none of
 * them needs cells: the cost counters, the three chats and their RPCs, and the debug view,
 * dropdown and key counter. Commands go through the same Run text interface, and each test reads
 * labels, input fields and active flags afterwards.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void CostCountsFromTheConfirmedStart()
    {
        Game game = BoardTests.Start(0, 0, "click StartCostPlus", "click StartCostPlus", "click StartCostMinus", "click CostRefresh");
        // The start cost is 1 after two pluses and a minus, yet refreshing leaves the in-game cost
        // at 0 until CostSettingComplete confirms the start cost.
        Assert.Equal("1", game.Get<TextMeshProUGUI>("StartCost").text);
        Assert.Equal("0", game.Get<TextMeshProUGUI>("IngameCost").text);

        game.Run("click CostSettingComplete");
        game.Run("click CostRefresh");
        Assert.Equal("1", game.Get<TextMeshProUGUI>("IngameCost").text);
        game.Run("click CostPlus");
        Assert.Equal("2", game.Get<TextMeshProUGUI>("IngameCost").text);
        game.Run("click CostMinus");
        game.Run("click CostMinus");
        game.Run("click CostMinus");
        // The in-game cost has no floor: 2 minus three presses gives -1.
        Assert.Equal("-1", game.Get<TextMeshProUGUI>("IngameCost").text);
    }

    [Fact]
    public void ChatsLogTheirLinesAndFreeChatHidesAfterThreeSeconds()
    {
        Game game = BoardTests.Start(0, 0, "click PrisonChat", "type PrisonInput hello", "type PrisonInput bye", "click GuardChat", "type GuardInput", "click FreeChat", "type FreeInput hi");
        // Each message is prefixed with a newline, so the log starts with one and an empty guard
        // message still adds a bare newline; sending sets the input to null.
        Assert.Equal("\nhello\nbye", game.Get<TextMeshProUGUI>("PrisonLog").text);
        Assert.Null(game.Get<TMP_InputField>("PrisonInput").text);
        Assert.Equal(new Vector2(400, 300), game.Get<RectTransform>("PrisonContent").sizeDelta);
        Assert.Equal("\n", game.Get<TextMeshProUGUI>("GuardLog").text);
        Assert.Equal("hi", game.Get<TextMeshProUGUI>("FreeChatText").text);
        Assert.True(game.objects["FreeChatBox"].activeSelf);
        Assert.False(game.objects["FreeInput"].activeSelf);

        // The free chat box stays up three seconds from the latest message. The second message,
        // sent at 2 s, restarts the count, so the box is still shown 2 s later and gone after 3 s.
        game.Run("wait 2");
        game.Run("click FreeChat");
        game.Run("type FreeInput again");
        game.Run("wait 2");
        Assert.True(game.objects["FreeChatBox"].activeSelf);
        game.Run("wait 1");
        Assert.False(game.objects["FreeChatBox"].activeSelf);

        // Another player's message leaves this player's unsent text.
        game.Run("click FreeChat");
        game.Get<TMP_InputField>("PrisonInput").text = "draft";
        game.Get<TMP_InputField>("FreeInput").text = "draft";
        PhotonView view = game.Get<PhotonView>("GameManager");
        // RpcTarget.All runs each call on this client too, so its effects can be checked right
        // away.
        view.RPC("Chatting", RpcTarget.All, "other");
        view.RPC("FreeChatting", RpcTarget.All, "other");
        Assert.Equal("\nhello\nbye\nother", game.Get<TextMeshProUGUI>("PrisonLog").text);
        Assert.Equal("draft", game.Get<TMP_InputField>("PrisonInput").text);
        Assert.Equal("draft", game.Get<TMP_InputField>("FreeInput").text);
        Assert.True(game.objects["FreeInput"].activeSelf);

        game.Run("click PrisonChat");
        // PrisonChat toggles its panel, so this second press closes it.
        Assert.False(game.objects["PrisonChatPanel"].activeSelf);
    }

    [Fact]
    public void DebugToolsOpenTheBoardToggleTheDropdownAndCountKeys()
    {
        Game game = BoardTests.Start(1, 1, "click FreeSight");
        // FreeSight shows both the prisoner's layer 3 and the guard's layer 4, along with
        // FindHide. Pressing it again switches to layers 0, 1, 2, 5, 6 and 12 and hides FindHide.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 10, 11 }, BoardTests.Active(game, 0));
        Assert.True(game.objects["FindHide"].activeSelf);
        game.Run("click FreeSight");
        Assert.Equal(new[] { 0, 1, 2, 5, 6, 12 }, BoardTests.Active(game, 0));
        Assert.False(game.objects["FindHide"].activeSelf);

        game.Run("click DropDown");
        Assert.True(game.objects["DropdownBtn"].activeSelf);
        game.Run("click DropDown");
        Assert.False(game.objects["DropdownBtn"].activeSelf);

        // Each L key press adds one to the counter.
        game.Run("key L");
        game.Run("key L");
        Assert.Equal("2", game.Get<UnityEngine.UI.Text>("Counter").text);
    }
}
