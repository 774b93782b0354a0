/*
 * Runs the build menu as a state machine of MenuState objects, starting idle. Each frame it asks
 * the current state for its successor; when that differs it fires the Animate trigger and waits
 * until AllowStateChange is called, then runs OnExit on the old state and OnEnter on the new one.
 * Button and interaction callbacks go to the current state, and pointer enter and exit track
 * whether the pointer is over the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.Events;

public class MenuPanel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler 
{
	public static MenuPanel Shared;
	public MenuState CurrentState;

	public GameObject OptionsButton;
	public GameObject MainMenuButtons;
	public GameObject ConfirmPanel;
	public GameObject CancelButton;
	public GameObject ConfirmButton;
	public GameObject StructuresTypeSelectionPanel;
	public GameObject[] StructuresPanel;
	public GameObject MainGoodsPanel;
	public GameObject PositioningPanel;
	public StructureCategory CurrentCategory;

	private PositioningPanel positioningPanel;

	[HideInInspector]
	public bool StructureIconSelected;

	[HideInInspector]
	public bool TouchIsOverPanel;

	private Animator animator;

	/// <summary>
	/// Set by AllowStateChange and cleared when the pending swap completes; the swap coroutine
	/// waits on it.
	/// </summary>
	private bool allowStateChange;
	/// <summary>
	/// While true, Update skips Process so no second transition is queued during the animation.
	/// </summary>
	private bool animating;


	public PositioningPanel PositioningPanelScript 
	{ 
		get
		{
			return positioningPanel;
		}
	}

	public static bool ActiveSelf
	{
		get
		{
			// The menu counts as shown while the animator's Hide flag is false.
			return !Shared.animator.GetBool( "Hide" );
		}
	}

	public static bool NotInIdleMenu 
	{
		get
		{
			return !( Shared.CurrentState is MenuStateIdle );
		}
	}

	void Awake()
	{
		if( Shared != null )
		{
			Destroy(this.gameObject);
			return;
		}

		Shared = this;

		animator = transform.GetComponent<Animator>();

		positioningPanel = PositioningPanel.GetComponent<PositioningPanel>();
	}

	void Start()
	{
		CurrentState = new MenuStateIdle();
	}

	void Update()
	{
		if( animating || CurrentState == null )
		{
			return;
		}
		
		MenuState nextState = CurrentState.Process();
		
		if( nextState != CurrentState )
		{
			AnimateAndChangeState( nextState );
		}
	}

	public void Shake()
	{
		animator.SetTrigger( "Shake" );
	}

	public void Show()
	{	
		animator.SetBool( "Hide", false );
	}

	public void Hide()
	{
		animator.SetBool( "Hide", true );
	}


	private void AnimateAndChangeState( MenuState nextState )
	{
		animator.SetTrigger( "Animate" );
		animating = true;
		StartCoroutine( WaitForAnimation( nextState ) );
	}

	private IEnumerator WaitForAnimation( MenuState nextState )
	{
		while( !allowStateChange )
		{
			yield return null;
		}

		// Clearing the flag first means the next transition must wait for its own AllowStateChange
		// call.
		allowStateChange = false;
		animating = false;
		CurrentState.OnExit();
		CurrentState = nextState;
		CurrentState.OnEnter();
	}

	public void AllowStateChange()
	{
		allowStateChange = true;
	}

	public void OnConfirmButtonClicked()
	{
		if( CurrentState != null )
		{
			CurrentState.OnConfirmButton();
		}
	}

	public void OnCancelButtonClicked()
	{
		if( CurrentState != null )
		{
			CurrentState.OnCancelButton();
		}
	}

	public void OnInteraction( int id )
	{
		if( CurrentState != null )
		{
			CurrentState.OnInteraction( id );
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		TouchIsOverPanel = true;
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		TouchIsOverPanel = false;
	}

}
