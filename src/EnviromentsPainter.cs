/*
 * Holds inspector references only: an array of environment prefabs and three container transforms.
 */
using UnityEngine;

public class EnviromentsPainter : MonoBehaviour 
{
    public GameObject[] EnviromentsPrefabs;

    public Transform TreesContainer;

    public Transform StoneContainer;

    public Transform CreepsContainer;
}
