// Unity's part, host side: helpers that build objects and assets as a scene file would hold them,
// setting serialized fields by name. Art is blank.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// Instance members of any visibility; static members are never matched by Set or Get.
    /// </summary>
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>Sets a serialized field (or property) by name, as the scene data would.</summary>
    public static void Set(object target, string member, object value)
    {
        // Walks from the runtime type up through its bases, asking each level only for what it
        // declares, so private fields of base classes are found too. At each level a field wins
        // over a property, and the first level with a match wins. A property without a setter is
        // passed over. With no match anywhere it throws MissingMemberException naming the runtime
        // type.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
            var p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    public static object Get(object target, string member)
    {
        // Same search as Set, but any property found is read, whether or not it is writable.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(member, Any | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
            var p = t.GetProperty(member, Any | BindingFlags.DeclaredOnly);
            if (p != null) return p.GetValue(target);
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    public static T With<T>(T target, params (string member, object value)[] values)
    {
        // Pairs are applied in order, so a repeated name ends with its last value. The same target
        // comes back for chaining.
        foreach (var (m, v) in values) Set(target, m, v);
        return target;
    }

    public static GameObject Obj(string name, Transform parent = null, Vector3? position = null, float yaw = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // Position and yaw are set after parenting, so they are local to the parent, or world
        // values when there is no parent.
        go.transform.localPosition = position ?? Vector3.zero;
        go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    /// <summary>
    /// The component is added first and its fields are set afterwards; the same instance is
    /// returned.
    /// </summary>
    public static T Add<T>(GameObject go, params (string member, object value)[] values) where T : Component =>
        With(go.AddComponent<T>(), values);

    public static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A UI element; positions are screen pixels relative to the parent element.</summary>
    public static RectTransform Ui(string name, Transform parent, Vector2 position, Vector2 size, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.anchoredPosition = position;
        rt.sizeDelta = size;
        // Position and size are set before deactivating, so an element created inactive still has
        // its layout.
        go.SetActive(active);
        return rt;
    }

    /// <summary>A full-screen canvas: its centre is the screen's centre.</summary>
    public static RectTransform Canvas(string name, Transform parent = null)
    {
        // For a 1920 by 1080 screen the canvas sits at (960, 540) with size 1920 by 1080.
        var rt = Ui(name, parent, new Vector2(Screen.width / 2f, Screen.height / 2f), new Vector2(Screen.width, Screen.height));
        rt.gameObject.AddComponent<Canvas>();
        return rt;
    }

    public static Image Image(string name, Transform parent, Vector2 position, Vector2 size, bool active = true, float fill = 1, bool raycast = false)
    {
        var img = Ui(name, parent, position, size, active).gameObject.AddComponent<Image>();
        img.fillAmount = fill;
        // Raycast targets are off unless asked for, so only elements such as buttons catch clicks.
        // Fill runs from 0, empty, to 1, full.
        img.raycastTarget = raycast;
        img.sprite = Sprite(name);
        return img;
    }

    public static TMP_Text Text(string name, Transform parent, Vector2 position, string text = "")
    {
        // Every text box is 400 by 60 pixels, whatever its text.
        var t = Ui(name, parent, position, new Vector2(400, 60)).gameObject.AddComponent<TextMeshProUGUI>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    public static Sprite Sprite(string name)
    {
        // Each call makes its own 1 by 1 texture with the pivot at the centre; only the name tells
        // the sprites apart.
        var s = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// Mono at 44100 samples a second, truncated. 1.5 seconds gives 66150 samples and 0.3 seconds
    /// gives 13230.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    public static AudioSource Audio(GameObject go, AudioClip clip, bool loop = false)
    {
        var a = go.AddComponent<AudioSource>();
        a.clip = clip;
        a.loop = loop;
        return a;
    }

    public static T Asset<T>(string name, params (string member, object value)[] values) where T : ScriptableObject
    {
        // CreateInstance makes a fresh asset on every call, so two calls with the same name give
        // two separate objects.
        var so = ScriptableObject.CreateInstance<T>();
        so.name = name;
        return With(so, values);
    }

    public static ParameterBuff Buff(ParameterType type, int value) => new ParameterBuff { parameterType = type, value = value };
}
