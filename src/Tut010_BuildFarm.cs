/*
 * Guides the player through placing a farm by reading the menu state each frame. The steps are the
 * Build button, then the producers category, then dragging the farm icon, then confirming a farm
 * preview. A wrong category or preview is redirected to Cancel. Process always returns true, so
 * the step completes when PassPreConditions passes. It passes once a grain-producing structure
 * exists, or when the menu is in a state none of the branches handle.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class Tut010_BuildFarm : Tutorial
{
    public Transform BuildButton;
    public Transform CancelButton;
    public Transform ConfirmButton;
    public Transform ProducersButton;
    public Transform FarmButton;
    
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
		// All waiting is done in PassPreConditions, so the step finishes on the first frame that
		// method passes.
		return true;
	}
	
	public override bool PassPreConditions()
	{
		// Once a grain-producing structure exists, the hand is hidden and the menu-state checks
		// below are skipped.
		if (StructuresManager.GetStructureByGoods(GoodsType.Grain) != null)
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
			TutorialManager.Shared.ShowHand(ProducersButton, -90, false);
			return false;
		}
		else if (MenuPanel.Shared.CurrentState is MenuStateBuildPanel)
		{
			// For example, with the factories category open here, text 4 is shown and the hand
			// points at Cancel instead of the farm icon.
			if (MenuPanel.Shared.CurrentCategory == StructureCategory.ShowProducersPanel)
			{
				ShowProfessor(2);
				TutorialManager.Shared.ShowDragHand(FarmButton);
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
			// No preview while positioning hides the guidance instead of pointing anywhere.
			if (BuildManager.Shared.CurrentPreviewStructure == null)
			{
				TutorialManager.Shared.HideProfessor();
				TutorialManager.Shared.HideHand();
				return false;
			}
			
			// Only a farm preview gets the Confirm hand; any other structure type is sent to
			// Cancel.
			if (BuildManager.Shared.CurrentPreviewStructure.StructureToBuild.Type == StructureType.Farm)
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
		
		// Any unlisted menu state passes without a farm having been built.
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
		currentTextIndex = index;
		
        TutorialManager.Shared.ShowProfessor(texts[index]);
    }

	private string[] ptbr = new string[]
    {
        "Para produzirmos TRIGO, precisamos de FAZENDAS!\n\nAbra novamente o menu de construções.",
        "Toque na categoria de PRODUTORES!",
        "Arraste o ícone da FAZENDA no local desejado do mapa.",
        "Quando estiver decidido o local, toque em confirmar!",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "To produce WHEAT, we need FARMS!\n\nOpen again the buildings menu.",
		"Touch the PRODUCERS category!",
		"Drag the FARM icon at the desired location.",
		"When is decided the location, tap confirm!",
        "Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
