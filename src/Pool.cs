/*
 * Keeps reusable instances of ItemPrefab as children of this object. PopulatePool rebuilds
 * ItensOnPool with PoolSize inactive items. Spawn activates the first free one or, unless
 * CapPoolSize is set, instantiates another; Despawn deactivates an item and puts it back under the
 * pool. InUse marks taken items, and each PoolItem's spawn and despawn callbacks run on those
 * transitions.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour {
  public GameObject ItemPrefab;
  public int PoolSize;
  public bool CapPoolSize = false;
  public List<PoolItem> ItensOnPool;

  public void PopulatePool() {
    ClearPool();

    for(int i = 0; i < PoolSize; i++) {
      GameObject go = GameObject.Instantiate(ItemPrefab);

      // An instantiation that yields nothing ends the loop early, leaving a smaller pool.
      if(go == null)
        return;
      
      go.SetActive(false);
      PoolItem poolItem = go.GetComponent<PoolItem>();
      go.name = ItemPrefab.name + "(instance_" + i + ")";
      go.transform.SetParent(this.transform, false);

      // Prefabs without a PoolItem get one added, so any prefab can be pooled.
      if(!poolItem) {
        poolItem = go.AddComponent<PoolItem>();
      }

      // The id is the count before Add, so ids run 0, 1, 2 and match list positions while the list
      // only grows.
      poolItem.UniqueID = ItensOnPool.Count;
      poolItem.MyPool = this;
      poolItem.InUse = false;

      ItensOnPool.Add(poolItem);
    }
  } // PopulatePool

  public void ClearPool() {
    if(ItensOnPool == null || ItensOnPool.Count <= 0)
      return;

    // Walks backwards so RemoveAt does not shift entries still to be visited. Items in use go too,
    // as the pool would no longer know them.
    for(int i = ItensOnPool.Count - 1; i >= 0 ; i--) {
      PoolItem item = ItensOnPool[i];
      ItensOnPool.RemoveAt(i);
      GameObject.DestroyImmediate(item.gameObject);
    }

    ItensOnPool.Clear();
  } // ClearPool

  public PoolItem Spawn(Vector3 spawnPosition) {
    if(ItensOnPool == null)
      return null;

    // Scans from the start, so the lowest free index is reused first; the callback runs after the
    // item is active and placed.
    for(int i = 0; i < ItensOnPool.Count; i++) {
      if(!ItensOnPool[i].InUse) {
        ItensOnPool[i].InUse = true;
        ItensOnPool[i].gameObject.SetActive(true);
        ItensOnPool[i].transform.position = spawnPosition;

        if(ItensOnPool[i].OnSpawnDelegate != null)
          ItensOnPool[i].OnSpawnDelegate();

        return ItensOnPool[i];
      }
    }

    // With the cap on and every item in use, callers get null.
    if(CapPoolSize)
      return null;

    GameObject newObj = GameObject.Instantiate(ItemPrefab, spawnPosition, Quaternion.identity);

    if(newObj == null)
      return null;

    PoolItem poolItem = newObj.GetComponent<PoolItem>();

    if(!poolItem)
      poolItem = newObj.AddComponent<PoolItem>();

    poolItem.UniqueID = ItensOnPool.Count;
    poolItem.MyPool = this;
    ItensOnPool.Add(poolItem);

    poolItem.InUse = true;
    poolItem.gameObject.SetActive(true);
    poolItem.transform.SetParent(transform);

    if(poolItem.OnSpawnDelegate != null)
      poolItem.OnSpawnDelegate();

    return poolItem;
  } // Spawn

  public void Despawn(PoolItem poolItemToDespawn) {
    // Items not in this pool are ignored; the despawn callback runs while the object is still
    // active.
    if(ItensOnPool.Contains(poolItemToDespawn)) {
      if(poolItemToDespawn.OnDespawnDelegate != null)
        poolItemToDespawn.OnDespawnDelegate();

      poolItemToDespawn.gameObject.SetActive(false);
      poolItemToDespawn.InUse = false;

      if(poolItemToDespawn.transform.parent != transform)
        poolItemToDespawn.transform.SetParent(transform);
    }
  } // Despawn

  public void DespawnAll() {
    if(ItensOnPool.Count > 0) {
      //Fazer iteração de cima para baixo para acabar com ordem de id raração
      for(int i = ItensOnPool.Count - 1; i >= 0; i--)
        Despawn(ItensOnPool[i]);
    }
  } // DespawnAll

  public int GetIndexOf(PoolItem poolItem) {
    if(ItensOnPool.Contains(poolItem))
      return ItensOnPool.IndexOf(poolItem);
    else
      return -1;
  } // GetIndexOf

  public PoolItem GetItemById(int id) {
    if(ItensOnPool.Count > 0) {
      for(int i = 0; i < ItensOnPool.Count; i++) {
        // The first match wins; the method returns null when no item has that id.
        if(ItensOnPool[i].UniqueID == id)
          return ItensOnPool[i];
      }
    }

    return null;
  } // GetItemById
}
