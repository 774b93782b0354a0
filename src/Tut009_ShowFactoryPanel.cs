/*
 * Tutorial step that centres the camera on the bread-producing structure and points at it until
 * the factory window opens. It then shows the explanation and waits for the window to close, at
 * which point Process returns true. While the menu is not idle, PassPreConditions blocks and shows
 * the Cancel prompt. A bread-producing structure must exist when the step is entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tut009_ShowFactoryPanel : Tutorial
{
	private Transform bakery;
    public Transform CancelButton;
    
	/// <summary>
	/// Set once the factory window has been open; this switches Process into waiting for the window
	/// to close.
	/// </summary>
	private bool sawBakeryPanel;
	
	public override void OnExit()
	{
        Completed = true;
        TutorialManager.Shared.HideHand();
	}
	
	public override void OnEnter()
	{
		SetTexts(ref texts, ptbr, eng);
		currentTextIndex = -1;
		
		ShowProfessor(0);
		// Dereferences the lookup result directly, so a bread-producing structure must already
		// exist.
		bakery = StructuresManager.GetStructureByGoods(GoodsType.Bread).transform;
		CameraFocus.Shared.FocusOnTarget(bakery);
	}
	
	public override bool Process()
	{
		if (sawBakeryPanel)
		{
			if (!FactoryWindow.Shared.IsActive)
			{
				return true;
			}
		}
		else
		{
			// Any open factory window advances the step, with no check of which structure it
			// shows.
			if (!FactoryWindow.Shared.IsActive)
			{
				ShowProfessor(0);
                TutorialManager.Shared.ShowHand(bakery);
			}
			else
			{			
				// Runs on the first frame the factory window is open; after this, only the close
				// check remains.
				ShowProfessor(1);
				sawBakeryPanel = true;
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
        
        // Text 2 and the hand on Cancel appear whenever the menu leaves its idle state.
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
        "PADARIAS produzem PÃO, mas ela requer alguns recursos para isso!\n\nToque sobre essa PADARIA para mais detalhes!",
        "Note que para produzir PÃO, precisamos de ÁGUA e TRIGO, além de um pouco de OURO!\nVamos então cuidar do TRIGO?\n\nToque em qualquer lugar para fechar este painel!",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "BAKERIES produce BREAD, but to do this it requires some resources!\n\nTap on this BAKERY for more details!",
		"Note that to produce BREAD, we need WATER and WHEAT, and some GOLD!\nLet's take care of WHEAT?\n\nTap anywhere to close this panel!",
		"Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
