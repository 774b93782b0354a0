/*
 * Shows the structures panel for one category with only a cancel button. Cancel returns to
 * category selection; an interaction with id Interaction.Build moves to positioning for the same
 * category.
 */
using UnityEngine;

public class MenuStateBuildPanel : MenuState 
{
	public int Category;

	/// <summary>
	/// Stays -1 until cancel or an interaction sets it, so Process keeps this state.
	/// </summary>
	private int actionID = -1;

	public MenuStateBuildPanel( StructureCategory category ) : base()
	{
		Category = (int)category;
	}

	public override void OnEnter()
	{
		// The panel array is indexed from category minus one, e.g. category 1 uses
		// StructuresPanel[0].
		MenuPanel.Shared.StructuresPanel[Category-1].SetActive(true);
		MenuPanel.Shared.ConfirmPanel.SetActive(true);
		MenuPanel.Shared.CancelButton.SetActive(true);
		MenuPanel.Shared.ConfirmButton.SetActive(false);
	}

	public override MenuState Process()
	{
		switch( actionID ){
			case 0:
				return new MenuStateStructuresTypeSelection();
			case Interaction.Build:
				return new MenuStatePositioning( (StructureCategory)Category );
			default:
				return this;
		}
	}

	public override void OnCancelButton()
	{
		actionID = 0;
	}

	public override void OnExit()
	{
		MenuPanel.Shared.CancelButton.SetActive(false);
		MenuPanel.Shared.ConfirmPanel.SetActive(false);
		MenuPanel.Shared.StructuresPanel[Category-1].SetActive(false);
	}

	public override void OnInteraction( int id )
	{
		actionID = id;
	}
}
