/*
 * Base for Brain's states: Process returns true when done, PassPreConditions gates each frame's
 * call, and Enter and Exit bracket its run.
 */
using UnityEngine;

[System.Serializable]
public abstract class State
{
    public Unit Owner;

    public abstract bool Process();

    protected State(Unit owner)
    {
        Owner = owner;
    }

    public virtual void Enter() { }

    public virtual bool PassPreConditions()
    {
        return true;
    }

    public virtual void Exit() { }
}
