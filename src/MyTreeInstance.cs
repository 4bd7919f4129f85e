using UnityEngine;

/// <summary>One tree placed in the world, as TData keeps it.</summary>
[System.Serializable]
public class MyTreeInstance
{
    public Vector3 position;
    /// <summary>The tree's type: its prototype's index.</summary>
    public int prototypeIndex;
}
