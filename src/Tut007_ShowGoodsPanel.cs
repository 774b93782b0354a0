/*
 * Tutorial step that centres the camera on the first marketplace and points at it until the goods
 * stock window opens. It then shows an explanation and returns true from Process once that window
 * closes again. If the menu panel leaves its idle state, PassPreConditions fails and directs the
 * player to Cancel. ShowProfessor only sends text when the index changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tut007_ShowGoodsPanel : Tutorial
{
	private Transform marketplace;
    public Transform CancelButton;
    
	/// <summary>
	/// Set once the goods window has been open, which moves Process into waiting for the window to
	/// close.
	/// </summary>
	private bool sawGoodsPanel;
	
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
		// Requires at least one marketplace at entry, since element 0 is read directly.
		marketplace = StructuresManager.Shared.GetMarketplaces()[0].transform;
		CameraFocus.Shared.FocusOnTarget(marketplace);
	}
	
	public override bool Process()
	{
		// Two phases: before the window is seen, keep pointing at the marketplace; after it,
		// finish on the first frame the window is closed.
		if (sawGoodsPanel)
		{
			if (!GoodsStockWindow.Shared.IsActive)
			{
				return true;
			}
		}
		else
		{
			if (!GoodsStockWindow.Shared.IsActive)
			{
				ShowProfessor(0);
                TutorialManager.Shared.ShowHand(marketplace);
			}
			else
			{			
				// The hand is hidden here because the window itself is now the focus;
				// sawGoodsPanel makes this branch run only once.
				ShowProfessor(1);
				sawGoodsPanel = true;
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
        
        // Blocks Process while any menu state other than idle is showing.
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
        "Vamos dar uma olhadinha no seu estoque de recursos?\nToque no MERCADO para abrir o painel de estoques!",
        "Neste painel, você pode ver todo o seu estoque atual, além de poder verificar a produção/consumo dos recursos!\n\nToque em qualquer lugar para fechar este painel.",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "Let's take a peek into their stock of resources?\nTouch the MARKET to open the inventory panel!",
		"In this panel, you can see all your current inventory and check the production/consumption of the resources!\n\nTap anywhere to close this panel.",
		"Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
