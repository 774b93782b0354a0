/*
 * Runs tutorial steps as a queue, with the head at index 0 as the active step. LoadTutorial fills
 * the queue from GameTutorials starting at an index, then a coroutine waits one frame before
 * marking the queue loaded and entering the head. From then on, Update checks the head's
 * preconditions and Process each frame and pops it when both pass. A pop exits the head and enters
 * the next step. Update disables the component once the queue is empty or DoTutorial is false. The
 * remaining methods forward to the professor GUI, the hand, and Yes/No buttons whose callbacks are
 * attached on show and cleared on hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour 
{
    public delegate void TutorialButtonsDelegate();

    public static TutorialManager Shared;

    public TutorialButtonsDelegate YesButtonDelegate;

    public TutorialButtonsDelegate NoButtonDelegate;

    /// <summary>
    /// Set false by the welcome step's No button, which makes Update disable this component.
    /// </summary>
    public bool DoTutorial = true;

    public GameObject YesButton;

    public GameObject NoButton;

    public TutorialHand Hand;
   
    public TutorialGUI TutorialGUI;

    public Tutorial[] GameTutorials;

    public List<Tutorial> TutorialsQueue;

    public int CurrentTutorialIndex;

    /// <summary>
    /// Keeps Update idle until EnterLoadedTutorial has entered the first step.
    /// </summary>
    private bool loaded;

    void Awake()
    {
        if (Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Shared = this;
    }

    void Update()
    {
        if(!loaded)
        {
            return;
        }

        // Once disabled here, only ResetTutorial turns the component back on.
        if(TutorialsQueue.Count <= 0 || !DoTutorial)
        {
            enabled = false;
            return;
        }

        // Process is polled only on frames where the head's preconditions pass.
        if (TutorialsQueue[0] == null || !TutorialsQueue[0].PassPreConditions())
            return;
        
        if (TutorialsQueue[0].Process())
        {
            PopTutorial();
        }
    }

    public void LoadTutorial(int index = 0)
    {
        CurrentTutorialIndex = index;

        if (DoTutorial)
        {
            PopulateTutorial();
        }

        // Runs even when DoTutorial is false. In that case it only sets loaded, and the next
        // Update disables the manager.
        StartCoroutine(EnterLoadedTutorial());
    }

    /// <summary>
    /// Structures rebuilt from a save register in their Start, a frame after the load, and the
    /// steps look them up on entering.
    /// </summary>
    IEnumerator EnterLoadedTutorial()
    {
        yield return null;

        loaded = true;

        if (DoTutorial)
        {
            TutorialsQueue[0].OnEnter();
        }
    }

    void PopulateTutorial()
    {
        // Appends without clearing. Index 2 with five tutorials adds elements 2, 3 and 4.
        for (int i = CurrentTutorialIndex; i < GameTutorials.Length; ++i)
        {
            TutorialsQueue.Add(GameTutorials[i]);
        }
    }

    public void ResetTutorial()
    {
        CurrentTutorialIndex = 0;
        DoTutorial = true;
        // Re-enabled because Update may have turned itself off when the queue emptied.
        enabled = true;

        // Calls OnExit on each queued step, entering none of them, before refilling from index zero
        // and entering the first step.
        while (TutorialsQueue.Count > 0)
        {
            TutorialsQueue[0].OnExit();
            TutorialsQueue.RemoveAt(0);
        }

        PopulateTutorial();
        TutorialsQueue[0].OnEnter();
    }

    public void PushTutorial(Tutorial desiredTutorial)
    {
        // The current head is not exited. It sits behind the pushed step, and PopTutorial calls
        // its OnEnter again when it returns to the front.
        TutorialsQueue.Insert(0, desiredTutorial);
        TutorialsQueue[0].OnEnter();
    }

    public void PopTutorial()
    {
        TutorialsQueue[0].OnExit();
        TutorialsQueue.RemoveAt(0);

        if (TutorialsQueue.Count > 0)
        {
            TutorialsQueue[0].OnEnter();
            // Updated only when another step remains, so after the last pop it keeps the previous
            // index.
            CurrentTutorialIndex = TutorialsQueue[0].Index;
        }

        // Checked after the next step has already been entered, so that step's OnEnter still runs
        // before the manager stops.
        if (!DoTutorial)
        {
            enabled = false;
            return;
        }
    }

    public void ShowProfessor(string text)
    {
        TutorialGUI.ShowProfessor(text);
    }

    public void HideProfessor()
    {
        TutorialGUI.HideProfessor();
    }

    public void ShowHand(Transform target, float angle, bool worldTarget = false)
    {
        Hand.ShowHand(target, angle, worldTarget);
    }

    /// <summary>
    /// Points down at a structure on the map and follows it on screen.
    /// </summary>
    public void ShowHand(Transform target)
    {
        Hand.ShowHand(target, -90, true);
    }

    public void ShowDragHand(Transform target)
    {
        Hand.ShowDragHand(target);
    }

    public void HideHand()
    {
        Hand.HideHand();
    }

    public void OnYesButtonClick()
    {
        if(YesButtonDelegate != null)
        {
            YesButtonDelegate();
        }
    }

    public void OnNoButtonClick()
    {
        if (NoButtonDelegate != null)
        {
            NoButtonDelegate();
        }
    }

    public void ShowYesButton(TutorialButtonsDelegate buttonDelegate)
    {
        // While the button is visible, a new callback is ignored, so the step that showed it keeps
        // ownership until HideYesButton.
        if(YesButton.activeSelf)
        {
            return;
        }

        YesButton.SetActive(true);
        YesButtonDelegate += buttonDelegate;
    }

    public void HideYesButton()
    {
        if(!YesButton.activeSelf)
        {
            return;
        }

        YesButton.SetActive(false);
        // Clears every attached callback, not only the one the current step added.
        YesButtonDelegate = null;
    }

    public void ShowNoButton(TutorialButtonsDelegate buttonDelegate)
    {
        if (NoButton.activeSelf)
        {
            return;
        }

        NoButton.SetActive(true);
        NoButtonDelegate += buttonDelegate;
    }

    public void HideNoButton()
    {
        if (!NoButton.activeSelf)
        {
            return;
        }

        NoButton.SetActive(false);
        NoButtonDelegate = null;
    }
}
