/*
 * Tracks which objects currently ask for camera panning to be blocked, and keeps
 * CameraPan.AllowPan false while any remain. Subscribe adds an owner once, Unsubscribe removes it
 * and restores panning when the list empties, and Reset clears every owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockPanManager : MonoBehaviour
{
    public static BlockPanManager Shared;

    private List<GameObject> requesters;

    /// <summary>
    /// Reads the singleton, so an Awake must have run first.
    /// </summary>
    public static bool IsOverGUI
    {
        get
        {
            return Shared.requesters.Count > 0;
        }
    }

    private void Awake()
    {
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }
        Shared = this;

        requesters = new List<GameObject>();
    }

    public void Subscribe(GameObject owner)
    {
        if (!requesters.Contains(owner))
        {
            requesters.Add(owner);
        }
	    
        if (requesters.Count > 0)
        {
            CameraPan.AllowPan = false;
        }
    }

    public void Unsubscribe(GameObject owner)
    {
        if (requesters.Contains(owner))
        {
	        requesters.Remove(owner);
        }

        if (requesters.Count <= 0)
        {
            CameraPan.AllowPan = true;
	    }
    }

    public void Reset()
    {
        requesters.Clear();
        CameraPan.AllowPan = true;
    }
}
