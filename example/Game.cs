// The start: it does the host's part. It builds the Lobby and Ingame scenes and the Block prefab as
// the scene files would, runs the frames, turns typed lines into presses, typing and keys, and
// prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Game
{
    /// <summary>The loaded scene's objects by name, inactive ones too.</summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Prints each command's result until input ends; commands that only act give the empty string
    /// and print nothing.
    /// </summary>
    public static void Main()
    {
        Game game = new Game();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string output = game.Run(line);
            if (output != "")
            {
                Console.WriteLine(output);
            }
        }
    }

    public Game()
    {
        // Both builders must be registered before the first load, since Engine.Frame looks the
        // scene name up when it builds; Settle then runs the frame that builds the Lobby.
        Engine.scenes["Lobby"] = BuildLobby;
        Engine.scenes["Ingame"] = BuildIngame;
        Engine.LoadScene("Lobby");
        Settle();
    }

    public static void Frame()
    {
        // Callbacks from the last line reach the scripts before this frame's Start and Update
        // calls. With a load pending, they still go to the old scene, which the load then drops.
        PhotonNetwork.DispatchIncomingCommands();
        Engine.Frame();
    }

    /// <summary>Runs frames until no callback or scene load waits.</summary>
    public static void Settle()
    {
        do
        {
            // At least one frame always runs, so an Update can read the keys of Input.Press before
            // Engine.Frame clears them; chained callbacks or scene loads keep it looping.
            Frame();
        }
        while (PhotonNetwork.CallbacksWaiting || Engine.loadingScene != null);
    }

    public T Get<T>(string name)
    {
        return objects[name].GetComponent<T>();
    }

    /// <summary>Does one line (click, cell, type, key, wait, show), then lets the frames run.</summary>
    public string Run(string line)
    {
        // The last part stays whole: "type PrisonInput hi all" gives type, PrisonInput and "hi
        // all". A double space leaves an empty word.
        string[] words = line.Trim().Split(' ', 3);
        string output;
        try
        {
            // Exceptions from a command or its listeners become an "error:" line, and the frames
            // below still run.
            output = Do(words);
        }
        catch (Exception e)
        {
            output = "error: " + e.Message;
        }
        Settle();
        // Do gives null for an unknown command or a missing name, and the empty string for one
        // done with nothing to show.
        return output ?? "unknown line: " + line;
    }

    string Do(string[] words)
    {
        if (words[0] == "show")
        {
            return Show();
        }
        if (words.Length < 2)
        {
            return null;
        }
        string name = words[1];
        switch (words[0])
        {
            case "click":
                return Press(objects.GetValueOrDefault(name), name);
            case "cell":
                Transform blocks = objects.GetValueOrDefault("Blocks")?.transform;
                // Cells are the Blocks children in order, the order Show prints them in: with 4
                // columns, "cell 5" is the second cell of the second row. A non-number or an
                // out-of-range index gives "no cell".
                return int.TryParse(name, out int index) && blocks != null && index >= 0 && index < blocks.childCount ? Press(blocks.GetChild(index).gameObject, "cell " + name) : "no cell " + name;
            case "type":
                TMP_InputField field = objects.GetValueOrDefault(name)?.GetComponent<TMP_InputField>();
                // A field on an inactive object, such as one in a closed chat panel, takes no
                // typing.
                if (field == null || !field.isActiveAndEnabled)
                {
                    return "no input field to type in: " + name;
                }
                // With no text after the name the field is emptied; either way the text is set
                // before onSubmit fires, so listeners reading field.text see the same string.
                field.text = words.Length > 2 ? words[2] : "";
                field.onSubmit.Invoke(field.text);
                return "";
            case "key":
                // Enum.TryParse also takes numbers, which the digit test refuses; case is ignored,
                // so "key w" presses W.
                if (!Enum.TryParse(name, true, out KeyCode key) || char.IsDigit(name[0]))
                {
                    return "no key " + name;
                }
                Input.Press(key);
                return "";
            case "wait":
                // Parsed with a dot as the decimal point in any culture; WaitForSeconds coroutines
                // that come due run in the Settle below.
                Engine.Wait(float.Parse(name, CultureInfo.InvariantCulture));
                return "";
        }
        return null;
    }

    static string Press(GameObject target, string name)
    {
        Button button = target?.GetComponent<Button>();
        if (button == null)
        {
            return "no button " + name;
        }
        // A button under an inactive parent, a disabled one or one that is not interactable gets
        // none of its listeners called.
        if (!button.isActiveAndEnabled || !button.interactable)
        {
            return name + " can't be pressed now";
        }
        button.onClick.Invoke();
        return "";
    }

    /// <summary>
    /// Each active text, each image off the board whose colour is not white, then the board: a row of
    /// cells per map row, each cell with the numbers of its visible layers.
    /// </summary>
    public string Show()
    {
        Transform blocks = objects.GetValueOrDefault("Blocks")?.transform;
        List<string> lines = new List<string>();
        // Graphics come in scene order and then component order, so lines follow the order the
        // builders made them in; graphics on inactive objects are already left out.
        foreach (Graphic graphic in UnityEngine.Object.FindObjectsOfType<Graphic>())
        {
            // The grandparent test drops each graphic inside a cell, both its layers and its Index
            // label, because the board rows report those.
            if (!graphic.enabled || (blocks != null && graphic.transform.parent?.parent == blocks))
            {
                continue;
            }
            string name = graphic.gameObject.name;
            if (graphic is Image)
            {
                if (!graphic.color.Equals(Color.white))
                {
                    lines.Add(name + " colour " + graphic.color);
                }
                continue;
            }
            // Any graphic other than an Image or a Text is cast to TextMeshProUGUI, which throws
            // for another kind; line breaks become " / " to keep one output line per text.
            string text = graphic is Text label ? label.text : ((TextMeshProUGUI)graphic).text;
            lines.Add(name + ": " + text?.Replace("\n", " / "));
        }
        // Without Blocks, as in the Lobby, columns is 1 and no board rows are printed.
        int columns = blocks?.GetComponent<GridLayoutGroup>().constraintCount ?? 1;
        for (int row = 0; blocks != null && row * columns < blocks.childCount; row++)
        {
            // With 10 cells and 4 columns, the rows start at 0, 4 and 8 and hold 4, 4 and 2 cells.
            IEnumerable<Transform> cells = Enumerable.Range(row * columns, Math.Min(columns, blocks.childCount - row * columns)).Select(blocks.GetChild);
            // Index is child 0, so layer n of BuildBlock prints as n. A cell as the prefab leaves
            // it prints [0,5,6]: the Index label and the two images enabled at start.
            lines.Add("board:" + string.Concat(cells.Select(cell => " [" + string.Join(",", Enumerable.Range(0, cell.childCount).Where(layer => IsVisible(cell.GetChild(layer)))) + "]")));
        }
        return string.Join("\n", lines);
    }

    static bool IsVisible(Transform layer)
    {
        // A layer with no Graphic, like the collider layers 7 to 9, counts as visible while it is
        // active.
        return layer.gameObject.activeInHierarchy && (layer.GetComponent<Graphic>()?.enabled ?? true);
    }

    GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject item = new GameObject(name);
        item.transform.SetParent(parent);
        item.SetActive(active);
        // TryAdd keeps the first object of each name, so the cell layers Cage, Exit, FakePrisoner
        // and Trap don't replace the mode buttons of those names.
        objects.TryAdd(name, item);
        return item;
    }

    /// <summary>Adds the component and sets its fields, serialized ones too, as a scene file would.</summary>
    static T Add<T>(GameObject item, params object[] fields) where T : Component, new()
    {
        T component = item.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    static void Set(object component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Fields come as name and value pairs. A private field declared in a base class isn't
            // found. An unknown name throws NullReferenceException, and a value of the wrong type
            // throws ArgumentException.
            component.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
    }

    TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        return Add<TextMeshProUGUI>(Make(name, parent), "text", text);
    }

    GameObject Button(string name, UnityAction click, Transform parent = null)
    {
        GameObject button = Make(name, parent);
        Add<Image>(button);
        Add<Button>(button).onClick.AddListener(click);
        return button;
    }

    void BuildLobby()
    {
        objects.Clear();
        Test test = Add<Test>(Make("Test"));
        test.connectionInfoText = Add<Text>(Make("ConnectionInfo"));
        test.joinBtn = Button("Join", test.Connect).GetComponent<Button>();
    }

    void BuildIngame()
    {
        objects.Clear();
        GameObject manager = Make("GameManager");
        // The six scripts share this object and its PhotonView, and PhotonView.RPC searches every
        // script on its own object, so an RPC sent through it reaches [PunRPC] methods on any of
        // them.
        PhotonView view = Add<PhotonView>(manager);
        GameManager gameManager = Add<GameManager>(manager);
        SelectPlayer selectPlayer = Add<SelectPlayer>(manager);
        SightControl sightControl = Add<SightControl>(manager);
        BlockPlay blockPlay = Add<BlockPlay>(manager);
        ChatSystem chatSystem = Add<ChatSystem>(manager);
        Cost cost = Add<Cost>(manager);

        GameObject blocks = Make("Blocks");
        Add<GridLayoutGroup>(blocks);
        Add<MapController>(blocks);
        TextMeshProUGUI errorMsg = Label("ErrorMsg", null);

        GameObject mapBuildUI = Make("MapBuildUI");
        Label("Width", Make("WidthBox", mapBuildUI.transform).transform, "0");
        Label("Height", Make("HeightBox", mapBuildUI.transform).transform, "0");
        for (int i = 0; i < 4; i++)
        {
            // Copied on each pass so each lambda keeps its own 0 to 3; capturing i would give
            // every button 4.
            int code = i;
            Button("MapBuild" + i, () => gameManager.MapBuild(code), mapBuildUI.transform);
        }
        Button("CreateMap", gameManager.CreateMap, mapBuildUI.transform);

        (string name, string field, UnityAction click)[] modes =
        {
            ("Cage", "cageSettingUI", gameManager.CageSetting_BtnUI),
            ("Exit", "exitSettingUI", gameManager.ExitSetting_BtnUI),
            ("ShadowRemover", "shadowRemoverUI", gameManager.ShadowRemover_BtnUI),
            ("PrisonerDeploy", "PrisonerDeployUI", gameManager.PrisonerDeploy_BtnUI),
            ("GuardDeploy", "GuardDeployUI", gameManager.GuardDeply_BtnUI),
            ("Hide", "hideUI", gameManager.Hide_BtnUI),
            ("FindHide", "findHideUI", gameManager.FineHide_BtnUI),
            ("FakePrisoner", "fakePrisonerUI", gameManager.FakePrisoner_BtnUI),
            ("Trap", "trapUI", gameManager.Trap_BtnUI),
        };
        GameObject[] playBtnsAll = new GameObject[modes.Length];
        // playBtnsAll keeps this order: index 4 is GuardDeploy, 5 Hide, 6 FindHide, 7 FakePrisoner
        // and 8 Trap, as the side lists below use.
        for (int i = 0; i < modes.Length; i++)
        {
            playBtnsAll[i] = Button(modes[i].name, modes[i].click);
            Label(modes[i].name + "Label", playBtnsAll[i].transform, modes[i].name);
            Set(gameManager, modes[i].field, playBtnsAll[i].GetComponent<Image>());
        }

        Image prisonerUI = Add<Image>(Make("PrisonerUI", Button("PrisonerSelect", selectPlayer.SelectPrisoner).transform));
        Image guardUI = Add<Image>(Make("GuardUI", Button("GuardSelect", selectPlayer.SelectGuard).transform));
        GameObject freeSight = Button("FreeSight", gameManager.OpenShadow);
        Button("DropDown", gameManager.OnOffDropDownBtn);
        GameObject dropdownBtn = Make("DropdownBtn", null, false);
        Label("DropdownLabel", dropdownBtn.transform, "test buttons");

        Set(gameManager, "PV", view, "errorMsg", errorMsg, "gameStartBtn", Button("GameStart", gameManager.GameStart), "blocks", blocks.transform, "mapBuildUI", mapBuildUI, "dropdownBtn", dropdownBtn);
        Set(selectPlayer, "gameManager", gameManager, "errorMsg", errorMsg, "prisonerUI", prisonerUI, "guardUI", guardUI, "playBtnsAll", playBtnsAll,
            "prisonerPlayBtns", new[] { playBtnsAll[5], playBtnsAll[7], playBtnsAll[8] }, "guardPlayBtns", new[] { playBtnsAll[4], playBtnsAll[6] },
            "prisonerChatBtn", Button("PrisonChat", chatSystem.TurnOnOffChatSystem), "guardChatBtn", Button("GuardChat", chatSystem.GuardTurnOnOffChatSystem),
            "freeSigth", freeSight);
        Set(blockPlay, "PV", view, "blocks", blocks.transform, "gameManager", gameManager);

        Set(sightControl, "PV", view, "guardSight", Label("GuardSightText", null), "prisonerSight", Label("PrisonerSightText", null));
        Button("GuardSightPlus", sightControl.Btn_GuardSightPlus);
        Button("GuardSightMinus", sightControl.Btn_GuardSightMinus);
        Button("PrisonerSightPlus", sightControl.Btn_PrisonerSightPlus);
        Button("PrisonerSightMinus", sightControl.Btn_PrisonerSightMinus);

        Set(cost, "PV", view, "startCostSetting", Label("StartCost", null, "0"), "ingameCost", Label("IngameCost", null, "0"));
        Button("StartCostPlus", cost.StartCostPlus);
        Button("StartCostMinus", cost.StartCostMinus);
        Button("CostSettingComplete", cost.CostSettingComplete);
        Button("CostRefresh", cost.CostRefesh);
        Button("CostPlus", cost.CostPlus);
        Button("CostMinus", cost.CostMinus);

        Set(chatSystem, "PV", view);
        foreach (string side in new[] { "Prison", "Guard" })
        {
            // For Guard, "chatGameObject" becomes "guardChatGameObject"; Prison names stay as
            // given.
            string Field(string name) => side == "Prison" ? name : "guard" + char.ToUpper(name[0]) + name.Substring(1);
            // The panel starts inactive, so its input field refuses "type" until the panel is
            // shown.
            GameObject panel = Make(side + "ChatPanel", null, false);
            GameObject content = Make(side + "Content", panel.transform);
            TextMeshProUGUI log = Label(side + "Log", content.transform);
            log.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
            Set(chatSystem, Field("chatGameObject"), panel, Field("inputField"), Add<TMP_InputField>(Make(side + "Input", panel.transform)), Field("chatText"), log, Field("content"), content);
        }
        GameObject freeChatObject = Make("FreeChatBox", null, false);
        // FreeInput is inactive and outside FreeChatBox, so showing the box does not activate it.
        Set(chatSystem, "freeChatObject", freeChatObject, "freeChatText", Label("FreeChatText", freeChatObject.transform), "freeinputField", Add<TMP_InputField>(Make("FreeInput", null, false)));
        Button("FreeChat", chatSystem.TurnOnFreeChatInputField);

        GameObject counter = Make("Counter");
        // Counter has its own PhotonView, so RPCs sent through it reach only Counter's scripts.
        Add<TestScec>(counter, "PV", Add<PhotonView>(counter), "text", Add<Text>(counter, "text", "0"));

        BuildBlock();
    }

    /// <summary>The Block prefab: a board cell and its 13 layers, registered for Resources.Load.</summary>
    void BuildBlock()
    {
        GameObject block = Make("Block");
        block.tag = "slot";
        // The box matches the grid's 100 spacing, so neighbouring cells only touch. Centres 100
        // apart give 200, which is not less than 100 + 100, so no trigger fires.
        Add<BoxCollider2D>(block, "size", new Vector2(100, 100));
        BlockSetting setting = Add<BlockSetting>(block);
        Button button = Add<Button>(block);
        foreach (UnityAction click in new UnityAction[] { setting.CageSetting_btn, setting.ExitSetting_btn, setting.PrisonerSetting_btn, setting.GuardSetting_btn, setting.CleanSetting_btn, setting.FakePrisoner_btn, setting.Trap_btn })
        {
            button.onClick.AddListener(click);
        }
        Label("Index", block.transform);
        string[] layers = { "Cage", "Exit", "Prisoner", "Guard", "Shadow", "Black", "GuardSight", "PrisonerSight", "PrisonerChecker", "FakePrisoner", "Trap", "Cover" };
        for (int layer = 1; layer <= 12; layer++)
        {
            GameObject item = Make(layers[layer - 1], block.transform, layer is not (3 or 4 or 7 or 8 or 9 or 10 or 11));
            if (layer is 7 or 8 or 9)
            {
                // These boxes keep size zero, so they overlap a box only when their centre lies
                // strictly inside it, as in their own cell's box. They never overlap each other.
                Add<BoxCollider2D>(item);
            }
            else
            {
                Add<Image>(item, "enabled", layer is 5 or 6);
            }
        }
        Add<GuardSight>(block.transform.GetChild(7).gameObject);
        Add<PrisonerSight>(block.transform.GetChild(8).gameObject);
        Add<PrisonerChecker>(block.transform.GetChild(9).gameObject);
        // Registering takes the block and its layers out of the scene, so Blocks starts empty and
        // the prefab runs no Start, though objects still lists its names.
        Resources.Register("Block", block);
    }
}
