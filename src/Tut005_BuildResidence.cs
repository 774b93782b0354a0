/*
 * Walks the player through building a residence by reading the current menu state each frame. Idle
 * points at Build, type selection points at civil buildings, and the build panel points at
 * dragging the residence, or at Cancel if another category is open. While positioning, it points
 * at Confirm for a residence preview and at Cancel for any other preview. Process always returns
 * true, so all waiting happens in PassPreConditions. That method passes once GetResidences returns
 * non-null, or in any menu state not listed here.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class Tut005_BuildResidence : Tutorial
{
    public Transform BuildButton;
    public Transform CancelButton;
    public Transform ConfirmButton;
    public Transform CivilBuildingsButton;
    public Transform ResidenceButton;
    
	public override void OnExit()
	{
        Completed = true;	
        TutorialManager.Shared.HideHand();
	}
	
	public override void OnEnter() 
	{
		SetTexts(ref texts, ptbr, eng);
		currentTextIndex = -1;
	}
	
	public override bool Process()
	{
		// Completion rests on PassPreConditions: the step finishes on the first frame that method
		// passes.
		return true;
	}
	
	public override bool PassPreConditions()
	{
		// Checked first, so once a residence exists the menu-state guidance below is skipped.
		if (StructuresManager.Shared.GetResidences() != null)
		{
			return true;
		}
		
		if (MenuPanel.Shared.CurrentState is MenuStateIdle)
		{
			ShowProfessor(0);
			TutorialManager.Shared.ShowHand(BuildButton, -90, false);
			return false;
		}
		else if (MenuPanel.Shared.CurrentState is MenuStateStructuresTypeSelection)
		{
			ShowProfessor(1);
			TutorialManager.Shared.ShowHand(CivilBuildingsButton, -90, false);
			return false;
		}
		else if (MenuPanel.Shared.CurrentState is MenuStateBuildPanel)
		{
			// For example, if the build panel is open on another category, text 4 is shown and the
			// hand points at Cancel rather than dragging.
			if (MenuPanel.Shared.CurrentCategory == StructureCategory.ShowResidencesPanel)
			{
				ShowProfessor(2);
				TutorialManager.Shared.ShowDragHand(ResidenceButton);
			}
            else
			{
				ShowProfessor(4);
				TutorialManager.Shared.ShowHand(CancelButton, -90, false);
			}
			return false;
		}
		else if (MenuPanel.Shared.CurrentState is MenuStatePositioning)
		{
			// With no preview yet, the guidance is hidden until a structure is being positioned.
			if (BuildManager.Shared.CurrentPreviewStructure == null)
			{
				TutorialManager.Shared.HideProfessor();
				TutorialManager.Shared.HideHand();
				return false;
			}
			
			if (BuildManager.Shared.CurrentPreviewStructure.StructureToBuild.Type == StructureType.Residence)
			{
				ShowProfessor(3);
				TutorialManager.Shared.ShowHand(ConfirmButton, -90, false);
			}
            else
			{
				ShowProfessor(4);
				TutorialManager.Shared.ShowHand(CancelButton, -90, false);
			}
			return false;
		}
		
		// A menu state none of the branches above know about lets the step pass without a
		// residence.
		return true;
	}

	private string[] texts;
	private int currentTextIndex = -1;
    public void ShowProfessor(int index)
    {
		if (currentTextIndex == index)
		{
			return;
		}
		// The index is recorded before the lookup, so an index outside texts throws after the
		// index has changed.
		currentTextIndex = index;
		
        TutorialManager.Shared.ShowProfessor(texts[index]);
    }

	private string[] ptbr = new string[]
    {
        "Agora que temos MADEIRA, podemos contruir a primeira RESIDENCIA!\n\nAbra novamente o menu de construções.",
        "Toque na categoria de ESTRUTURAS CIVÍS!",
        "Arraste o ícone da RESIDENCIA no local desejado do mapa.",
        "Quando estiver decidido o local, toque em confirmar!",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "Now that we have WOOD we can build the first RESIDENCE!\n\nOpen the buildings menu again.",
		"Touch the category CIVIL STRUCTURES!",
		"Drag the RESIDENCE icon at the desired map location.",
		"When decided the location, tap confirm!",
		"Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
