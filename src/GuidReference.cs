using System;
using UnityEngine;

/// <summary>
/// A reference set in the inspector to something by its unique id, such as a game-flow state's
/// Data.UniqueId. The id is kept as text, as Unity serializes it; an empty one reads as Guid.Empty.
/// </summary>
[Serializable]
public class GuidReference
{
    [SerializeField]
    private string _guid;

    public Guid Id
    {
        get { return string.IsNullOrEmpty(_guid) ? Guid.Empty : new Guid(_guid); }
    }
}
