/*
 * Tutorial step that centres the camera on the wood-producing structure and points the hand at it
 * until the player opens its workplace window as a lumber mill. After the player closes that
 * window, it grants 20 wood and Process reports completion. While the menu panel is not idle,
 * PassPreConditions fails and points the player to Cancel instead. ShowProfessor skips repeated
 * indices, so calling it every frame does not re-send the same text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tut004_ShowExtractorPanel : Tutorial
{
	private Transform lumberMill;
    public Transform CancelButton;
    
	/// <summary>
	/// Set once a lumber mill's window has been open; it switches Process from guiding the player
	/// to waiting for the window to close.
	/// </summary>
	private bool sawExtractorPanel;
	
	public override void OnExit()
	{
        Completed = true;
        TutorialManager.Shared.HideHand();
	}
	
	public override void OnEnter()
	{
		SetTexts(ref texts, ptbr, eng);
		// Reset so that the ShowProfessor(0) below is not skipped by the same-index check when the
		// step is entered again.
		currentTextIndex = -1;
		
		ShowProfessor(0);
		lumberMill = StructuresManager.GetStructureByGoods(GoodsType.Wood).transform;
		CameraFocus.Shared.FocusOnTarget(lumberMill);
	}
	
	public override bool Process()
	{
		if (sawExtractorPanel)
		{
			if (!WorkplaceWindow.Shared.IsActive)
			{
				// Reached only on the frame the window is first seen closed after being viewed,
				// which is also when Process returns true.
				GoodsManager.AddGoods(GoodsType.Wood, 20);
				return true;
			}
		}
		else
		{
			if (!WorkplaceWindow.Shared.IsActive)
			{
				ShowProfessor(0);
                TutorialManager.Shared.ShowHand(lumberMill);
			}
			else if (WorkplaceWindow.Shared.CurrentStructureType == StructureType.LumberMill)
			{
				ShowProfessor(1);
				sawExtractorPanel = true;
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
        
        // Any non-idle menu state gets text 2, the "not yet" prompt, and the hand on Cancel.
        ShowProfessor(2);
        TutorialManager.Shared.ShowHand(CancelButton, -90, false);
        return false;
	}

	private string[] texts;
	private int currentTextIndex = -1;
    public void ShowProfessor(int index)
    {
		// For example, ShowProfessor(0) on two frames in a row sends text 0 once, because the
		// second call matches currentTextIndex.
		if (currentTextIndex == index)
		{
			return;
		}
		currentTextIndex = index;
		
        TutorialManager.Shared.ShowProfessor(texts[index]);
    }

	private string[] ptbr = new string[]
    {
        "Perfeito! A MADEREIRA já começou a extrair MADEIRA!\n\nPara ver o progresso do trabalho, toque sobre a estrutura!",
        "Bem, como não queremos esperar por essa extração, desta vez lhe darei 20 de MADEIRA para que possa continuar ok?\n\nToque em qualquer lugar para fechar este painel!",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "Perfect! The LUMBER MILL has begun to extract WOOD!\n\nTo see the progress of the job, touch on the structure!",
		"Well, as we do not want to wait for this extraction, this time I'll give you 20 of WOOD so you can continue ok?\n\nTap anywhere to close this panel!",
		"Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
