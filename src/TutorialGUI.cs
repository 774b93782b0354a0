/*
 * Shows and hides the professor speech balloon through an Animator "Show" bool. Text that arrives
 * while the balloon is already shown goes through a "Pop" trigger instead.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialGUI : MonoBehaviour 
{
    public Animator ProfessorAnimator;

    public TextMeshProUGUI BalloonText;

    private bool isActive = false;

    public void ShowProfessor(string balloonText)
    {
        // isActive tracks this object's own show state. A second ShowProfessor only swaps the text
        // and triggers "Pop", leaving "Show" as it is.
        if(isActive)
        {
            PopProfessor(balloonText);
            return;
        }

        isActive = true;

        BalloonText.text = balloonText;
  
        ProfessorAnimator.SetBool("Show", true);
    }

    public void PopProfessor(string balloonText)
    {
        ProfessorAnimator.SetTrigger("Pop");
        BalloonText.text = balloonText;
    }

    public void HideProfessor()
    {
        isActive = false;

        ProfessorAnimator.SetBool("Show", false);
    }
}
