// Unity's part, host side: starts the player with the scenes, prefabs and assets registered, and
// carries out the typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the session's asset set and quit flag in statics. Command and Show only see what the scene
/// loading that Start begins has brought in.
/// </summary>
public static class World
{
    public const string FirstScene = "MainMenuScene";
    public static GameAssets Assets { get; private set; }
    public static bool Quit { get; private set; }

    /// <summary>A clean world with everything registered, and the first scene on its way.</summary>
    public static void Start(int seed, string firstScene = FirstScene)
    {
        Engine.Reset();
        // A new play session starts with the game's statics cleared, as Unity's domain reload does.
        foreach (var type in typeof(Bootstraper).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (var f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType) f.SetValue(null, null);
        // The sweep above clears only statics in Bootstraper's assembly that are reference-typed
        // and neither const nor readonly. Value-typed and readonly statics keep what an earlier
        // session left. Seeding here restarts UnityEngine.Random, so each Start with the same seed
        // draws the same sequence.
        UnityEngine.Random.InitState(seed);
        Quit = false;
        // A quit raised by the game sets the same flag that the quit command sets.
        Engine.QuitRequested += () => Quit = true;
        // The prefabs are built from the new asset set, and scene registration takes both.
        // Registration comes before the load of the first scene.
        Assets = new GameAssets();
        var prefabs = new GamePrefabs(Assets);
        GameScenes.Register(Assets, prefabs);
        SceneManager.LoadSceneAsync(firstScene);
        Engine.Frame();
    }

    /// <summary>Carries out one command line; returns what it prints.</summary>
    public static string Command(string line)
    {
        // Extra spaces are dropped, so "look  5   -2" splits into look, 5 and -2.
        var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return "";
        // Arguments are parsed with the invariant culture, so "0.5" means one half under any
        // machine locale. A missing argument throws IndexOutOfRangeException, and text that is not
        // a number throws FormatException; neither is caught here.
        float F(int i) => float.Parse(parts[i], CultureInfo.InvariantCulture);
        switch (parts[0])
        {
            case "wait": Engine.Wait(F(1)); return "";
            case "show": return Show();
            case "quit": Quit = true; return "";
            case "press": case "release":
                // Key names are looked up case-sensitively, so "W" is unknown. A press with no key
                // name gives the same message.
                if (parts.Length < 2 || !Keys.TryGetValue(parts[1], out var path)) return $"unknown key: {line}";
                // Pressing a key already held, or releasing one not held, raises nothing, because
                // SetButton only reacts when the set of pressed paths changes.
                InputSystem.SetButton(path, parts[0] == "press");
                return "";
            case "click":
                // The name is the rest of the raw line after "click " (six characters), so a name
                // may contain spaces: "click Play Button" looks for "Play Button".
                var name = line.Substring(6).Trim();
                // FindObjectsByType skips inactive objects by default. The result is unsorted, so
                // when several objects share a name, which one gets clicked is not fixed.
                var target = Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).FirstOrDefault(t => t.name == name)?.gameObject;
                if (target == null) return $"nothing named {name} on screen";
                var data = new PointerEventData(EventSystem.current) { position = target.transform.position };
                // The five events go out in a real mouse's order (enter, down, up, click, exit),
                // so handlers that track hover or press see a whole click and end unhovered.
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
                ExecuteEvents.Execute(target, data, ExecuteEvents.pointerExitHandler);
                return "";
            case "look":
                // The delta lasts exactly one frame before it is zeroed: "look 10 0" gives one
                // frame of 10 units of horizontal movement.
                InputSystem.SetMouseDelta(new Vector2(F(1), F(2)));
                Engine.Frame();
                InputSystem.SetMouseDelta(Vector2.zero);
                return "";
            default: return $"unknown command: {line}";
        }
    }

    /// <summary>
    /// Each path here is bound by Input's maps, so every listed name drives an action; lmb feeds
    /// both LMB and UseCursour.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<string, string> Keys = new System.Collections.Generic.Dictionary<string, string>
    {
        ["w"] = "<Keyboard>/w", ["a"] = "<Keyboard>/a", ["s"] = "<Keyboard>/s", ["d"] = "<Keyboard>/d",
        ["space"] = "<Keyboard>/space", ["shift"] = "<Keyboard>/leftShift", ["ctrl"] = "<Keyboard>/leftCtrl",
        ["e"] = "<Keyboard>/e", ["z"] = "<Keyboard>/z", ["x"] = "<Keyboard>/x", ["c"] = "<Keyboard>/c", ["lmb"] = "<Mouse>/leftButton",
    };

    /// <summary>
    /// Null when no SceneContext is found in the loaded scenes.
    /// </summary>
    public static GameManager Map => Object.FindFirstObjectByType<SceneContext>()?.Container?.Resolve<GameManager>();

