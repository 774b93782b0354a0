using UnityEngine;

/// <summary>
/// A tree or rock on the island (layer 10), counted by the extractors in range.
/// </summary>
public class Enviroment : MonoBehaviour
{
    public EnviromentType Type;
}
