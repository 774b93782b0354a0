/*
 * Builds the title scene, which Scenes.Register puts at build index 0. It creates a SaveLoad
 * object and the main camera, whose CameraController gets three audio sources and three island
 * anchors. A canvas holds the title GUI and an Animator with one clip. The load messenger gets
 * three save slots that cannot overwrite, and each slot loads its own save when clicked. The other
 * buttons start a new game or call the controller's GoTo with Main, About or Load, and every
 * button plays the click sound.
 */
using System;
using TMPro;
using UnityEngine;
using static Build;

/// <summary>
/// Scene 0, the title screen: its islands, the slots to load, and the start of a new game.
/// </summary>
public static class TitleScene
{
    public static void Create()
    {
        Shown.Clear();

        Add<SaveLoad>(Object("SaveLoad"));

        GameObject camera = Scenes.MainCamera();
        var controller = Add<CameraController>(camera);
        controller.CameraFocus = camera.GetComponent<CameraFocus>();
        controller.MusicSource = Audio("Music", camera.transform, true);
        controller.SFXSource = Audio("SFX", camera.transform, true);
        controller.ClickSource = Audio("Click", camera.transform);
        controller.MainIslandPosition = Object("MainIsland").transform;
        controller.AboutIslandPosition = Object("AboutIsland", null, 60, 0).transform;
        controller.LoadIslandPosition = Object("LoadIsland", null, -60, 0).transform;

        GameObject canvas = Scenes.Canvas("TitleGUI");
        var title = Add<TitleScreenGUI>(canvas);
        title.Animator = Add<Animator>(canvas);
        title.Animator.AddClip("Status", "-1", 0.5f, "OnFadeFinish");

        var messenger = Add<LoadMesseger>(Object("LoadMesseger"));
        messenger.SaveButtons = new SaveButton[3];
        // Slots run 1 to 3 while the array is indexed from 0, hence slot - 1.
        for (int slot = 1; slot <= 3; slot++)
        {
            SaveButton saveButton = Scenes.SaveSlot("load" + slot, slot, canvas.transform, false);
            // saveButton is declared inside the loop, so each lambda captures its own slot's
            // button rather than the last one built.
            Button(saveButton.gameObject, () => messenger.LoadGame(saveButton), controller.PlayClick);
            messenger.SaveButtons[slot - 1] = saveButton;
        }

        Button("play", canvas.transform, messenger.StartNewGame, controller.PlayClick);
        Button("main", canvas.transform, () => controller.GoTo("Main"), controller.PlayClick);
        Button("about", canvas.transform, () => controller.GoTo("About"), controller.PlayClick);
        Button("loads", canvas.transform, () => controller.GoTo("Load"), controller.PlayClick);
    }
}
