/*
 * Shows the main menu and options buttons until exit; any interaction, whatever its id, moves to
 * category selection on the next Process.
 */
using UnityEngine;

public class MenuStateIdle : MenuState 
{
	private bool showStructureCategorySelectionPanel;


	public override void OnEnter()
	{
		MenuPanel.Shared.MainMenuButtons.SetActive(true);
		MenuPanel.Shared.OptionsButton.SetActive(true);
	}

	public override MenuState Process()
	{
		if( showStructureCategorySelectionPanel )
		{
			return new MenuStateStructuresTypeSelection();
		}
		else
		{
			return this;
		}
	}

	public override void OnInteraction( int id )
	{
		showStructureCategorySelectionPanel = true;
	}

	public override void OnExit()
	{
		MenuPanel.Shared.MainMenuButtons.SetActive(false);
		MenuPanel.Shared.OptionsButton.SetActive(false);
	}
}
