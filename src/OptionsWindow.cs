/*
 * Pause menu with audio toggles, save slots and quit. Show hides any open window, resets to the
 * main panel, syncs the button colours, then opens, pauses the game and shows the fade background.
 * Hide unpauses. The fade background is turned off only once the window's hide delegate runs. Each
 * audio toggle is saved at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OptionsWindow : MonoBehaviour {

	public static OptionsWindow Shared;

	[Header ("Background")]
	public GameObject FadeBackground;
	[Header ("Panels")]
	public GameObject MainPanel;
	public GameObject SavePanel;
	public SaveButton[] SaveButtons;
	public GameObject QuitConfirmation;
	[Header ("Sounds")]
	public UnityEngine.UI.Image MusicButton;
	public UnityEngine.UI.Image SFXButton;
	public Color OnColor;
	public Color OffColor;

	private Window window;

	public bool IsActive { get { return window.IsActive; } }

	void Awake ()
	{
		if (Shared != null)
		{
			Destroy (gameObject);
			return;
		}

		Shared = this;
		window = transform.GetComponent<Window> ();
		window.OnHideWindowDelegate += HideFadeBackground;
	}

	public void OnMusicButton ()
	{
		GameManager.Shared.Music = !GameManager.Shared.Music;
		SetButtonColor (MusicButton, GameManager.Shared.Music);
		SaveLoad.Shared.SaveMainData ();
	}

	public void OnSFXButton ()
	{
		GameManager.Shared.SFX = !GameManager.Shared.SFX;
		SetButtonColor (SFXButton, GameManager.Shared.SFX);
		SaveLoad.Shared.SaveMainData ();
	}

	private void SetButtonColor (UnityEngine.UI.Image button, bool isActive)
	{
		button.color = isActive ? OnColor : OffColor;
	}

	public void Show ()
	{
		// While paused, the menu is already open, so this also prevents opening it twice.
		if (GameManager.Shared.IsPaused)
			return;

		if (GUIManager.Shared.ActiveWindow != null)
			GUIManager.Shared.ActiveWindow.HideWindow ();

		ShowMain ();
		SetButtonColor (MusicButton, GameManager.Shared.Music);
		SetButtonColor (SFXButton, GameManager.Shared.SFX);

		window.ShowWindow (null, null);
		GameManager.Shared.IsPaused = true;
		FadeBackground.SetActive (true);
	}

	public void Hide ()
	{
		HideQuitConfirmation ();
		GameManager.Shared.IsPaused = false;
		window.HideWindow ();
	}

	public void HideFadeBackground ()
	{
		FadeBackground.SetActive (false);
	}

	public void OnSaveButton ()
	{
		// Sets up exactly three slots, so SaveButtons needs at least three entries.
		for (int i = 0; i < 3; i++)
			SaveButtons [i].Setup ();

		SavePanel.SetActive (true);
		MainPanel.SetActive (false);
	}

	public void ShowMain ()
	{
		SavePanel.SetActive (false);
		MainPanel.SetActive (true);
	}

	public void OnQuitButton ()
	{
		// Time.timeScale is global and survives a scene load, so the game is unpaused before
		// loading scene 0.
		GameManager.Shared.IsPaused = false;
		SceneManager.LoadScene (0);
	}

	public void ConfirmQuit ()
	{
		GameManager.Shared.IsPaused = false;
		SceneManager.LoadScene (0);
	}

	public void ShowQuitConfirmation ()
	{
		if (QuitConfirmation.activeSelf)
			return;

		QuitConfirmation.SetActive (true);
	}

	public void HideQuitConfirmation ()
	{
		if (!QuitConfirmation.activeSelf)
			return;
		
		QuitConfirmation.SetActive (false);
	}
}
