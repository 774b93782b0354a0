/*
 * Base for menu states: Process returns the next state or itself, and every other hook defaults to
 * doing nothing.
 */
using UnityEngine;

public abstract class MenuState 
{
	protected MenuState previousState;

	public MenuState() 
	{ 
		previousState = null;
	}

	public MenuState( MenuState previous ) 
	{ 
		previousState = previous;
	}


	public abstract MenuState Process();

	public virtual void OnEnter(){}
	public virtual void OnExit(){}

	public virtual void OnConfirmButton(){}
	public virtual void OnCancelButton(){}

	public virtual void OnInteraction( int id ){}

}
