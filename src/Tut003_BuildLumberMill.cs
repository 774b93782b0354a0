/*
 * Guides the player through building a lumber mill. All guidance happens in PassPreConditions,
 * which TutorialManager polls every frame: each menu state shows its own text and hand target and
 * returns false. Process always returns true, so the step ends on the first frame its
 * preconditions pass. That happens when a wood-producing structure exists, or when the menu is in
 * a state not matched here.
 */
using UnityEngine;
using System;

public class Tut003_BuildLumberMill : Tutorial
{
	public Transform BuildButton;
	public Transform CancelButton;
	public Transform ConfirmButton;
	public Transform ExtractorButton;
	public Transform LumberMillButton;
	
	private string[] texts;
	
	/// <summary>
	/// -1 matches no text index, so the first ShowProfessor call always shows its text.
	/// </summary>
	private int currentTextIndex = -1;
	
    private string[] ptbr = new string[]
    {
        "Vamos começar abrindo o menu de construções!",
		"EXTRATORES é a categoria de estruturas responsável por coletar os recursos naturais da ilha!",
		"Arraste o ícone da MADEREIRA para o terreno, e o posicione próximo das ÁRVORES",
		"Lembre-se que quanto mais próximo de ÁRVORES, mais MADEIRA será produzida!\n\nToque em CONFIRMAR para finalizar a construção!",
		"Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!"
    };

    private string[] eng = new string[]
    {
        "Let's start by opening the buildings menu!",
		"EXTRACTORS is the category of structures responsible for collecting natural resources of the island!",
		"Drag the LUMBER MILL icon to the ground, and put it near the TREES",
		"Remember that the closer from TREES, more WOOD will be produced!\n\nTouch CONFIRM to complete the building!",
		"Oops, not yet, touch CANCEL to return to the previous menu!"
    };

    public override void OnExit()
    {
        Completed = true;
		
		TutorialManager.Shared.HideProfessor();
        TutorialManager.Shared.HideHand();
    }
	
    public override void OnEnter()
    {
        SetTexts(ref texts, ptbr, eng);
		
		// Reset on every entry, so re-entering after a push or a reset shows the text again.
		currentTextIndex = -1;
    }
    
    public override bool Process()
    {
        return true;
    }
    
    public override bool PassPreConditions()
    {
        // Checked before any menu state, so once any wood workplace exists the guidance is hidden
        // and the step passes.
        if(StructuresManager.GetStructureByGoods(GoodsType.Wood) != null)
        {
			TutorialManager.Shared.HideProfessor();
            TutorialManager.Shared.HideHand();

			return true;
		}
		
		if(MenuPanel.Shared.CurrentState is MenuStateIdle)
        {
			ShowProfessor(0);
            TutorialManager.Shared.ShowHand(BuildButton, -90);
            return false;
        }
		
		if(MenuPanel.Shared.CurrentState is MenuStateStructuresTypeSelection)
        {
			ShowProfessor(1);
            TutorialManager.Shared.ShowHand(ExtractorButton, -90);
            return false;
        }
		
		if(MenuPanel.Shared.CurrentState is MenuStateBuildPanel)
        {
			if(MenuPanel.Shared.CurrentCategory == StructureCategory.ShowExtractorsPanel)
			{
				ShowProfessor(2);
				TutorialManager.Shared.ShowDragHand(LumberMillButton);
			}
			else
			{
				// Text 4 asks the player to cancel. It is used both for a wrong build category
				// and, below, for previewing a wrong structure.
				ShowProfessor(4);
				TutorialManager.Shared.ShowHand(CancelButton, -90);
			}
			
            return false;
        }
		
		if(MenuPanel.Shared.CurrentState is MenuStatePositioning)
        {
			// While the positioning state has no preview yet, all guidance is hidden.
			if(BuildManager.Shared.CurrentPreviewStructure == null)
			{
				TutorialManager.Shared.HideProfessor();
				TutorialManager.Shared.HideHand();
				return false;
			}
			
			if(BuildManager.Shared.CurrentPreviewStructure.StructureToBuild.Type == StructureType.LumberMill)
			{
				ShowProfessor(3);
				TutorialManager.Shared.ShowHand(ConfirmButton, -90);
			}
			else if(BuildManager.Shared.CurrentPreviewStructure.StructureToBuild.Type != StructureType.LumberMill)
			{
				ShowProfessor(4);
				TutorialManager.Shared.ShowHand(CancelButton, -90);
			}
			
            return false;
        }

        // Any menu state not listed above counts as passed, and so does this step.
        return true;
    }
	
	public void ShowProfessor(int index)
	{
		// Guidance is re-applied every frame. Without this check, each frame would pop the balloon
		// again, because TutorialGUI pops its text whenever it is already shown.
		if(currentTextIndex == index)
		{
			return;
		}
		
		currentTextIndex = index;
		
		TutorialManager.Shared.ShowProfessor(texts[index]);
	}
}
