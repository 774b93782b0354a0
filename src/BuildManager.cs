/*
 * Owns the structure being placed: it spawns a preview where the pointer ray hits, then either
 * builds it or cancels it, and it can also place a structure directly. At Awake prefabs are
 * indexed by their Structure name for lookup through GetPrefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildManager : MonoBehaviour
{
	public static BuildManager Shared;

	public PreviewStructure CurrentPreviewStructure;

	public List<GameObject> StructuresPrefabs;
	private Dictionary<string, GameObject> structuresPrefabs;

	public static bool HasPreviewStructure
    {
        get
        {
			return Shared.CurrentPreviewStructure != null;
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

		structuresPrefabs = new Dictionary<string, GameObject>();
        for (int i = 0; i < StructuresPrefabs.Count; i++)
        {
	        // Each prefab needs a Structure component, and two prefabs with the same Name make
	        // Dictionary.Add throw.
	        structuresPrefabs.Add(StructuresPrefabs[i].GetComponent<Structure>().Name, StructuresPrefabs[i]);
        }
	}

	public PreviewStructure SpawnPreviewStructure(GameObject previewStructurePrefab)
	{
		RaycastHit hit = new RaycastHit();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
		{
			Vector3 point = hit.point;
			// Flattens the hit point to the ground plane at y 0.
			point.y = 0;

			PreviewStructure previewStructure = Instantiate(previewStructurePrefab, point, Quaternion.identity).GetComponent<PreviewStructure>();
			previewStructure.transform.SetParent(Shared.transform);
			CurrentPreviewStructure = previewStructure;
			return previewStructure;
		}
		// When the ray hits no collider, nothing is spawned and CurrentPreviewStructure keeps its
		// value.
		return null;
	}

	public bool Build()
	{
		// A refused build shakes the menu, and balloons for the preview's structure pop only when
		// a preview exists.
		if (CurrentPreviewStructure == null || !CurrentPreviewStructure.AllowBuild)
		{
			MenuPanel.Shared.Shake();
			if (CurrentPreviewStructure != null)
				ResourcesDebtPanel.Shared.PopBalloons(CurrentPreviewStructure.StructureToBuild);
			return false;
		}

		//Build the structure in current position
		CurrentPreviewStructure.Build();
		return true;
	}

    public void CancelBuild()
    {
		if (CurrentPreviewStructure != null)
		{
			// OnCancel runs while the preview still exists; clearing the reference afterwards
			// turns HasPreviewStructure false.
			CurrentPreviewStructure.OnCancel();
			Destroy(CurrentPreviewStructure.gameObject);
			CurrentPreviewStructure = null;
		}
    }

    /// <summary>
    /// Places a structure with no AllowBuild check and leaves CurrentPreviewStructure untouched.
    /// </summary>
    public Structure ForceBuild(GameObject structurePrefab, Vector3 position)
	{
		Structure structure = Instantiate(structurePrefab, position, Quaternion.identity).GetComponent<Structure>();
		return structure;
	}

	public static GameObject GetPrefab(string name)
    {
        if (Shared.structuresPrefabs.ContainsKey(name))
            return Shared.structuresPrefabs[name];
        return null;
    }
}
