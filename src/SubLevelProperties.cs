/*
 * Serializable per-sublevel settings: civilian threshold, residence consumption, and objects
 * activated on unlock.
 */
using System;
using UnityEngine;

[Serializable]
public class SubLevelProperties {
	public int MinCivilians;
	public GoodsForConsumption GoodsToResidencesConsume;
    public GameObject[] StructuresToUnlock;
    public GameObject[] GoodsToUnlock;
}
