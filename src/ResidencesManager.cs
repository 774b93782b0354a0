/*
 * Tracks subscribed residences in a singleton, along with the running total of their gold
 * production. Subscribing adds the residence's GoldAmountToProduce entry for its current Level.
 * Unsubscribing subtracts the entry for its Level at that moment, so Level must be the same at
 * both calls. A residence that is already present, or already absent, is ignored, so each one is
 * counted once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResidencesManager : MonoBehaviour
{
    public static ResidencesManager Shared;

    private int goldProduction = 0;    
    /// <summary>
    /// Used as a set: only the keys matter, and every value is false.
    /// </summary>
    private Dictionary<Residence, bool> residences;   

    public int GoldProduction
    {
        get
        {
            return goldProduction;
        }
    }

    private void Awake()
    {
        // A second instance destroys its own GameObject and leaves Shared as it is.
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }

        Shared = this;

        residences = new Dictionary<Residence, bool>();
    }

    #region Residence Sub/Unsubscribe
    public static void SubscribeResidence(Residence residence)
    {
        if (Shared.residences.ContainsKey(residence))
            return;

        Shared.AddGoldProduction(residence.GoldAmountToProduce[residence.Level - 1]);

        Shared.residences.Add(residence, false);
    }

    public static void UnsubscribeResidence(Residence residence)
    {
        if (!Shared.residences.ContainsKey(residence))
            return;

        Shared.RemoveGoldProduction(residence.GoldAmountToProduce[residence.Level - 1]);

        Shared.residences.Remove(residence);
    }

    #endregion

    #region Gold

    public void AddGoldProduction(int gold)
    {
        goldProduction += gold;
    }

    public void RemoveGoldProduction(int gold)
    {
        goldProduction -= gold;
    }
    #endregion
}
