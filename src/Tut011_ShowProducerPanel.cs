/*
 * Tutorial step that centres the camera on the grain-producing structure and points at it until a
 * workplace window opens for a farm. It then shows the explanation and returns true from Process
 * once that window is closed. While the menu is not idle, PassPreConditions fails and shows the
 * Cancel prompt. A grain-producing structure must exist when the step is entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tut011_ShowProducerPanel : Tutorial
{
	private Transform farm;
    public Transform CancelButton;
    
	/// <summary>
	/// Set only when the open workplace window belongs to a farm; this moves Process into waiting
	/// for the window to close.
	/// </summary>
	private bool sawFarmPanel;
	
	public override void OnExit()
	{
        Completed = true;
        TutorialManager.Shared.HideHand();
	}
	
	public override void OnEnter()
	{
		// currentTextIndex is not reset here, so ShowProfessor(0) below runs only if the last
		// index shown was not 0.
		SetTexts(ref texts, ptbr, eng);
		
		ShowProfessor(0);
		// The lookup result is dereferenced directly, so a grain-producing structure must exist at
		// entry.
		farm = StructuresManager.GetStructureByGoods(GoodsType.Grain).transform;
		CameraFocus.Shared.FocusOnTarget(farm);
	}
	
	public override bool Process()
	{
		if (sawFarmPanel)
		{
			if (!WorkplaceWindow.Shared.IsActive)
			{
				return true;
			}
		}
		else
		{
			if (!WorkplaceWindow.Shared.IsActive)
			{
				ShowProfessor(0);
                TutorialManager.Shared.ShowHand(farm);
			}
			else if (WorkplaceWindow.Shared.CurrentStructureType == StructureType.Farm)
			{			
				ShowProfessor(1);
				sawFarmPanel = true;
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
        
        // Shows text 2 and the hand on Cancel on every frame that the menu is not idle.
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
        "É na FAZENDA que o TRIGO será produzido!\n\nToque sobre essa FAZENDA para mais detalhes!",
        "Com um pouco de OURO e tempo, logo a primeira safra estará pronta, e então o TRIGO será levado automaticamente para o seu estoque, podendo ser usado pelas fábricas!\n\nToque em qualquer lugar para fechar este painel!",
        "Opa, ainda não, toque em CANCELAR para voltar ao menu anterior!",
    };

    private string[] eng = new string[]
    {
        "It is in FARM that the WHEAT will be produced!\n\nTouch this FARM for more details!",
		"With a little time and GOLD, soon the first harvest will be ready, and thenThe WHEAT will automatically be harvest and stocked, and may be used by the factories!\n\nTap anywhere to close this panel!",
		"Oops, not yet, touch CANCEL to return to the previous menu!",
    };
}
