/*
 * Runs one unit's behaviour as a stack of states kept in a list, with index 0 as the active state.
 * Each frame, Update pushes an idle state if the stack is empty. It then calls the top state's
 * Process, but only if its PassPreConditions passes, and pops the state once Process returns true.
 * SetGoal marks a pushed state as the goal, and popping it clears the mark. The list is created in
 * Start, so pushing states must wait until Start has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Brain : MonoBehaviour
{
    State goalState;
    /// <summary>
    /// New states are inserted at the front, so the list works as a stack and only index 0 ever
    /// runs.
    /// </summary>
    List<State> stateQueue = null;
    Unit owner;
    
    public string Current;

	public bool IsIdle
	{
		get { return stateQueue.Count > 0 && stateQueue[0] is StateIdle; }
	}

    public bool HasAGoal
    {
        get { return !(goalState == null); }
    }

	public string CurrentStateName
	{
		// Unlike CurrentState, this assumes the stack is not empty.
		get { return stateQueue[0].ToString(); }
	}
	
	public State CurrentState
	{
		get { return (stateQueue.Count > 0) ? stateQueue[0] : null; }
	}

	public State GoalState
	{
		get { return goalState; }
	}

	//
	/// Unity
	// 
	
    // Use this for initialization.
    void Awake()
    {
        owner = transform.GetComponent<Unit>();
    }

    // Use this for initialization.
    void Start()
    {
        stateQueue = new List<State>();
    }
    
    // Update is called once per frame.
    void Update()
    {
        // A null top entry is treated like an empty stack: the idle state is pushed over it.
        if (stateQueue.Count <= 0 || stateQueue[0] == null)
        {
            PushState(new StateIdle(owner));
        }

        if (stateQueue[0].PassPreConditions())
        {
            // Process the state.
            if (stateQueue[0].Process())
            {
                PopState();
            }
        }
    }
    
    public void SetGoal(State desiredState)
    {
        PushState(desiredState);
        goalState = stateQueue[0];
    }

    public void PushState(State desiredState)
    {
        stateQueue.Insert(0, desiredState);
        Current = stateQueue[0].GetType().ToString();
        stateQueue[0].Enter();
    }

    public void PopState()
    {
        stateQueue[0].Exit();

        // Reference comparison: only the exact goal instance clears goalState, and it returns
        // before Current is refreshed.
        if (stateQueue[0] == goalState)
        {
            stateQueue.RemoveAt(0);
            goalState = null;
            return;
        }
        
        stateQueue.RemoveAt(0);
        // With the last state popped, Current waits for the idle state that Update pushes.
        if (stateQueue.Count > 0)
            Current = stateQueue[0].GetType().ToString();      
    }

    public void HardClearState()
    {
        // Clears without calling Exit on any state; the next Update then pushes an idle state.
        stateQueue.Clear();
        goalState = null;
    }
}
