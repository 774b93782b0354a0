/*
 * Tutorial step that centres the camera on the first residence and points at it until the
 * residence window opens. It then shows the explanation and waits for the window to close, at
 * which point Process returns true. While the menu panel is not idle, PassPreConditions fails and
 * shows the Cancel prompt. It assumes at least one residence exists when it is entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tut006_ShowResidencePanel : Tutorial
{
	private Transform residence;
    public Transform CancelButton;
    
	/// <summary>
	/// Set once the residence window has been open; after that, Process only waits for the window
	/// to close.
	/// </summary>
	private bool sawResidencePanel;
	
	public override void OnExit()
	{
        Completed = true;
        TutorialManager.Shared.HideHand();
	}
	
	public override void OnEnter()
	{
		SetTexts(ref texts, ptbr, eng);
		// Reset so that the first ShowProfessor(0) is not swallowed by the same-index check.
		currentTextIndex = -1;
		
		ShowProfessor(0);
		// Indexes element 0, so GetResidences must return a non-empty result at entry.
		residence = StructuresManager.Shared.GetResidences()[0].transform;
		CameraFocus.Shared.FocusOnTarget(residence);
	}
	
	public override bool Process()
	{
		if (sawResidencePanel)
		{
			if (!ResidenceWindow.Shared.IsActive)
			{
				return true;
			}
		}
		else
		{
			if (!ResidenceWindow.Shared.IsActive)
			{
				// Text 0 and the hand are re-applied every frame while the window is closed;
				// ShowProfessor ignores the repeated index.
				ShowProfessor(0);
                TutorialManager.Shared.ShowHand(residence);
			}
			else
			{			
				// Any open residence window counts, with no check of which residence it belongs
				// to.
				ShowProfessor(1);
				sawResidencePanel = true;
				TutorialManager.Shared.HideHand();
			}
		}
		
		return false;
	}
	
	public override bool PassPreConditions()
	{
		if (MenuPanel.Shared.CurrentState is MenuStateIdle)
		{
            return true;
		}
        
        // Text 2 is the "not yet" prompt that points at Cancel.
        ShowProfessor(2);
        TutorialManager.Shared.ShowHand(CancelButton, -90, false);
        return false;
	}

	private string[] texts;
	private int currentTextIndex = -1;
    public void ShowProfessor(int index)
    {
		if (currentTextIndex == index)
		{
			return;
		}
		currentTextIndex = index;
		
        TutorialManager.Shared.ShowProfessor(texts[index]);
    }

	private string[] ptbr = new string[]
    {
        "RESIDÊNCIAS produzem OURO, mas é necessário suprir as necessidades dos habitantes!\n\nToque sobre a RESIDENCIA para mais detalhes!",
        "Aqui você pode ver o quanto seus habitantes estão com as suas necessidades supridas!\nPor hora, seus moradores estão precisando de ÁGUA e de PÃO!\n\nToque em qualquer lugar para fechar este painel!",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "RESIDENCES produce GOLD, but it is necessary to meet the needs of the people!\n\nTap on RESIDENCE for more details!",
		"Here you can see how its inhabitants are with their needs supplied!\nFor now, the residents are in need of WATER and BREAD!\n\nTap anywhere to close this panel!",
		"Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
