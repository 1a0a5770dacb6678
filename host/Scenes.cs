// Unity's part, host side: the scenes the game loads by name, built as their scene files would be,
// with only the objects and fields the code reads.
using System;
using CamInteractions;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Zenject;
using static Build;

/// <summary>
/// Registers each scene as a builder delegate and holds those builders. The builders lay out
/// objects and wire their serialized fields by name.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Each registration is a lambda, so nothing is built until the scene is loaded, and the one
    /// assets and prefabs pair is shared by every load. The room scene names match the location
    /// names in GameAssets.
    /// </summary>
    public static void Register(GameAssets assets, GamePrefabs prefabs)
    {
        Engine.RegisterScene("GameOperationScene", () => GameOperation(assets, prefabs));
        Engine.RegisterScene("StartRoom", () => Room<StartLocationBootstraper>("StartRoom", prefabs, StartRoom));
        // The arena has three spawn points at three corners of a 10 by 10 square, 1 unit above the
        // floor. The boss room has one, at the centre.
        Engine.RegisterScene("ArenaRoom", () => Room<ArenaLocationBootstraper>("ArenaRoom", prefabs,
            (b, r) => Spawns(b, r, new Vector3(-5, 1, -5), new Vector3(5, 1, -5), new Vector3(5, 1, 5))));
        Engine.RegisterScene("BossRoom", () => Room<ArenaLocationBootstraper>("BossRoom", prefabs, (b, r) =>
        {
            // The zone groups go in before the spawn point, and both hang under the room root.
            prefabs.ZoneGroups(r);
            Spawns(b, r, new Vector3(0, 1, 0));
        }));
        Engine.RegisterScene("UpgradeRoom", () => Room<UpgradeLocationBootstraper>("UpgradeRoom", prefabs, UpgradeRoom));
        Engine.RegisterScene("EndRoom", () => Room<EndLocationBootstraper>("EndRoom", prefabs, (b, r) =>
        {
            // The exit trigger stands 7 units towards the backward side, 4 wide and 3 high.
            var exit = Obj("Exit", r, new Vector3(0, 1.5f, -7));
            Box(exit, new Vector3(4, 3, 1), true);
            Add<EndGameOnContact>(exit, ("locationBootstraper", b));
        }));
        Engine.RegisterScene("MainMenuScene", MainMenu);
        // The opening story leads into the game with withoutFadeOut true. The losing and winning
        // stories lead back to the menu with it false.
        Engine.RegisterScene("StoryScene", () => Story("GameOperationScene", true,
            ("Guide", "The dungeon shifts its rooms every night."), ("Guide", "Break the doors, clear the arenas, find the way out."),
            ("You", "Then I go in.")));
        Engine.RegisterScene("LoseGameScene", () => Story("MainMenuScene", false, ("Guide", "The dungeon keeps you this time.")));
        Engine.RegisterScene("EndGameScene", () => Story("MainMenuScene", false, ("Guide", "You found the way out."), ("You", "Until the next night.")));
    }

    private static void GameOperation(GameAssets assets, GamePrefabs prefabs)
    {
        var context = Obj("SceneContext");
        var sceneContext = context.AddComponent<SceneContext>();
        var inputInstaller = context.AddComponent<InputControllerInstaller>();
        var playerInstaller = context.AddComponent<PlayerInstaller>();
        // The map is 10 rows by 10 columns, drawn from the five locations in GameAssets.
        var mapInstaller = Add<GameManagerInstaller>(context, ("rows", 10), ("columns", 10), ("locs", assets.Locations));
        var upgradeInstaller = Add<UpgradeRepoInstaller>(context, ("effects", assets.Upgrades));
        var portInstaller = context.AddComponent<CoroutinePortInstaller>();
        // The installers are listed on the scene context in this order: input, player, map,
        // upgrade, coroutine port.
        sceneContext.Installers.AddRange(new MonoInstaller[] { inputInstaller, playerInstaller, mapInstaller, upgradeInstaller, portInstaller });
        portInstaller.coroutinePort = Obj("CoroutinePort").AddComponent<CoroutinePort>();

        // The player starts 1.05 units up, the same height as every room's exit points and the
        // start room's restart point.
        var player = Obj("Player", null, new Vector3(0, 1.05f, 0));
        var cc = player.AddComponent<CharacterController>();
        cc.radius = 0.4f;
        var effects = Add<EffectListController>(player, ("baseEffects", assets.BaseEffects));
        var character = Add<Character>(player, ("effectController", effects));
        var controller = player.AddComponent<PlayerController>();
        var rotater = player.AddComponent<CamRotater>();
        // The camera chain runs from the player to a pivot 0.6 units up, then to the camera.
        // CamRotater turns the camera's transform, while the player installer receives the pivot.
        var pivot = Obj("CameraPivot", player.transform, new Vector3(0, 0.6f, 0));
        var camObj = Obj("Main Camera", pivot.transform);
        camObj.tag = "MainCamera";
        var cam = camObj.AddComponent<Camera>();
        // The interactor tests against every layer, up to 4 units away.
        Add<CamInteractor>(camObj, ("cam", cam), ("layerMask", (LayerMask)Physics.AllLayers), ("distance", 4f));
        Set(rotater, "cam", camObj.transform);
        Set(playerInstaller, "cam", pivot.transform);
        var playerData = Add<Player>(player, ("enterDuration", 1f), ("playerCamera", cam), ("enter", Clip("enter", 1f)), ("exit", Clip("exit", 1f)));
        // The hands hang from the camera, 0.3 below and 0.5 in front, so they follow its turning.
        var hands = Obj("Hands", camObj.transform, new Vector3(0, -0.3f, 0.5f));
        var handAnimator = hands.AddComponent<Animator>();
        Add<HandAnimation>(hands, ("player", character), ("playerController", controller), ("animator", handAnimator));
        Add<PlayAudioOnAttack>(hands, ("player", character), ("playerController", controller), ("walkAudio", Audio(hands, Clip("steps", 0.5f), true)),
            ("attackClips", new[] { Clip("attack1", 0.4f), Clip("attack2", 0.4f), Clip("attack3", 0.4f) }));

        var hud = Canvas("HUD");
        var skills = new SkillButtonOnHUD[3];
        for (int i = 0; i < 3; i++)
        {
            // The three slots sit at x of -100, 0 and 100, 460 pixels below the HUD centre, and
            // take the names SkillZ, SkillX and SkillC from the string's letters. Each has a
            // hidden sprite and a cooldown image with fill 0.
            var slot = Ui($"Skill{"ZXC"[i]}", hud, new Vector2(-100 + 100 * i, -460), new Vector2(80, 80));
            skills[i] = Add<SkillButtonOnHUD>(slot.gameObject, ("skillSprite", Image("Sprite", slot, Vector2.zero, new Vector2(80, 80), false)),
                ("skillRecoil", Image("Cooldown", slot, Vector2.zero, new Vector2(80, 80), true, 0)));
        }
        // The health bar sits left of the slots at x -700, with its text 40 pixels above it.
        var bar = Ui("HealthBar", hud, new Vector2(-700, -460), new Vector2(300, 30)).gameObject.AddComponent<Slider>();
        Add<PlayerHud>(hud.gameObject, ("hpText", Text("Health", hud, new Vector2(-700, -420))), ("hpBar", bar), ("skills", skills),
            ("player", character), ("effects", effects));

        // The map overlay starts hidden. At 400 by 400 it fits a 10 by 10 grid of 40 pixel cells.
        var overlay = Ui("MapOverlay", hud, Vector2.zero, new Vector2(400, 400), false);
        var loader = Add<LocationLoader>(Obj("LocationLoader"), ("face", overlay.gameObject.AddComponent<GridLayoutGroup>()), ("pref", prefabs.Cell),
            ("duration", 1.5f));

        // The looping battle track is a blank 120 second clip of 5,292,000 samples.
        var music = Audio(Obj("BattleMusic"), Clip("battle", 120f), true);

        Add<Bootstraper>(Obj("Bootstraper"), ("playerData", playerData), ("locationLoader", loader), ("playerConfig", assets.PlayerConfig),
            ("camConfig", assets.CamConfig), ("playerController", controller), ("camRotater", rotater), ("player", character), ("battleMusic", music));
    }

    /// <summary>
    /// Yaw is in degrees about the up axis: Forward 0 faces +z, Right 90 faces +x, Backward 180
    /// faces -z, and Left 270 faces -x. Each field name is the bootstraper field that gets that
    /// side's door.
    /// </summary>
    private static readonly (LocationDoors side, string field, float yaw)[] Sides =
    {
        (LocationDoors.Forward, "DoorFWD", 0), (LocationDoors.Backward, "DoorBWD", 180),
        (LocationDoors.Left, "DoorLFT", 270), (LocationDoors.Right, "DoorRGT", 90),
    };

    /// <summary>A room: a 20 by 20 floor with a low wall round it that a jump clears, a door on each side, a fall zone
    /// below, and its bootstraper.</summary>
    private static void Room<T>(string name, GamePrefabs prefabs, Action<T, Transform> parts) where T : LocationBootstraper
    {
        var root = Obj(name).transform;
        // The floor's top is at height 0, since it is a 1-unit-thick box centred half a unit down.
        Box(Obj("Floor", root, new Vector3(0, -0.5f, 0)), new Vector3(20, 1, 20));
        var ui = Canvas("RoomUI", root);
        // The bootstraper is added before the doors so that each DoorFromRoom can be stored into
        // it as soon as it is made.
        var boot = root.gameObject.AddComponent<T>();
        foreach (var (side, field, yaw) in Sides)
        {
            var rot = Quaternion.Euler(0, yaw, 0);
            // dir is the unit vector for the side. For Forward it is (0, 0, 1), so that wall
            // centres at (0, 0.4, 9.75).
            var dir = rot * Vector3.forward;
            // Each wall is 0.8 high and 0.5 thick, spanning 9.5 to 10 from the centre; its length
            // of 20 covers the whole side.
            Box(Obj($"Wall{side}", root, dir * 9.75f + Vector3.up * 0.4f, yaw), new Vector3(20, 0.8f, 0.5f));
            // The door stands at 10.3, just outside the wall. It is 3 by 3 with its centre 1.5 up,
            // so its base is at floor level.
            var door = Obj($"Door{side}", root, dir * 10.3f + Vector3.up * 1.5f, yaw);
            Box(door, new Vector3(3, 3, 0.5f));
            // Exit points stand 8 out at player height and face back into the room, with yaw plus
            // 180; enter points stand 10 out. The ring image starts hidden and empty. Every room
            // shares the one BreakableDoor and ClosedDoor from GamePrefabs.
            Set(boot, field, Add<DoorFromRoom>(door, ("door", side), ("timeToOpen", 1.5f),
                ("uiInteractZone", Image($"Ring{side}", ui, Vector2.zero, new Vector2(60, 60), false, 0)),
                ("exitPoint", Obj($"Exit{side}", root, dir * 8 + Vector3.up * 1.05f, yaw + 180).transform),
                ("enterPoint", Obj($"Enter{side}", root, dir * 10 + Vector3.up * 1.65f, yaw).transform),
                ("doorParent", Obj($"DoorParent{side}", root, dir * 10 + Vector3.up * 1.5f, yaw).transform),
                ("destroyableDoor", prefabs.BreakableDoor), ("closedDoor", prefabs.ClosedDoor)));
        }
        // The fall trigger is 80 by 80 and sits 12 below the floor. Its area reaches far past
        // every edge of the 20 by 20 floor.
        var fall = Obj("FallZone", root, new Vector3(0, -12, 0));
        Box(fall, new Vector3(80, 2, 80), true);
        Add<RespawnOnContact>(fall, ("locationBootstraper", boot));
        // The room's own parts are added last, once the doors, walls and bootstraper already
        // exist.
        parts(boot, root);
    }

    private static void Spawns(ArenaLocationBootstraper boot, Transform room, params Vector3[] points)
    {
        var spawns = new Transform[points.Length];
        // Spawn points are named Spawn0 onward in argument order, and the array replaces
        // enemySpawns whole.
        for (int i = 0; i < points.Length; i++) spawns[i] = Obj($"Spawn{i}", room, points[i]).transform;
        Set(boot, "enemySpawns", spawns);
    }

    private static Button Button(string name, Transform parent, Vector2 position, Vector2 size, UnityEngine.Events.UnityAction onClick)
    {
        // Unlike other images, buttons are raycast targets so that they can be clicked.
        var b = Image(name, parent, position, size, true, 1, true).gameObject.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    private static UpgradeCard Card(string name, Transform parent, Vector2 position)
    {
        // A card is 150 by 160, with its picture 30 above the centre, its name 30 below and its
        // description 60 below.
        var card = Ui(name, parent, position, new Vector2(150, 160));
        return Add<UpgradeCard>(card.gameObject, ("sprite", Image("Picture", card, new Vector2(0, 30), new Vector2(80, 80))),
            ("effectName", Text("Name", card, new Vector2(0, -30))), ("description", Text("Description", card, new Vector2(0, -60))),
            ("duration", 0.3f), ("offsetWhenClick", new Vector2(0, 40)));
    }

    /// <summary>The terminal in the middle of the room and its screen: three cards, Use, the key choice face and the cursor.</summary>
    private static void UpgradeRoom(UpgradeLocationBootstraper boot, Transform root)
    {
        Obj("EventSystem", root).AddComponent<UnityEngine.EventSystems.EventSystem>();
        var terminal = Obj("Terminal", root, new Vector3(0, 1, 0));
        // The terminal box is 2 high and centred 1 up, so it stands on the floor.
        Box(terminal, new Vector3(1, 2, 1));
        var screen = Canvas("TerminalScreen", root);
        var system = screen.gameObject.AddComponent<UpgradeSystem>();
        var cards = new UpgradeCard[3];
        for (int i = 0; i < 3; i++)
        {
            // index copies i because a for loop shares one variable across its iterations.
            // Capturing i directly would make every button pass 3.
            int index = i;
            cards[i] = Card($"Card{i}", screen, new Vector2(-170 + 170 * i, 130));
            Button($"Pick{i}", cards[i].transform, Vector2.zero, new Vector2(150, 160), () => system.SelectedUpgrade(index));
        }
        Button("Use", screen, new Vector2(0, -20), new Vector2(160, 50), system.OnUseUpgrade);
        // The key choice face starts hidden. Its three key buttons line up under the cards' x
        // positions, each with a selection mark 50 below it.
        var keyFace = Ui("KeyChoice", screen, Vector2.zero, new Vector2(512, 512), false);
        var panels = new Image[3];
        var marks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            panels[i] = Button($"Key{"ZXC"[i]}", keyFace, new Vector2(-170 + 170 * i, -110), new Vector2(100, 80), () => system.SelectButton(index)).GetComponent<Image>();
            marks[i] = Image($"Selected{"ZXC"[i]}", panels[i].transform, new Vector2(0, -50), new Vector2(100, 10)).gameObject;
        }
        var concrete = Card("Chosen", keyFace, new Vector2(200, 200));
        Button("Confirm", keyFace, new Vector2(0, -210), new Vector2(160, 50), system.InjectActiveUpgradeOnButton);
        // The idle face starts active while the key choice face starts hidden; the system gets
        // them as baseFace and selectButtonFace.
        var baseFace = Image("Idle", screen, Vector2.zero, new Vector2(512, 512)).gameObject;
        With(system, ("cards", cards), ("concreteCard", concrete), ("buttonPanels", panels), ("isSelectPanels", marks), ("baseFace", baseFace),
            ("selectButtonFace", keyFace.gameObject), ("cursor", Image("Cursor", screen, Vector2.zero, new Vector2(10, 10)).rectTransform));
        // The terminal's hold ring starts hidden and empty, like the door rings.
        var ring = Image("RingTerminal", screen, Vector2.zero, new Vector2(60, 60), false, 0);
        // camTarget stands 1.6 up and 1.2 towards the backward side. The monitor sits 0.6 above
        // the terminal's centre.
        var pc = Add<UpgradePCInteract>(terminal, ("timeToUse", 1.5f), ("uiInteractZone", ring), ("upSys", system), ("duration", 1f),
            ("camTarget", Obj("TerminalView", root, new Vector3(0, 1.6f, -1.2f)).transform), ("monitor", Obj("Monitor", terminal.transform, new Vector3(0, 0.6f, 0)).transform));
        Set(boot, "upgradePC", pc);
    }

    /// <summary>The menu: Play, About (with Back), Controls (a sliding panel with Close) and Exit, animated by ButtonAnimator.</summary>
    private static void MainMenu()
    {
        var canvas = Canvas("Menu");
        var main = Ui("Main", canvas, Vector2.zero, new Vector2(400, 600));
        // About starts hidden, while Main and the controls panel start active.
        var about = Ui("About", canvas, Vector2.zero, new Vector2(600, 400), false);
        var menu = Add<MainMenuController>(canvas.gameObject, ("mainMenu", main.gameObject), ("aboutUs", about.gameObject));
        var panel = Ui("ControlsPanel", canvas, Vector2.zero, new Vector2(600, 400));
        var shower = Add<PanelShower>(canvas.gameObject, ("panel", panel));
        var loader = canvas.gameObject.AddComponent<LoadSceneButton>();
        // Play loads StoryScene by its registered name.
        Button("Play", main, new Vector2(0, 150), new Vector2(300, 80), () => loader.LoadScene("StoryScene"));
        Button("AboutButton", main, new Vector2(0, 50), new Vector2(300, 80), menu.OpenAboutUs);
        Button("Controls", main, new Vector2(0, -50), new Vector2(300, 80), shower.ShowPanel);
        var exit = canvas.gameObject.AddComponent<ExitButton>();
        Button("Exit", main, new Vector2(0, -150), new Vector2(300, 80), exit.ExitOnClick);
        Text("AboutText", about, new Vector2(0, 80), "A dungeon of shifting rooms.");
        Button("Back", about, new Vector2(0, -120), new Vector2(300, 80), menu.CloseAdoutUs);
        Text("MoveKeys", panel, new Vector2(0, 140), "W A S D move, Shift runs, Ctrl crouches, Space jumps");
        Text("FightKeys", panel, new Vector2(0, 70), "Left mouse attacks, Z X C use skills");
        Text("UseKeys", panel, new Vector2(0, 0), "Hold E at a door or a terminal");
        Button("Close", panel, new Vector2(0, -140), new Vector2(200, 60), shower.HidePanel);
        // ButtonAnimator is added after every button exists.
        canvas.gameObject.AddComponent<ButtonAnimator>();
    }

    /// <summary>A story: a picture flipped away by the first skip, the lines, another picture flipped in by the last skip, then the next scene.</summary>
    private static void Story(string next, bool withoutFadeOut, params (string name, string text)[] lines)
    {
        var canvas = Canvas("Story");
        var printerObj = canvas.gameObject;
        // The printer lives on the canvas object, which is also handed to the story as
        // dialogePrinter.
        var printer = Add<DialogePrinter>(printerObj, ("oText", Text("Line", canvas, new Vector2(0, -300))),
            ("nameText", Text("Speaker", canvas, new Vector2(0, -240))), ("secBetweenChar", 0.03f));
        var dialoges = new StoryController.StoryDialoge[lines.Length];
        // Each (name, text) pair becomes one StoryDialoge, kept in order.
        for (int i = 0; i < lines.Length; i++) dialoges[i] = new StoryController.StoryDialoge { name = lines[i].name, textToPring = lines[i].text };
        var opening = Image("Opening", canvas, Vector2.zero, new Vector2(800, 400)).gameObject;
        // The opening picture starts shown and the closing one hidden.
        var closing = Image("Closing", canvas, Vector2.zero, new Vector2(800, 400), false).gameObject;
        var story = Add<StoryController>(Obj("StoryController"), ("flipActive", new[] { opening }), ("flipSecond", new[] { closing }),
            ("dialogePrinter", printerObj), ("storyDialoges", dialoges), ("firstSwith", true), ("secondSwith", true), ("loadNextScene", true),
            ("loadNextSceneWithoutFadeOut", withoutFadeOut), ("nextScene", next));
        var skip = Button("Skip", canvas, new Vector2(800, -450), new Vector2(200, 60), printer.Break);
        // Skip gets two listeners, added in this order: the printer's Break first, then the
        // story's OnSkip.
        skip.onClick.AddListener(story.OnSkip);
    }

    private static void StartRoom(StartLocationBootstraper boot, Transform root)
    {
        // The intro camera is tagged MainCamera but starts inactive, 4 up and 8 towards the
        // backward side.
        var animCamera = Obj("IntroCamera", root, new Vector3(0, 4, -8));
        animCamera.tag = "MainCamera";
        animCamera.AddComponent<Camera>();
        animCamera.SetActive(false);
        var director = Add<PlayableDirector>(Obj("Intro", root), ("duration", 3.0));
        // When the director stops, the bootstraper is told the start animation has ended.
        director.stopped += _ => boot.EndStartAnimation();
        Set(boot, "startGameDirectior", director);
        Set(boot, "animCamera", animCamera);
        // The restart point is at the room centre, at player height.
        Set(boot, "restartTarget", Obj("RestartPoint", root, new Vector3(0, 1.05f, 0)).transform);
    }
}
