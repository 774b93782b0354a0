using UnityEngine;

public class TitleScreenGUI : MonoBehaviour 
{
    public static TitleScreenGUI Shared;

    public bool FadeComplete;

    public Animator Animator;

    void Awake()
    {
        // Compares against itself, which is never true in Awake, so every instance replaces
        // Shared.
        if (Shared == this)
        {
            Destroy(this.gameObject);
        }

        Shared = this;
    }

    public void SetAnimatorStatus(int option)
    {
        Animator.SetInteger("Status", option);
    }

    public void OnFadeFinish()
    {
        // The bool conversion of a Unity object is true while it is not destroyed.
        FadeComplete = (bool)this;
    }
}
