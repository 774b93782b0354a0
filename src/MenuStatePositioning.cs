/*
 * Lets the player place the structure previewed by BuildManager, showing the positioning and debt
 * panels with confirm and cancel. Cancel aborts the build and returns to the build panel of the
 * category it came from; confirm returns to the idle menu only when Build reports success,
 * otherwise the state stays.
 */
using UnityEngine;

public class MenuStatePositioning : MenuState 
{
	private bool backToPreviousState;
	private bool backToMainMenu;

	private StructureCategory previousCategory;


	public MenuStatePositioning( StructureCategory structureCategory )
	{
		this.backToPreviousState = false;
		this.previousCategory = structureCategory;
	}

	public override void OnEnter()
	{
		MenuPanel.Shared.PositioningPanelScript.SetupPanel( BuildManager.Shared.CurrentPreviewStructure.StructureToBuild );

		MenuPanel.Shared.ConfirmPanel.SetActive(true);
		MenuPanel.Shared.CancelButton.SetActive(true);
		MenuPanel.Shared.ConfirmButton.SetActive(true);
		
		MenuPanel.Shared.PositioningPanel.SetActive(true);
		MenuPanel.Shared.PositioningPanelScript.ShowDebtPanel();
	}

	public override MenuState Process()
	{
		// Main menu is checked first, so a successful build wins if both flags were set.
		if( backToMainMenu )
		{
			return new MenuStateIdle();
		}
		else if( backToPreviousState )
		{
			return new MenuStateBuildPanel( previousCategory );
		}
		else
		{
			return this;
		}
	}

	public override void OnExit()
	{
		MenuPanel.Shared.ConfirmPanel.SetActive(false);
		MenuPanel.Shared.CancelButton.SetActive(false);

		MenuPanel.Shared.ConfirmPanel.SetActive(false);
		MenuPanel.Shared.PositioningPanel.SetActive(false);
		MenuPanel.Shared.PositioningPanelScript.HideDebtPanel();
	}

	public override void OnCancelButton()
	{
		BuildManager.Shared.CancelBuild();
		backToPreviousState = true;
	}

	public override void OnConfirmButton()
	{
		if( BuildManager.Shared.Build() )
		{
			backToMainMenu = true;
		}
	}
}
