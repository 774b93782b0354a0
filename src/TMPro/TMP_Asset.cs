/*
 * Empty ScriptableObject base type in the TMPro namespace that adds no members.
 */
using UnityEngine;

#pragma warning disable 0618

namespace TMPro
{
    public class TMP_Asset : ScriptableObject
    {

    }
}
