/*
 * Drives the in-game board through text commands run on a Game. Start joins, clicks the map-size
 * buttons and creates the map, and then each test presses mode buttons and cells and checks the
 * layers of each cell. A cell is a child of the Blocks object, and each of its children is one
 * numbered layer with an Image. Layer reads that Image, and Active lists which layers are switched
 * on themselves. A command passes when Run returns an empty string; a refused one comes back as
 * text.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoardTests
{
    /// <summary>Joins, makes a width by height map, then runs the lines, each of which must pass.</summary>
    public static Game Start(int width, int height, params string[] lines)
    {
        Game game = new Game();
        // MapBuild0 is clicked once per column and MapBuild2 once per row, so Start(3, 2) clicks
        // them three and two times, and then CreateMap builds the 3 by 2 grid of six cells.
        string[] map = Enumerable.Repeat("click MapBuild0", width).Concat(Enumerable.Repeat("click MapBuild2", height)).Append("click CreateMap").ToArray();
        // Join goes first so that the scene holding the board is loaded before the build buttons
        // are pressed; the test's own lines run last, on the finished map.
        foreach (string line in map.Prepend("click Join").Concat(lines))
        {
            // A non-empty result from Run is an error text, so a refused press fails the calling
            // test here rather than surfacing later as an odd layer state.
            Assert.Equal("", game.Run(line));
        }
        return game;
    }

    /// <summary>
    /// Tests read the returned Image's enabled flag to see whether a press flipped the layer, and
    /// IsActive to see whether it is also shown in the current view.
    /// </summary>
    public static Image Layer(Game game, int cell, int layer)
    {
        return game.objects["Blocks"].transform.GetChild(cell).GetChild(layer).GetComponent<Image>();
    }

    /// <summary>The numbers of the cell's layers that are active themselves.</summary>
    public static int[] Active(Game game, int cell)
    {
        Transform block = game.objects["Blocks"].transform.GetChild(cell);
        // activeSelf reads each layer's own flag and ignores its parents, so the result shows
        // which layers the current view switched on.
        return Enumerable.Range(0, block.childCount).Where(layer => block.GetChild(layer).gameObject.activeSelf).ToArray();
    }

    static string ErrorMsg(Game game)
    {
        // The label stays null when nothing has been reported, which the no-warning test relies
        // on.
        return game.Get<TextMeshProUGUI>("ErrorMsg").text;
    }

    [Fact]
    public void CreateMapLaysOutWidthColumnsAndHidesTheBuildUI()
    {
        Game game = Start(3, 2);
        Transform blocks = game.objects["Blocks"].transform;

        Assert.Equal("3", game.Get<TextMeshProUGUI>("Width").text);
        Assert.Equal("2", game.Get<TextMeshProUGUI>("Height").text);
        Assert.Equal(6, blocks.childCount);
        // Cells are numbered row by row. With a width of 3, cell 4 is column 1 of row 1, so it
        // sits 100 units right of and 100 below the Blocks origin, and its label and blockIndex
        // both read 4.
        Assert.Equal("4", blocks.GetChild(4).GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(4, blocks.GetChild(4).GetComponent<BlockSetting>().blockIndex);
        Assert.Equal(new Vector3(100, -100, 0), blocks.GetChild(4).position - blocks.position);
        Assert.False(game.objects["MapBuildUI"].activeSelf);
    }

    [Fact]
    public void ZeroSizeMakesNoCellsAndABadCodeThrows()
    {
        Game game = Start(0, 0);
        Assert.Equal(0, game.objects["Blocks"].transform.childCount);
        // MapBuild(4) must throw exactly System.Exception, since Assert.Throws does not accept a
        // derived type.
        Assert.Throws<System.Exception>(() => game.Get<GameManager>("GameManager").MapBuild(4));
    }

    [Fact]
    public void ModeButtonsFlipTheirFlagAndColour()
    {
        Game game = Start(1, 1, "click Cage", "click PrisonerDeploy", "click FakePrisoner", "click Hide");
        GameManager gameManager = game.Get<GameManager>("GameManager");
        // After PrisonerDeploy is followed by FakePrisoner and Hide, the cage flag is still on but
        // the prisoner flag is off; a mode that is on has a red button, one that is off a white
        // button.
        Assert.True(gameManager.isCageSetting);
        Assert.Equal((Color)new Vector4(1, 0, 0, 1), game.Get<Image>("Cage").color);
        Assert.False(gameManager.isPrisonerSetting);
        Assert.Equal(Color.white, game.Get<Image>("PrisonerDeploy").color);
        Assert.True(gameManager.isFakePrisonerSetting);
        Assert.True(gameManager.hiding);

        // Run results are not checked from here on, so a refused press would only show up in the
        // asserts.
        game.Run("click Cage");
        // Hide and FindHide flip the same hiding flag. From true it goes false, then true, and
        // then Hide, FindHide and FindHide take it false, true, false.
        game.Run("click FindHide");
        Assert.Equal(Color.white, game.Get<Image>("Cage").color);
        Assert.False(gameManager.hiding);
        game.Run("click FindHide");
        Assert.True(gameManager.hiding);
        game.Run("click Hide");
        game.Run("click FindHide");
        game.Run("click FindHide");
        Assert.False(gameManager.hiding);
    }

    [Fact]
    public void CellPressesFlipTheLayersOfTheModesThatAreOn()
    {
        // Cell 0 is pressed with no mode, then with Cage and Exit on, then with Cage alone, so
        // layer 1 flips twice and ends off while layer 2 flips once and stays on. Cell 1 gets
        // Cage, then ShadowRemover with Trap, leaving layers 1 and 11 on and layer 5 off, while
        // cell 0's layer 11 is untouched.
        Game game = Start(2, 1, "cell 0", "click Cage", "click Exit", "cell 0", "click Exit", "cell 0", "cell 1",
            "click Cage", "click ShadowRemover", "click Trap", "cell 1");
        Assert.False(Layer(game, 0, 1).enabled);
        Assert.True(Layer(game, 0, 2).enabled);
        Assert.True(Layer(game, 1, 1).enabled);
        Assert.False(Layer(game, 1, 5).enabled);
        Assert.True(Layer(game, 1, 11).enabled);
        Assert.False(Layer(game, 0, 11).enabled);

        // Layers whose objects are inactive in this view toggle off too.
        foreach (string line in new[] { "cell 1", "click ShadowRemover", "click Trap", "click GuardDeploy", "cell 0", "cell 0", "click GuardDeploy", "click FakePrisoner", "cell 0", "cell 0", "click FakePrisoner", "click GuardSelect", "click ShadowRemover", "cell 0" })
        {
            game.Run(line);
        }
        // Cell 1, pressed with ShadowRemover and Trap still on, flips layer 11 back off. Cell 0
        // gets two Guard presses and two FakePrisoner presses, which leave layers 4 and 10 off,
        // and the last press, in the guard view with only ShadowRemover on, turns layer 5 off.
        Assert.False(Layer(game, 1, 11).enabled);
        Assert.False(Layer(game, 0, 10).enabled);
        Assert.False(Layer(game, 0, 4).enabled);
        Assert.False(Layer(game, 0, 5).enabled);
    }

    [Fact]
    public void PrisonerInAGuardsSightIsWarnedAndSeesTheGuard()
    {
        // A guard goes to cell 0, and in the prisoner view a prisoner goes to cell 4, one step
        // diagonally away and within the default guard sight of 2.
        Game game = Start(3, 3, "click GuardDeploy", "cell 0", "click GuardDeploy", "click PrisonerSelect", "click PrisonerDeploy", "cell 4");
        Assert.True(Layer(game, 4, 3).IsActive());
        Assert.Equal("! 4 번 칸은 교도관의 시야범위", ErrorMsg(game));
        // show gives a bracketed set of layer numbers per cell, one line per row of three; cell 0
        // includes the guard's layer 4 and cell 4 the prisoner's layer 3.
        Assert.EndsWith("board: [0,4,5] [0,5] [0,5]\nboard: [0,5] [0,3,5] [0,5]\nboard: [0,5] [0,5] [0,5]", game.Run("show"));

        // Pressing the prisoner's cell again, with PrisonerDeploy still on, takes the prisoner
        // away.
        game.Run("cell 4");
        Assert.False(Layer(game, 4, 3).enabled);

        // A decoy on cell 5 is warned about like a prisoner. After PrisonerDeploy is clicked
        // again, the next press on cell 5 leaves both the decoy's layer 10 and the prisoner's
        // layer 3 disabled.
        game.Run("click FakePrisoner");
        game.Run("cell 5");
        Assert.True(Layer(game, 5, 10).IsActive());
        Assert.Equal("! 5 번 칸은 교도관의 시야범위", ErrorMsg(game));
        game.Run("click PrisonerDeploy");
        game.Run("cell 5");
        Assert.False(Layer(game, 5, 10).enabled);
        Assert.False(Layer(game, 5, 3).enabled);
    }

    [Fact]
    public void NoWarningOutOfReachOrOffThePrisonerSide()
    {
        // Sight drops from 2 to 1, and the prisoner is deployed at cell 4 before any side is
        // chosen, so no warning is set and the label stays null.
        Game game = Start(3, 3, "click GuardDeploy", "cell 0", "click GuardDeploy", "click GuardSightMinus", "click PrisonerDeploy", "cell 4");
        Assert.Null(ErrorMsg(game));
        game.Run("click PrisonerSelect");
        // On the prisoner side, cell 8 lies two columns and two rows from the guard, beyond sight
        // 1, so the prisoner is placed but not warned.
        game.Run("cell 8");
        Assert.Null(ErrorMsg(game));
        Assert.True(Layer(game, 8, 3).IsActive());
    }

    [Fact]
    public void GuardFindsPrisonersInSightUnlessHidingAndDecoysAlways()
    {
        // The prisoner at cell 2 is two columns from the guard at cell 0, inside sight 2, so the
        // guard's arrival shows the prisoner and reports the find.
        Game game = Start(3, 3, "click PrisonerDeploy", "cell 2", "click PrisonerDeploy", "click GuardDeploy", "cell 0");
        Assert.True(Layer(game, 0, 4).enabled);
        Assert.True(Layer(game, 2, 3).IsActive());
        Assert.Equal("! 죄수가 발견되었다", ErrorMsg(game));

        // With Hide on, the prisoner at cell 2 stays unseen by the guard at cell 4, while the
        // decoy at cell 5 is shown and still counts as a find.
        game = Start(3, 3, "click PrisonerDeploy", "cell 2", "click FakePrisoner", "cell 5", "click FakePrisoner", "click Hide", "click GuardDeploy", "cell 4");
        Assert.False(Layer(game, 2, 3).IsActive());
        Assert.True(Layer(game, 5, 10).IsActive());
        Assert.Equal("! 죄수가 발견되었다", ErrorMsg(game));
    }

    [Fact]
    public void TrapOnTheGuardsCellIsReportedWhenNothingIsFound()
    {
        // The trap and the guard share cell 0 and no prisoner is in sight, so the trap message is
        // what remains on the label.
        Game game = Start(3, 3, "click Trap", "cell 0", "click Trap", "click GuardDeploy", "cell 0");
        Assert.Equal("! 0 번 슬롯에 함정이 작동되었습니다.", ErrorMsg(game));
    }

    [Fact]
    public void SideSelectionSetsTheViewAndRefusesTheOtherSide()
    {
        Game game = Start(1, 1, "click PrisonerSelect");
        SelectPlayer select = game.Get<SelectPlayer>("GameManager");
        // SelectPlayer sits on the same GameManager object. Choosing a side turns its button red
        // and changes which layers and controls each cell shows.
        Assert.True(select.isPrisoner);
        Assert.Equal((Color)new Vector4(1, 0, 0, 1), game.Get<Image>("PrisonerUI").color);
        Assert.Equal(new[] { 0, 1, 2, 3, 5, 10, 11 }, Active(game, 0));
        Assert.Equal("죄수 배치", game.Get<TextMeshProUGUI>("PrisonerDeployLabel").text);
        Assert.True(game.objects["Hide"].activeSelf);
        Assert.False(game.objects["GuardDeploy"].activeSelf);
        Assert.False(game.objects["GuardUI"].activeSelf || game.objects["GuardChat"].activeSelf || game.objects["FreeSight"].activeSelf);

        // While one side is held, the other is refused with a message and its flag stays off;
        // pressing the held side again releases it.
        game.Run("click GuardSelect");
        Assert.Equal("!죄수 시점을 해제", ErrorMsg(game));
        Assert.False(select.isGuard);

        game.Run("click PrisonerSelect");
        Assert.False(select.isPrisoner);
        Assert.Equal(Color.white, game.Get<Image>("PrisonerUI").color);
        // The released view also shows layers 6 and 12, which the prisoner view hid.
        Assert.Equal(new[] { 0, 1, 2, 3, 5, 6, 10, 11, 12 }, Active(game, 0));
        Assert.False(game.objects["Cage"].activeSelf);

        game.Run("click GuardSelect");
        Assert.Equal("죄수 제거", game.Get<TextMeshProUGUI>("PrisonerDeployLabel").text);
        // The guard view shows only layers 0, 1, 2 and 4 and renames the prisoner button.
        Assert.Equal(new[] { 0, 1, 2, 4 }, Active(game, 0));
        Assert.False(game.objects["Hide"].activeSelf);
        game.Run("click PrisonerSelect");
        Assert.Equal("!교도관 시점을 해제", ErrorMsg(game));
        Assert.False(select.isPrisoner);
    }

    [Fact]
    public void GameStartCoversEveryCell()
    {
        Game game = Start(2, 1, "click PrisonerSelect", "click PrisonerDeploy", "cell 1", "click GameStart");
        // GameStart hides the deployed prisoner's layer 3, shows layer 12 on both cells, and then
        // removes its own button.
        Assert.False(Layer(game, 1, 3).IsActive());
        Assert.True(Layer(game, 0, 12).IsActive() && Layer(game, 1, 12).IsActive());
        Assert.False(game.objects["GameStart"].activeSelf);
    }

    [Fact]
    public void SightButtonsSizeTheNextProbes()
    {
        Game game = Start(1, 1, "click GuardSightPlus", "click PrisonerSightMinus", "click PrisonerDeploy", "cell 0", "click GuardDeploy", "cell 0");
        Assert.Equal("3", game.Get<TextMeshProUGUI>("GuardSightText").text);
        Assert.Equal("0", game.Get<TextMeshProUGUI>("PrisonerSightText").text);
        Transform cell = game.objects["Blocks"].transform.GetChild(0);
        // Sight 3 gives the guard's probe on layer 9 a 700 by 700 box, and sight 0 gives the
        // prisoner's probe on layer 8 a 100 by 100 box, one cell; both fit (2 × sight + 1) × 100.
        Assert.Equal(new Vector2(700, 700), cell.GetChild(9).GetComponent<BoxCollider2D>().size);
        Assert.Equal(new Vector2(100, 100), cell.GetChild(8).GetComponent<BoxCollider2D>().size);

        game.Run("click GuardSightMinus");
        game.Run("click PrisonerSightPlus");
        // Plus and minus move by one from the defaults of 2 for the guard and 1 for the prisoner,
        // so 3 goes back to 2 and 0 goes back to 1.
        Assert.Equal(2, game.Get<GameManager>("GameManager").guardSight);
        Assert.Equal(1, game.Get<GameManager>("GameManager").prisonerSight);
    }
}
