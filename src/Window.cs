/*
 * Shared open-and-close handshake for the game's windows, driven by the animator's Show flag.
 * Opening waits until the previously active window reports its hide, then registers itself as
 * active and hides the menu panel. If a target is given, it also waits for the camera to focus on
 * it. It then runs the caller's callback and plays the show animation. OnHideWindowCall clears the
 * active window, restores the menu, unselects the structure and notifies listeners.
 */
using UnityEngine;
using System.Collections;
using System;

public class Window : MonoBehaviour {

	public delegate void OnHideWindow ();
	public OnHideWindow OnHideWindowDelegate;

	private Animator animator;
	private bool allowOpen;
	private Transform selectedObject;

	/// <summary>
	/// True from the moment the show flag is set until HideWindow clears it, including while the
	/// closing animation plays.
	/// </summary>
	public bool IsActive { get { return animator.GetBool ("Show"); } }

	void Awake ()
	{
		animator = transform.GetComponent<Animator> ();
	}

	public void ShowWindow (Transform targetObject, Action onOpenCallback)
	{
		selectedObject = targetObject;
		StopAllCoroutines ();
		StartCoroutine (ProcessOpenWindow (onOpenCallback));
	}

	IEnumerator ProcessOpenWindow (Action onOpenCallback)
	{
		if (GUIManager.Shared.ActiveWindow != null)
		{
			GUIManager.Shared.ActiveWindow.HideWindow ();

			// Waits until OnHideWindowCall on the previous window clears ActiveWindow.
			while (GUIManager.Shared.ActiveWindow != null)
				yield return null;
		}

		GUIManager.Shared.ActiveWindow = this;
		MenuPanel.Shared.Hide ();

		if (selectedObject != null)
			yield return StartCoroutine (WaitForFocus ());

		// The callback runs before the show flag is set, so the content is filled before the
		// window appears.
		if (onOpenCallback != null)
			onOpenCallback ();

		animator.SetBool ("Show", true);
	}

	IEnumerator WaitForFocus ()
	{
		CameraFocus.Shared.FocusOnTarget (selectedObject, OnFocus);

		// allowOpen is set by the focus callback and reset only in OnHideWindowCall.
		while (!allowOpen)
			yield return null;
	}

	public void OnFocus ()
	{
		allowOpen = true;
	}

	public void HideWindow ()
	{
		animator.SetBool ("Show", false);
	}

	public void OnHideWindowCall ()
	{
		GUIManager.Shared.ActiveWindow = null;
		MenuPanel.Shared.Show ();
		allowOpen = false;
		StructuresManager.Shared.UnSelectStructure();

		if (OnHideWindowDelegate != null)
			OnHideWindowDelegate ();
	}
}
