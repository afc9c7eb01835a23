using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The components found by ScriptManager and the transform they were looked up on.
/// </summary>
public class ComponentCacheEntryMultiple
{
    public ComponentCacheEntryMultiple(Transform owner, List<Component> cachedComponent)
    {
        Owner = owner;
        CachedComponent = cachedComponent;
    }

    public Transform Owner { get; private set; }
    public List<Component> CachedComponent { get; private set; }
}
