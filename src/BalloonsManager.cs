/*
 * Exposes a shared balloon pool; RequestBalloon spawns one at the world origin and returns its
 * Balloon component.
 */
using UnityEngine;

public class BalloonsManager : MonoBehaviour 
{
	public static BalloonsManager Shared;
	public Pool PoolOfBalloons;

	void Awake()
	{
		if( Shared != null )
		{
			Destroy(this.gameObject);
		}
		
		Shared = this;
	}

	public static Balloon RequestBalloon()
	{
		return Shared.PoolOfBalloons.Spawn(Vector3.zero).GetComponent<Balloon>();
	}
}
