/*
 * Creates GameObjects and their components in code for the scenes, and records in Shown which
 * objects show or hide through an Animator bool. Object, UI and Prefab make the bare objects, and
 * the other helpers add one component to such an object and set it up. Panel registers a test in
 * Shown, and Visible walks a transform's parents through that registry, so an object counts as
 * hidden only when Panel or a direct write to Shown has registered a test for it. Shown is static
 * and outlives a scene, so IslandScene.Create clears it before building.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Wiring helpers for the scenes: objects, prefabs, GUI pieces and the panels the screen shows.
/// </summary>
public static class Build
{
    /// <summary>
    /// Objects that show or hide through their Animator, with the test that says they are shown.
    /// </summary>
    public static readonly Dictionary<GameObject, Func<bool>> Shown = new Dictionary<GameObject, Func<bool>>();

    public static GameObject Object(string name, Transform parent = null, float x = 0, float z = 0)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, x and z become the local position under the parent; with
        // no parent they are world coordinates at height 0.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, 0, z);
        return go;
    }

    public static GameObject Prefab(string name, bool gui = false)
    {
        // A GUI prefab gets its RectTransform through UI with no parent. Either kind is passed to
        // Engine.MakePrefab before callers add their components to it.
        GameObject go = gui ? UI(name, null) : Object(name);
        Engine.MakePrefab(go);
        return go;
    }

    public static GameObject UI(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        // Passing active as false lets window parts start hidden until the game's scripts turn
        // them on.
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static TextMeshProUGUI Label(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    public static Image Image(string name, Transform parent, Sprite sprite = null)
    {
        var image = UI(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    public static Button Button(GameObject go, params UnityAction[] onClick)
    {
        // Listeners are added in the order given, so with (action, PlayClickAudio) the action runs
        // before the click sound. With no actions the button has no listeners.
        var button = go.AddComponent<Button>();
        foreach (UnityAction action in onClick)
            button.onClick.AddListener(action);
        return button;
    }

    public static GameObject Button(string name, Transform parent, params UnityAction[] onClick)
    {
        GameObject go = UI(name, parent);
        Button(go, onClick);
        return go;
    }

    public static AudioSource Audio(string name, Transform parent, bool playing = false)
    {
        var audio = Object(name, parent).AddComponent<AudioSource>();
        if (playing)
            audio.Play();
        return audio;
    }

    /// <summary>
    /// An Animator whose bool shows the object; its clip sends the messages once the object is hidden.
    /// </summary>
    public static Animator Panel(GameObject go, string parameter, bool shownWhen, params string[] onHidden)
    {
        var animator = go.AddComponent<Animator>();
        // The lambda reads the bool on each call, so Visible follows the animator's current value.
        // For Panel(menu, "Hide", false), the menu counts as shown while Hide is false.
        Shown[go] = () => animator.GetBool(parameter) == shownWhen;
        // The clip's second argument is the lowercased hiding value: "false" when shownWhen is
        // true, and "true" when it is false.
        if (onHidden.Length > 0)
            animator.AddClip(parameter, (!shownWhen).ToString().ToLowerInvariant(), 0.25f, onHidden);
        return animator;
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    public static MeshRenderer Mesh(string name, Transform parent)
    {
        var renderer = Object(name, parent).AddComponent<MeshRenderer>();
        // Each renderer gets a new material of its own.
        renderer.sharedMaterial = new Material();
        return renderer;
    }

    public static BoxCollider Collider(GameObject go, float width, float height, float depth)
    {
        var box = go.AddComponent<BoxCollider>();
        // The centre is raised by half the height so the box rises from the object's origin. A
        // height of 2 gives a centre at y 1, spanning y 0 to 2.
        box.center = new Vector3(0, height / 2, 0);
        box.size = new Vector3(width, height, depth);
        return box;
    }

    /// <summary>
    /// Shown on screen: active, and every panel around it shown.
    /// </summary>
    public static bool Visible(GameObject go)
    {
        // An inactive object is out at once. Otherwise the object itself and every ancestor are
        // checked.
        if (!go.activeInHierarchy)
            return false;

        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Func<bool> shown;
            // Objects without an entry in Shown count as shown; only a registered test that
            // returns false hides a branch.
            if (Shown.TryGetValue(t.gameObject, out shown) && !shown())
                return false;
        }
        return true;
    }
}
