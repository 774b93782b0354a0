using UnityEngine;

public class TitleScreenGUI : MonoBehaviour 
{
    public static TitleScreenGUI Shared;

    public bool FadeComplete;

    public Animator Animator;

    void Awake()
    {
        // A second instance destroys itself and leaves Shared as it is.
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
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
