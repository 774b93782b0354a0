/*
 * Relays an Interact call to the assigned OnInteraction delegate unless the game is paused.
 */
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
    public delegate void Interaction();

    public Interaction OnInteraction;

    public void Interact()
    {
        if (GameManager.Shared.IsPaused)
            return;

        if (OnInteraction != null)
            OnInteraction();
    }
}
