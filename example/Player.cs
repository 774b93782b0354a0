/*
 * Steps the engine in fixed frames and turns typed commands into input: show, wait, button, drag,
 * tap, pan and key. Every command other than show and wait runs its input and then InputPause of
 * frames. A line that does not parse is reported to output and runs no frames. Buttons and build
 * icons are found by name among those Build.Visible reports as shown. Show prints the scene from
 * live objects: panels, buttons, labels, previews, structures and units.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: runs the player loop at a fixed frame time and turns the player's typed
/// commands into pointer, key and button input.
/// </summary>
public class Player
{
    /// <summary>
    /// 0.02 s per frame, so 50 frames make one second of game time.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// Game time that passes after each input, as a player's next click comes no sooner.
    /// </summary>
    public const float InputPause = 0.4f;

    private readonly TextWriter output;

    /// <summary>
    /// Registers the scenes, loads the title screen at the end of one frame and runs the title's
    /// first frame (its Start) before any input, as Unity does.
    /// </summary>
    public Player(TextWriter output)
    {
        this.output = output;
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Frame();
        Frame();
    }

    public void Execute(string line)
    {
        // A null separator array splits on whitespace, and empty entries are dropped, so "tap  3
        // -4" gives three words.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;

        string command = words[0].ToLowerInvariant();
        float a = 0, b = 0;
        // Parsed up front for tap and pan. Wait and drag parse into a and b again themselves.
        bool point = words.Length == 3 && Number(words[1], out a) && Number(words[2], out b);
        KeyCode key;

        // show and wait return here, so they add no InputPause.
        if (command == "show" && words.Length == 1)
        {
            Show();
            return;
        }
        if (command == "wait" && words.Length == 2 && Number(words[1], out a))
        {
            Wait(a);
            return;
        }

        // Example: "drag lumbermill 3 -4" drops the lumber mill icon at world x 3, z -4.
        if (command == "button" && words.Length == 2)
            Press(words[1]);
        else if (command == "drag" && words.Length == 4 && Number(words[2], out a) && Number(words[3], out b))
            Drag(words[1], a, b);
        else if (command == "tap" && point)
            Tap(a, b);
        else if (command == "pan" && point)
            Pan(a, b);
        else if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out key))
        {
            Engine.PressKey(key);
            Frame();
        }
        else
        {
            output.WriteLine("can't do: " + line.Trim());
            return;
        }

        Wait(InputPause);
    }

    private static bool Number(string word, out float value)
    {
        // Uses the invariant culture, so "2.5" parses on any system and "2,5" is rejected.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    public void Frame()
    {
        Engine.Frame(FrameTime);
    }

    public void Wait(float seconds)
    {
        // Wait 1 runs 50 frames and wait 0.4 runs 20. A wait under half a frame rounds to 0
        // frames.
        for (int frames = Mathf.RoundToInt(seconds / FrameTime); frames > 0; frames--)
            Frame();
    }

    /// <summary>
    /// Runs the button's onClick, as the event system does for a click on it.
    /// </summary>
    private void Press(string name)
    {
        // Matches names without regard to case, skips hidden buttons, and takes the first match.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>()
            .FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase) && Build.Visible(b.gameObject));
        if (button == null)
        {
            output.WriteLine("no button " + name + " on screen");
            return;
        }

        button.onClick.Invoke();
    }

    private static Vector3 ScreenPoint(float x, float z)
    {
        // Projects the point on the ground plane at y 0 to the screen.
        return Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
    }

    private static void Send<T>(GameObject go, Action<T> call) where T : class
    {
        // Calls every component on the object that implements T.
        foreach (T handler in go.GetComponents<T>())
            call(handler);
    }

    /// <summary>
    /// Presses the build icon, drags it out of the menu and drops it at world X Z.
    /// </summary>
    private void Drag(string name, float x, float z)
    {
        PreviewStructureButton icon = UnityEngine.Object.FindObjectsOfType<PreviewStructureButton>()
            .FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase) && Build.Visible(b.gameObject));
        if (icon == null)
        {
            output.WriteLine("no build icon " + name + " on screen");
            return;
        }

        // One event data object is used through the whole drag.
        var data = new PointerEventData(EventSystem.current);
        GameObject[] hovered = Ancestors(icon.transform);

        // First phase: pointer down over the GUI, enter events on the icon and all its ancestors,
        // then the start of the drag.
        Engine.PointerOverGUI = true;
        Engine.SetPointer(Input.mousePosition, true);
        foreach (GameObject go in hovered)
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        icon.OnBeginDrag(data);
        icon.OnDrag(data);
        Frame();

        // Second phase: exit events and the pointer off the GUI, then two frames dragging at the
        // drop point before the release.
        foreach (GameObject go in hovered)
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        Engine.PointerOverGUI = false;
        Vector3 drop = ScreenPoint(x, z);
        for (int i = 0; i < 2; i++)
        {
            Engine.SetPointer(drop, true);
            icon.OnDrag(data);
            Frame();
        }

        Engine.SetPointer(drop, false);
        icon.OnEndDrag(data);
        Frame();
    }

    private static GameObject[] Ancestors(Transform transform)
    {
        var found = new System.Collections.Generic.List<GameObject>();
        // The list starts with the transform's own object and ends at the root.
        for (Transform t = transform; t != null; t = t.parent)
            found.Add(t.gameObject);
        return found.ToArray();
    }

    /// <summary>
    /// Presses and releases the pointer on the map; a structure there gets its event trigger's calls.
    /// </summary>
    private void Tap(float x, float z)
    {
        Vector3 point = ScreenPoint(x, z);
        Engine.PointerOverGUI = false;
        Engine.SetPointer(point, true);

        Structure structure = null;
        RaycastHit hit;
        // The hit collider's transform is checked for a Structure. A structure prefab carries its
        // collider on its root.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit, Mathf.Infinity))
            structure = hit.transform.GetComponent<Structure>();

        // OnInteractionEnter runs during the pressed frame, and OnInteractionUp runs after the
        // release.
        if (structure != null)
            structure.OnInteractionEnter();
        Frame();

        Engine.SetPointer(point, false);
        if (structure != null)
            structure.OnInteractionUp();
        Frame();
    }

    /// <summary>
    /// Drags the pointer across the map from the middle of the screen by DX DZ world units.
    /// </summary>
    private void Pan(float dx, float dz)
    {
        Engine.PointerOverGUI = false;
        var start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        // Maps the screen centre to the world, adds the offset, and maps it back to get the end
        // point on screen.
        Vector3 end = Camera.main.WorldToScreenPoint(Camera.main.ScreenToWorldPoint(start) + new Vector3(dx, 0, dz));

        const int steps = 10;
        // From i = 0 to 10 the pointer moves through 11 frames held down, and one more frame
        // follows the release.
        for (int i = 0; i <= steps; i++)
        {
            Engine.SetPointer(Vector3.Lerp(start, end, (float)i / steps), true);
            Frame();
        }

        Engine.SetPointer(end, false);
        Frame();
    }

    /// <summary>
    /// Prints the screen as text.
    /// </summary>
    public void Show()
    {
        // With no main camera, the camera position prints as (0, 0).
        Vector3 camera = Camera.main != null ? Camera.main.transform.position : Vector3.zero;
        output.WriteLine("{0} | time {1:F1} s{2} | camera ({3:F1}, {4:F1})",
            SceneManager.GetActiveScene().buildIndex == 0 ? "title" : "island", Time.time,
            GameManager.Shared != null && GameManager.Shared.IsPaused ? " | paused" : "", camera.x, camera.z);

        if (MenuPanel.Shared != null && MenuPanel.Shared.CurrentState != null)
            output.WriteLine("menu: " + MenuPanel.Shared.CurrentState.GetType().Name.Replace("MenuState", ""));

        Line("shown", Build.Shown.Keys.Where(Build.Visible).Select(go => go.name));
        Line("buttons", UnityEngine.Object.FindObjectsOfType<Button>().Where(b => Build.Visible(b.gameObject))
            .Select(b => b.name + (b.GetComponent<Image>() != null && b.GetComponent<Image>().color != Color.white ? "(off)" : "")));
        Line("build icons", UnityEngine.Object.FindObjectsOfType<PreviewStructureButton>().Where(b => Build.Visible(b.gameObject)).Select(b => b.name));

        foreach (TMP_Text label in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
        {
            // Empty labels are skipped. World TextMeshPro labels are printed even when Visible
            // would not report them.
            if (label.text != "" && (label is TextMeshPro || Build.Visible(label.gameObject)))
                output.WriteLine("  {0}: {1}", label.name, label.text.Replace("\n", " / "));
        }

        foreach (PreviewStructure preview in UnityEngine.Object.FindObjectsOfType<PreviewStructure>())
            output.WriteLine("preview {0} at {1} {2}", preview.Name, Place(preview.transform), preview.AllowBuild ? "can be built" : "blocked");

        foreach (Structure structure in UnityEngine.Object.FindObjectsOfType<Structure>())
        {
            var residence = structure.GetComponent<Residence>();
            var workplace = structure.GetComponent<Workplace>();
            // Residences print level and sub-level, for example " level 1.0", with the alert when
            // icon 0 is active. Workplaces print producing or idle and their progress as a
            // percentage.
            string state = residence != null ? " level " + residence.Level + "." + residence.SubLevel + (residence.AlertsIcons.IconIsActive(0) ? " alert: no marketplace" : "")
                : workplace != null ? string.Format(" {0} {1:P0}", workplace.IsProducing ? "producing" : "idle", workplace.ProductionProgress) : "";
            output.WriteLine("{0} at {1}{2}{3}", structure.Name, Place(structure.transform), structure.IsStaticStructure ? " static" : "", state);
        }

        Balloon[] balloons = UnityEngine.Object.FindObjectsOfType<Balloon>();
        foreach (Unit unit in UnityEngine.Object.FindObjectsOfType<Unit>())
        {
            string home = unit.HasResidence ? "civilian of the residence at " + Place(unit.Residence.transform) : unit.HasWorkplace ? "worker of the " + unit.Workplace.Structure.Name : "unit";
            string where = unit.IsInsideOfStructure ? "inside" : (unit.Movement.IsMoving ? "walking at " : "at ") + Place(unit.transform);
            // A unit's balloon is the first one whose positioner targets the unit.
            Balloon balloon = balloons.FirstOrDefault(item => item.Positioner.Target == unit.transform);
            string carried = balloon == null ? "" : string.Format(", balloon {0} {1}", balloon.Icon.sprite.name, balloon.CarriedArrow.activeSelf ? "carried" : "requested");
            output.WriteLine("{0}: {1}{2}", home, where, carried);
        }
    }

    private void Line(string title, System.Collections.Generic.IEnumerable<string> names)
    {
        string line = string.Join(" ", names);
        // A title with no names prints nothing.
        if (line != "")
            output.WriteLine(title + ": " + line);
    }

    private static string Place(Transform transform)
    {
        // "0.#" keeps at most one decimal, so 1.0 prints as "1" and -4.5 as "-4.5".
        return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#})", transform.position.x, transform.position.z);
    }
}
