/*
 * A placed building registers itself with StructuresManager and claims its footprint on the grid
 * in Start, and DestroyStructure undoes both and refunds half of each goods cost. Interaction
 * comes in three calls. Enter and Exit set a flag. Up runs the assigned delegate and then the
 * "Pressed" animator trigger, but only when the game is not paused, the camera is not panning and
 * the flag is set. DoorPosition returns a walkable grid node in front of the footprint, searching
 * neighbours at random when that node is blocked.
 */
using UnityEngine;

public class Structure : MonoBehaviour 
{
    public delegate void OnInteractionCall();
    public string Name;
    public bool IsStaticStructure;
    public Vector2 Size;
    public Goods[] GoodsCost;
    public Sprite StructureIcon;
    public StructureType Type;
    public AudioSource SqueezeAudio;
    public AudioSource PopAudio;
    public OnInteractionCall OnInteractionDelegate;

    /// <summary>
    /// Starts true, so an Up that comes before any Enter still counts.
    /// </summary>
    private bool allowInteraction = true;
    
    private Animator animator;

    /// <summary>
    /// Returns the component or null, so callers test the result against null, as SelectStructure
    /// does with IsMarketplace.
    /// </summary>
    public Residence IsResidence { get { return transform.GetComponent<Residence>(); } }

    public Marketplace IsMarketplace { get { return transform.GetComponent<Marketplace>(); } }

    void Start () 
    {
        // AddStructure reparents this transform under a container named after Name. SetParent
        // keeps the world position, so the grid footprint registered next is unaffected.
        StructuresManager.Shared.AddStructure(this);
        GridManager.SubscribeStructure(transform.position, Size);

        // RunPressedAnimation uses this cached Animator, so the object needs one and Start must
        // have run before the first OnInteractionUp.
        animator = transform.GetComponent<Animator>();
	}

    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(Size.x, 0.1f, Size.y));
    }

    public Vector3 DoorPosition
    {
        get
        {
            // Samples a point Size.y units along the forward axis, raised half a unit: a pivot at
            // (10,0,10) facing +z with Size (2,3) samples (10,0.5,13).
            Node node = GridManager.WorldToNodePosition(transform.position + transform.forward * Size.y + Vector3.up * 0.5f);

            if(node.Walkable)
            {
                return node.WorldPosition;
            }
            else
            {
                // A random walk: if no neighbour of the current node is walkable, a random
                // neighbour becomes the current node and the search repeats from there.
                while (true)
                {
                    var neighbours = GridManager.Shared.GetNeighbours(node);

                    for(int i = 0; i < neighbours.Count; ++i)
                    {
                        if(neighbours[i].Walkable)
                        {
                            return neighbours[i].WorldPosition;
                        }
                    }

                    node = neighbours[Random.Range(0, neighbours.Count)];

                    if (node.Walkable)
                    {
                        return node.WorldPosition;
                    }
                }
            }
        }
    }

    public void OnInteractionEnter()
    {
        allowInteraction = true;
    }

    public void OnInteractionExit()
    {
        allowInteraction = false;
    }
    
    public void OnInteractionUp()
    {
        if(GameManager.Shared.IsPaused || CameraPan.IsPanning || !allowInteraction)
        {
            return;
        }
        
        if(OnInteractionDelegate != null)
        {
            OnInteractionDelegate();
        }

        RunPressedAnimation();
    }

    private void RunPressedAnimation()
    {
        animator.SetTrigger("Pressed");
    }

    public void DestroyStructure()
    {
        // RemoveStructure calls Destroy, which Unity defers to the end of the frame, so
        // transform.position can still be read on the next line.
        StructuresManager.Shared.RemoveStructure(this);
        GridManager.UnsubscribeStructure(transform.position, Size);

        // The refund is half, truncated by the int cast: an Amount of 5 gives 2.5, which becomes
        // 2, and an Amount of 1 refunds nothing.
        for (int i = 0; i < GoodsCost.Length; ++i )
        {
            GoodsManager.AddGoods(GoodsCost[i].Type, (int)(GoodsCost[i].Amount / 2f));
        }
    }

    public void PlayPopAudio()
    {
        // The pop sound plays only while the SFX setting is on.
        if(GameManager.Shared.SFX)
        {
            PopAudio.Play();
        }
    }
}
