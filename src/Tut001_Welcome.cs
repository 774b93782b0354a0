/*
 * The first tutorial step asks whether to play the tutorial. Its preconditions always pass, and
 * Process reports done once either button sets finished. Yes leaves DoTutorial true. No hides the
 * professor and sets DoTutorial false, which makes the manager disable itself. OnExit hides both
 * buttons.
 */
using UnityEngine;

public class Tut001_Welcome : Tutorial 
{
    private string[] texts;

    private string[] ptbr = new string[]
    {
        "Bem vindo a Landscape!\n\nAparentemente é o seu primeiro jogo! Gostaria de começar o tutorial?"
    };

    private string[] eng = new string[]
    {
        "Welcome to Landscape!\n\nApparently it's your first time! You would like to start the tutorial?" 
    };

    private bool finished;

    public override void OnExit()
    {
        // Hiding the buttons clears their delegates, so the next step's ShowYesButton starts with
        // a hidden button and attaches only its own callback.
        Completed = true;

        TutorialManager.Shared.HideYesButton();
        TutorialManager.Shared.HideNoButton();
    }

    public override void OnEnter()
    {
        // texts gets its own copy in the system language, with English as the fallback.
        SetTexts(ref texts, ptbr, eng);

        TutorialManager.Shared.ShowProfessor(texts[0]);
        TutorialManager.Shared.ShowYesButton(OnYesButton);
        TutorialManager.Shared.ShowNoButton(OnNoButton);
    }

    public override bool Process()
    {
        return finished;
    }

    public override bool PassPreConditions()
    {
        return true;
    }

    private void OnYesButton()
    {
        finished = true;
        TutorialManager.Shared.DoTutorial = true;
    }

    private void OnNoButton()
    {
        finished = true;
        TutorialManager.Shared.HideProfessor();
        TutorialManager.Shared.DoTutorial = false;
    }
}
