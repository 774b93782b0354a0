/*
 * Explains the resource panel while a hand points at it. Its preconditions pass only while the
 * menu is idle; in any other menu state the hand moves to the cancel button. The step finishes
 * when Yes is pressed. OnExit hides the Yes button but leaves the professor and hand, which the
 * next step then replaces.
 */
using UnityEngine;

public class Tut002_ShowResourcesPanel : Tutorial
{ 
	public Transform CancelButton;
	public Transform ResourcesPanel;
	
	private bool finished;
	
    private string[] texts;

    private string[] ptbr = new string[]
    {
        "Sua missão aqui é gerênciar a sua ilha e seus recursos para evoluir.\n\nAqui temos os 3 principais recursos de Landscape:\nOURO, MADEIRA e PEDRA.\n\nEntão vamos aprender como coletar estes recursos, começando pela MADEIRA!"
    };

    private string[] eng = new string[]
    {
        "Your mission here is to manage your island and its resources to evolve.\n\nHere are the 3 main resources in Landscape:\nGOLD, WOOD and STONE.\n\nSo let's learn how to gather these resources, starting with WOOD!"
    };

    public override void OnExit()
    {
        Completed = true;

        // The professor stays shown, so the next step's ShowProfessor pops new text into the
        // visible balloon instead of opening it again.
        TutorialManager.Shared.HideYesButton();
    }

    public override void OnEnter()
    {
        SetTexts(ref texts, ptbr, eng);

        TutorialManager.Shared.ShowProfessor(texts[0]);
        TutorialManager.Shared.ShowYesButton(OnYesButton);

        // An angle of 90 rotates the hand the opposite way from the -90 used for the buttons.
        TutorialManager.Shared.ShowHand(ResourcesPanel, 90);
    }
    
    public override bool Process()
    {
        return finished;
    }
    
    public override bool PassPreConditions()
    {
        if(MenuPanel.Shared.CurrentState is MenuStateIdle)
        {
            return true;
        }

        // Called every frame while the menu is not idle, so the hand stays on the cancel button
        // until the player goes back.
        TutorialManager.Shared.ShowHand(CancelButton, -90);

        return false;
    }
    
    private void OnYesButton()
    {
        finished = true;
    }
}
