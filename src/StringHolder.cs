using UnityEngine;

// A scriptable object for saving a string array
public class StringHolder : ScriptableObject
{
    /// <summary>
    /// Holds whatever the asset stores; the length can be zero.
    /// </summary>
    public string[] content;
}
