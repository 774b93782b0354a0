/*
 * Keeps a shared GUI controller that closes the active window when the user taps or clicks empty
 * scene space, plays click sounds and fades the screen in. Each unpaused frame with an open window
 * it checks touch on mobile or the mouse elsewhere, ignoring input over UI; a ray hit on layer 8
 * hides the window, and the mouse path also unselects the structure.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class GUIManager : MonoBehaviour 
{

	public static GUIManager Shared;
	public Window ActiveWindow;
	public Animator MainGoodsPanelAnimator;
	public Image Fader;
	public AudioSource ClickAudio;

	private EventSystem eventSystem;

	void Awake()
	{
		if( Shared != null )
		{
			Destroy(this.gameObject);
			// Returning keeps the duplicate from replacing the existing Shared instance.
			return;
		}
		
		Shared = this;

		eventSystem = EventSystem.current;

		// The fader starts visible so FadeOut can fade it from opaque to clear.
		Fader.gameObject.SetActive( true );
	}

	void Update()
	{
		if( !GameManager.Shared.IsPaused )
		{
			if(ActiveWindow != null )
			{
				if( Application.isMobilePlatform )
				{
					TouchInNothing();
				}
				else
				{
					MouseClickInNothing();
				}
			}
		}
	}

	public void PlayClickAudio()
	{
		if( !GameManager.Shared.IsPaused && GameManager.Shared.SFX )
		{
			ClickAudio.Play();
		}
	}

	void TouchInNothing()
	{
		if( !eventSystem.IsPointerOverGameObject() && !BlockPanManager.IsOverGUI )
		{
			if(Input.touchCount > 0)
			{
				if( Input.GetTouch(0).phase == TouchPhase.Began )
				{
					Ray raycast = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
					RaycastHit raycastHit = new RaycastHit();
					
					if( Physics.Raycast(raycast, out raycastHit, Mathf.Infinity) )
					{
						if( raycastHit.transform.gameObject.layer == 8 )
						{
							ActiveWindow.HideWindow();
						}
					}
				}
			}
		}
	}


	void MouseClickInNothing()
	{
		if( !eventSystem.IsPointerOverGameObject() && !BlockPanManager.IsOverGUI )
		{
			if(Input.GetMouseButtonDown(0))
			{
				Ray raycast = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit raycastHit = new RaycastHit();
				
				if( Physics.Raycast(raycast, out raycastHit, Mathf.Infinity) )
				{
					if( raycastHit.transform.gameObject.layer == 8 )
					{
						ActiveWindow.HideWindow();
						StructuresManager.Shared.UnSelectStructure();	
					}
				}
			}
		}
	}



	public void FadeOut()
	{	
		StartCoroutine( HideFader ());
	}

	private IEnumerator HideFader()
	{
		float t = 0;	
		Color color = Fader.color;
		float fromA = 1;
		float toA = 0;
		// t grows by frame time, so alpha goes from 1 to 0 over about one second before the fader
		// is deactivated.
		while (t <= 1.0)
		{
			t += Time.deltaTime;
			color.a = Mathf.Lerp(fromA, toA, t);
			Fader.color = color;
			yield return null;
		}

		Fader.gameObject.SetActive( false );
	}

}
