/*
 * Announces a new sub-level by showing the structures it unlocks as pooled icons. The announcement
 * hides itself after MessageDuration seconds. A new Show during an active message cancels the
 * pending hide and clears the old icons first. Any other open window is hidden first.
 */
using UnityEngine;
using System.Collections;

public class LevelUpWindow : MonoBehaviour {

	public static LevelUpWindow Shared;

	public float MessageDuration = 5f;
	public Animator Animator;
	public Pool IconPool;

	private SubLevelProperties subLevelProperties;
	private bool isActive;

	void Awake ()
	{
		if (Shared != null)
		{
			Destroy (gameObject);
			return;
		}

		Shared = this;
	}

	public void Show (SubLevelProperties properties)
	{
		if (isActive)
		{
			// Cancels the pending DelayedHide, so the old timer cannot close the new message
			// early.
			StopAllCoroutines ();
			OnHide ();
		}

		if (GUIManager.Shared.ActiveWindow != null)
			GUIManager.Shared.ActiveWindow.HideWindow ();

		isActive = true;
		subLevelProperties = properties;
		SetIcons ();
		Animator.SetBool ("Show", true);
		StartCoroutine ("DelayedHide");
	}

	IEnumerator DelayedHide ()
	{
		yield return new WaitForSeconds (MessageDuration);
		Animator.SetBool ("Show", false);
		isActive = false;
	}

	private void SetIcons ()
	{
		for (int i = 0; i < subLevelProperties.StructuresToUnlock.Length; i++)
		{
			// Spawns one pooled icon per unlocked structure, using the sprite from that
			// structure's preview button. OnHide returns them all to the pool.
			var icon = IconPool.Spawn (Vector3.zero);
			icon.GetComponent<UnityEngine.UI.Image> ().sprite = subLevelProperties.StructuresToUnlock [i].GetComponent<PreviewStructureButton> ().StructureIcon.sprite;
		}
	}

	public void OnHide ()
	{
		subLevelProperties = null;

		IconPool.DespawnAll ();
	}
}
