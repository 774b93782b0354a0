/*
 * Marks an object as pooled. Despawn returns it to MyPool, or, with no pool set, runs the despawn
 * callback and destroys the object.
 */
using UnityEngine;

public class PoolItem : MonoBehaviour {
  public delegate void OnSpawn();
  public delegate void OnDespawn();

  public int UniqueID;
  public bool InUse = false;

  public Pool MyPool;
  public OnSpawn OnSpawnDelegate;
  public OnDespawn OnDespawnDelegate;

  public void Despawn() {
    if(MyPool == null) {
      if(OnDespawnDelegate != null)
        OnDespawnDelegate();

      Destroy(gameObject);
      return;
    }
    MyPool.Despawn(this);
  }
}
