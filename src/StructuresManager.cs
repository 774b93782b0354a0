/*
 * A singleton registry of live structures, grouped by Name; each group is also parented under a
 * child of StructuresContainers with the same name. Structures add themselves in their Start.
 * RemoveStructure takes a structure out of its group, tears down its Workplace or Residence part
 * and destroys the object. The query methods build arrays or pick entries from the groups.
 * Selection tracks one structure at a time and drives the delete button through its "Show"
 * animator bool.
 */
using System.Collections.Generic;
using UnityEngine;

public class StructuresManager : MonoBehaviour
{
    public static StructuresManager Shared;

    public Transform StructuresContainers;

    /// <summary>
    /// Set true when the first group named "Marketplace" is created; nothing in this class sets it
    /// back to false.
    /// </summary>
    public bool HasMarketplace;

    public Animator DeleteButtonAnimator;

    /// <summary>
    /// Keys are structure names. Removal takes entries out of a list but never removes the key, so
    /// a group can exist with zero structures.
    /// </summary>
    private Dictionary<string, List<Structure>> inGameStructures;

    private Structure currentStructure;

    void Awake()
    {
        // A second instance destroys its object and leaves Shared as it is.
        if(Shared != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Shared = this;

        inGameStructures = new Dictionary<string, List<Structure>>();
    }

    public void AddStructure(Structure structure)
    {
        if(inGameStructures.ContainsKey(structure.Name))
        {
            inGameStructures[structure.Name].Add(structure);
            // The container found here is the direct child created by name when this group first
            // appeared in the else branch below.
            structure.transform.SetParent(StructuresContainers.FindChild(structure.Name));
        }
        else
        {
            // Checked only when a group is first created, so later marketplaces never reach this
            // line.
            if(!HasMarketplace && structure.Name == "Marketplace")
            {
                HasMarketplace = true;
            }

            GameObject container = new GameObject(structure.Name);
            container.transform.SetParent(StructuresContainers);
            // The container is placed at the world origin. Because SetParent keeps world
            // positions, structures parented under it stay where they were placed.
            container.transform.position = Vector3.zero;

            structure.transform.SetParent(container.transform);

            inGameStructures.Add(structure.Name, new List<Structure>());
            inGameStructures[structure.Name].Add(structure);
        }
    }

    public void RemoveStructure(Structure structure)
    {
        if(inGameStructures.ContainsKey(structure.Name))
        {
            // An empty list is left in place, so GetResidences and GetMarketplaces can later
            // return an empty array instead of null.
            inGameStructures[structure.Name].Remove(structure);
        }

        // A structure is torn down as a Workplace if it has one. Its Residence part is checked
        // only when there is no Workplace.
        Workplace workplace = structure.GetComponent<Workplace>();

        if (workplace != null)
        {
            workplace.DestroyWorkplace();
        }
        else
        {
            Residence residence = structure.GetComponent<Residence>();

            if (residence != null)
            {
                residence.DestroyResidence();
            }
        }

        // Destroy is deferred by Unity to the end of the frame, so callers can still read the
        // structure in the current frame.
        Destroy(structure.gameObject);
    }

    public Structure GetNearestStructure(string structureName, Unit unit)
    {
        if (!inGameStructures.ContainsKey(structureName))
        {
            return null;
        }
        
        // -1 marks that nothing has been measured yet. For distances 5, 3 and 4 the result is the
        // structure at 3. An empty group returns null.
        float distancia = -1f;
        Structure nearestStructure = null;

        foreach (var structure in inGameStructures[structureName])
        {
            float currentDistance = Vector3.Distance(structure.transform.position, unit.transform.position);

            if (distancia < 0 || currentDistance < distancia)
            {
                distancia = currentDistance;
                nearestStructure = structure;
            }
        }

        return nearestStructure;
    }

    /// <summary>
    /// Tests only the first structure of each non-empty group, since a group shares one name, and
    /// returns the first match in dictionary order, or null if nothing matches.
    /// </summary>
    public static Structure GetStructureByGoods(GoodsType goods)
    {
        foreach (KeyValuePair<string, List<Structure>> item in Shared.inGameStructures)
        {
            if (item.Value.Count > 0)
            {
                Workplace workplace = item.Value[0].GetComponent<Workplace>();

                if (workplace != null && workplace.Production.Type == goods)
                {
                    return item.Value[0];
                }
            }
        }

        return null;
    }

    public Residence[] GetResidences()
    {
        // Returns null if no Residence was ever added, and an empty array if one was added and all
        // were removed.
        if(inGameStructures.ContainsKey("Residence"))
        {
            Residence[] residences = new Residence[inGameStructures["Residence"].Count];

            for (int i = 0; i < residences.Length; ++i)
            {
                residences[i] = inGameStructures["Residence"][i].GetComponent<Residence>();
            }

            return residences;
        }
        else
        {
            return null;
        }
    }

    public Marketplace[] GetMarketplaces()
    {
        if(inGameStructures.ContainsKey("Marketplace"))
        {
            Marketplace[] marketplaces = new Marketplace[inGameStructures["Marketplace"].Count];

            for (int i = 0; i < marketplaces.Length; ++i)
            {
                marketplaces[i] = inGameStructures["Marketplace"][i].GetComponent<Marketplace>();
            }

            return marketplaces;
        }
        else
        {
            return null;
        }
    }

    public Workplace[] GetWorkplaces()
    {
        List<Workplace> workplaces = new List<Workplace>();

        foreach (KeyValuePair<string, List<Structure>> item in inGameStructures)
        {
            // Every group other than Residence and Marketplace is read as workplaces. An entry is
            // null for any structure in those groups that has no Workplace.
            if(item.Key != "Residence" && item.Key != "Marketplace")
            {
                for(int i = 0; i < item.Value.Count; ++i)
                {
                    workplaces.Add(item.Value[i].GetComponent<Workplace>());
                }
            }
        }

        return workplaces.ToArray();
    }

    public void SelectStructure(Structure structure)
    {
        // Selecting the already selected structure toggles it off.
        if(currentStructure == structure)
        {
            UnSelectStructure();
            return;
        }

        UnSelectStructure();

        currentStructure = structure;

        // Marketplaces can be selected but never show the delete button.
        if(currentStructure.IsMarketplace == null)
        {
            ShowDeleteButton();
        }
    }

    public void UnSelectStructure()
    {
        // A structure destroyed from its window stays selected, though it now compares equal to null.
        if((object)currentStructure != null)
        {
            currentStructure = null;
            HideDeleteButton();
        }
    }

    public void DestroyCurrentStructure()
    {
        // Unity's overloaded comparison treats an already destroyed structure as null, so nothing
        // happens in that case.
        if (currentStructure != null)
        {
            currentStructure.DestroyStructure();
            // Cleared directly rather than through UnSelectStructure, because the button is hidden
            // on the next line anyway.
            currentStructure = null;

            HideDeleteButton();

            // Also closes whichever GUI window was open for the deleted structure.
            if(GUIManager.Shared.ActiveWindow != null)
            {
                GUIManager.Shared.ActiveWindow.HideWindow();
            }
        }
    }

    public void ShowDeleteButton()
    {
        // Reads the bool first, so the animator is only written when the state actually changes.
        if (!DeleteButtonAnimator.GetBool("Show"))
        {
            DeleteButtonAnimator.SetBool("Show", true);
        }
    }

    public void HideDeleteButton()
    {
        if (DeleteButtonAnimator.GetBool("Show"))
        {
            DeleteButtonAnimator.SetBool("Show", false);
        }
    }
}