    /// <summary>
    /// Builds a text snapshot section by section. Each section prints only what it finds, so an
    /// empty world still yields the scenes line.
    /// </summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine($"scenes: {string.Join(", ", Engine.LoadedSceneNames)}");
        var player = Object.FindFirstObjectByType<Player>();
        var map = Map;
        if (player != null)
        {
            var p = player.transform.position;
            // With no map, room, row and column print as empty, since null interpolates as
            // nothing.
            var room = map?.GetLocation(map.CurrentRow, map.CurrentColumn);
            sb.AppendLine(FormattableString.Invariant($"player: room {room?.location} ({map?.CurrentRow}, {map?.CurrentColumn}) at ({p.x:F1}, {p.y:F1}, {p.z:F1}) yaw {player.PlayerCtrl?.CamController.Cam.eulerAngles.y:F0}"));
            var c = player.PlayerChar;
            if (c != null) sb.AppendLine($"stats: health {c.CurrentHealth}/{c.MaxHealth}, damage {c.CurrentDamage}, speed x{c.SpeedMultiplier}, armour {c.CurrentArmor}");
        }
        foreach (var c in Object.FindObjectsByType<Character>(FindObjectsSortMode.None))
            if (c.gameObject != player?.gameObject)
                sb.AppendLine(FormattableString.Invariant($"character {c.name}: {c.CurrentHealth}/{c.MaxHealth} at ({c.transform.position.x:F1}, {c.transform.position.y:F1}, {c.transform.position.z:F1})"));
        foreach (var h in Object.FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None).Where(m => m is EvilZoneController || m is Destroyer))
            sb.AppendLine(FormattableString.Invariant($"hazard {h.name} at ({h.transform.position.x:F1}, {h.transform.position.z:F1}): {(((Component)Build.Get(h, "destroyer")).gameObject.activeSelf ? "hurting" : "warning")}"));
        // Empty texts, and texts scaled to 0.01 or less on x, count as not shown. The parent's
        // name tells same-named texts apart.
        foreach (var t in Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None))
            if (t.text != "" && t.transform.lossyScale.x > 0.01f) sb.AppendLine($"text {t.transform.parent?.name}/{t.name}: {t.text}");
        foreach (var skill in Object.FindObjectsByType<SkillButtonOnHUD>(FindObjectsSortMode.None))
        {
            var sprite = (Image)Build.Get(skill, "skillSprite");
            // Only skills whose sprite object is active are printed, with "Skill" cut from the
            // name, so ZSkill prints as Z.
            if (sprite.gameObject.activeSelf) sb.AppendLine($"skill {skill.name.Replace("Skill", "")}: {sprite.sprite?.name}");
        }
        // Buttons use the same scale test as texts; one that is not interactable is marked "(not
        // now)".
        foreach (var b in Object.FindObjectsByType<Button>(FindObjectsSortMode.None).Where(b => b.transform.lossyScale.x > 0.01f))
            sb.AppendLine(FormattableString.Invariant($"button {b.name} at ({b.transform.position.x:F0}, {b.transform.position.y:F0}){(b.interactable ? "" : " (not now)")}"));
        foreach (var u in Object.FindObjectsByType<UpgradeSystem>(FindObjectsSortMode.None))
        {
            var cursor = (RectTransform)Build.Get(u, "cursor");
            // The cursor is printed only while baseFace is inactive.
            if (((GameObject)Build.Get(u, "baseFace")).activeSelf == false)
                sb.AppendLine(FormattableString.Invariant($"cursor at ({cursor.position.x:F0}, {cursor.position.y:F0})"));
        }
        foreach (var s in Object.FindObjectsByType<Slider>(FindObjectsSortMode.None))
            sb.AppendLine(FormattableString.Invariant($"slider {s.name}: {s.value:0.#}/{s.maxValue:0.#}"));
        foreach (var i in Object.FindObjectsByType<Image>(FindObjectsSortMode.None))
            if (i.fillAmount > 0 && i.fillAmount < 1) sb.AppendLine(FormattableString.Invariant($"image {i.transform.parent?.name}/{i.name}: {i.fillAmount:P0} filled"));
        var fader = Object.FindFirstObjectByType<Fader>();
        if (fader != null)
        {
            var cof = ((Material)Build.Get(fader, "mat")).GetFloat("_FadeCof");
            // _FadeCof at 0.999 or above reads as covered, at -0.999 or below as clear, and
            // anything between, such as 0.2, as fading.
            sb.AppendLine($"screen: {(cof >= 0.999f ? "covered" : cof <= -0.999f ? "clear" : "fading")}");
        }
        // Only the first LocationLoader found is used; with none, overlay is null and the map is
        // skipped.
        var overlay = Object.FindObjectsByType<LocationLoader>(FindObjectsSortMode.None).Select(l => (GridLayoutGroup)Build.Get(l, "face")).FirstOrDefault();
        if (overlay != null && overlay.gameObject.activeInHierarchy && map != null)
        {
            sb.AppendLine("map (@ you, # visited, + room, . none):");
            // LocationLoader makes the cells from the top row down, so child order is the printed order.
            var cells = overlay.GetComponentsInChildren<LocationLoaderCell>();
            for (int r = 0; r < map.Rows; r++)
            {
                var row = new StringBuilder("  ");
                for (int c = 0; c < map.Columns; c++)
                {
                    // Cells are read row by row: with 4 columns, row 2 column 1 is cell 9. The
                    // grid must hold at least Rows × Columns cells.
                    var cell = cells[r * map.Columns + c];
                    var roomImage = (Image)Build.Get(cell, "room");
                    // The player marker wins over the room colour. Any colour other than pure
                    // black or white prints as +.
                    row.Append(((Image)Build.Get(cell, "player")).gameObject.activeSelf ? '@'
                        : roomImage.color == Color.black ? '.' : roomImage.color == Color.white ? '#' : '+');
                }
                sb.AppendLine(row.ToString());
            }
        }
        // Drops the last line break.
        return sb.ToString().TrimEnd();
    }
}
