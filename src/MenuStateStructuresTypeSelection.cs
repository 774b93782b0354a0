/*
 * Shows the category selection panel with a cancel button. Cancel returns to idle; choosing a
 * category records it on MenuPanel and opens that category's build panel.
 */
using UnityEngine;

public class MenuStateStructuresTypeSelection : MenuState 
{
	private StructureCategory category;
	private bool exit;
	
	public override void OnEnter()
	{
		MenuPanel.Shared.ConfirmPanel.SetActive( true );
		MenuPanel.Shared.CancelButton.SetActive( true );
		MenuPanel.Shared.ConfirmButton.SetActive( false );
		MenuPanel.Shared.StructuresTypeSelectionPanel.SetActive( true );
	}

	public override MenuState Process()
	{
		// Cancel is checked before the chosen category, so it wins if both happened.
		if( exit )
		{
			return new MenuStateIdle();
		}

		if( category != StructureCategory.Nothing )
		{
			return new MenuStateBuildPanel( category );
		}

		return this;
	}

	public override void OnCancelButton()
	{
		exit = true;
	}

	public override void OnInteraction( int id )
	{
		MenuPanel.Shared.CurrentCategory = (StructureCategory)id;

		category = (StructureCategory)id;
	}

	public override void OnExit()
	{
		MenuPanel.Shared.CancelButton.SetActive(false);
		MenuPanel.Shared.ConfirmPanel.SetActive(false);
		MenuPanel.Shared.StructuresTypeSelectionPanel.SetActive(false);
	}
	
}
