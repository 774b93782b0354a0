/*
 * Guides the player through placing a bakery by reacting to the current menu state. The steps are
 * the Build button, then the factories category, then dragging the bakery icon, then confirming a
 * bakery preview. Any wrong category or wrong preview is sent back through Cancel. Process always
 * returns true, so the step ends when PassPreConditions passes. That happens once a
 * bread-producing structure exists, or when the menu is in a state not handled here.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class Tut008_BuildBakery : Tutorial
{
    public Transform BuildButton;
    public Transform CancelButton;
    public Transform ConfirmButton;
    public Transform FactoriesButton;
    public Transform BakeryButton;
    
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
		// Completion is decided entirely by PassPreConditions passing.
		return true;
	}
	
	public override bool PassPreConditions()
	{
		// A structure found for bread ends the step, and the hand is hidden first so it does not
		// linger.
		if (StructuresManager.GetStructureByGoods(GoodsType.Bread) != null)
		{
			TutorialManager.Shared.HideHand();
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
			TutorialManager.Shared.ShowHand(FactoriesButton, -90, false);
			return false;
		}
		else if (MenuPanel.Shared.CurrentState is MenuStateBuildPanel)
		{
			// Dragging is only prompted when the factories category is open; any other category
			// gets text 4 and Cancel.
			if (MenuPanel.Shared.CurrentCategory == StructureCategory.ShowFactoriesPanel)
			{
				ShowProfessor(2);
				TutorialManager.Shared.ShowDragHand(BakeryButton);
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
			// While positioning without a preview, both the professor and the hand are hidden
			// until a preview appears.
			if (BuildManager.Shared.CurrentPreviewStructure == null)
			{
				TutorialManager.Shared.HideProfessor();
				TutorialManager.Shared.HideHand();
				return false;
			}
			
			// For example, previewing a farm in this state shows text 4 and points at Cancel,
			// while a bakery preview points at Confirm.
			if (BuildManager.Shared.CurrentPreviewStructure.StructureToBuild.Type == StructureType.Bakery)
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
		
		// Menu states not covered by the branches above pass the precondition even with no bakery
		// built.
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
		// Recorded before the lookup so that the same index on the next frame returns early.
		currentTextIndex = index;
		
        TutorialManager.Shared.ShowProfessor(texts[index]);
    }

	private string[] ptbr = new string[]
    {
        "Que tal começarmos a produzir PÃO para seus moradores?\n\nAbra novamente o menu de construções.",
        "Toque na categoria de FÁBRICAS!",
        "Arraste o ícone da PADARIA no local desejado do mapa.",
        "Quando estiver decidido o local, toque em confirmar!",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "How about we start to produce BREAD for the people?\n\nOpen the buildings menu again.",
		"Tap the FACTORIES category!",
		"Drag the icon of the BAKERY to the desired location on the ground.",
		"When decided the location, tap confirm!",
        "Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
