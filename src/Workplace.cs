/*
 * The base class for producing structures. Each unpaused frame, Update starts the subclass's
 * Produce coroutine by name whenever ForceProduce is set or CanProduce returns true. ForceProduce
 * is consumed as the coroutine starts. DestroyWorkplace stops all coroutines and then hands
 * teardown to the Factory, Producer or Extractor subtype.
 */
using System.Collections;
using UnityEngine;

public abstract class Workplace : MonoBehaviour
{
	public Goods Production;
    public float ProductionTime;
    public int GoldTax;
    protected bool isProducing;

    public Structure Structure { get { return transform.GetComponent<Structure>(); } }

    /// <summary>
    /// The elapsed fraction of one production cycle: 3 seconds into a 12-second cycle gives 0.25.
    /// </summary>
    public float ProductionProgress { get { return ElapsedProductionTime / ProductionTime; } }

    public bool IsFactory { get { return this is Factory; } }

    public bool IsProducer { get { return this is Producer; } }

    public bool IsExtractor { get { return this is Extractor; } }

    public bool IsProducing { get { return isProducing; } }

    public bool ForceProduce { get; set; }

    public float ElapsedProductionTime { get; set; }

    void Update()
    {
        if(GameManager.Shared.IsPaused)
        {
            return;
        }

        // CanProduce is polled every frame, and a new Produce coroutine starts on every frame it
        // returns true.
        if (ForceProduce || CanProduce())
        {
            ForceProduce = false;
            StartCoroutine("Produce");
        }
    }

    public void DestroyWorkplace()
    {
        // Production is stopped before the subtype teardown, so no coroutine keeps producing
        // during or after it.
        StopAllCoroutines();

        if(IsFactory)
        {
            transform.GetComponent<Factory>().DestroyFactory();
        }
        else if(this is Producer)
        {
            transform.GetComponent<Producer>().DestroyProducer();
        }
        else if(this is Extractor)
        {
            transform.GetComponent<Extractor>().DestroyExtractor();
        }
    }

    protected abstract IEnumerator Produce();

    protected abstract bool CanProduce();

    protected abstract void OnInteraction();

    /// <summary>
    /// Has the void, argument-free shape of Structure.OnInteractionCall and forwards to the
    /// subclass's OnInteraction.
    /// </summary>
    public void OnInteractionCall()
    {
        OnInteraction();
    }
}
