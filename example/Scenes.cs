using UnityEngine;
using static Build;

/// <summary>
/// The two scenes, registered with the stand-in, and the pieces both of them use.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.AddScene(0, TitleScene.Create);
        Engine.AddScene(1, IslandScene.Create);
    }

    /// <summary>
    /// An orthographic camera looking straight down: screen x is world x, screen y is world z.
    /// </summary>
    public static GameObject MainCamera()
    {
        GameObject go = Object("Main Camera");
        go.tag = "MainCamera";
        go.transform.rotation = Quaternion.Euler(90, 0, 0);
        var camera = Add<Camera>(go);
        camera.orthographicSize = 12;
        camera.nearClipPlane = -100;
        Add<CameraFocus>(go);
        return go;
    }

    public static GameObject Canvas(string name)
    {
        GameObject canvas = UI(name, null);
        canvas.tag = "GameGUI";
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    /// <summary>
    /// A save slot with its free and data panels; in the game it can ask before overwriting.
    /// </summary>
    public static SaveButton SaveSlot(string name, int slot, Transform parent, bool overwrite)
    {
        GameObject go = UI(name, parent);
        var saveButton = Add<SaveButton>(go);
        saveButton.SaveSlot = slot;

        saveButton.FreeSavePanel = UI(name + "-free", go.transform);
        Label(name + "-empty", saveButton.FreeSavePanel.transform, "Empty");

        saveButton.SaveDataPanel = UI(name + "-data", go.transform, false);
        Transform data = saveButton.SaveDataPanel.transform;
        saveButton.GoldLabel = Label(name + "-gold", data);
        saveButton.WoodLabel = Label(name + "-wood", data);
        saveButton.StoneLabel = Label(name + "-stone", data);
        saveButton.PopulationLabel = Label(name + "-population", data);
        saveButton.TimeLabel = Label(name + "-time", data);

        if (overwrite)
        {
            saveButton.OverwritePanel = UI(name + "-overwrite", go.transform, false);
            Label(name + "-question", saveButton.OverwritePanel.transform, "Overwrite this save?");
            Button("overwrite", saveButton.OverwritePanel.transform, saveButton.ConfirmSave);
            Button("cancelsave", saveButton.OverwritePanel.transform, saveButton.CancelSave);
        }

        return saveButton;
    }
}
