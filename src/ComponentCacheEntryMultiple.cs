using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The components found by ScriptManager and the transform they were looked up on.
/// </summary>
public class ComponentCacheEntryMultiple
{
    public ComponentCacheEntryMultiple(Transform owner, List<Component> cachedComponent, System.Type componentType)
    {
        Owner = owner;
        CachedComponent = cachedComponent;
        ComponentType = componentType;
    }

    public Transform Owner { get; private set; }
    public List<Component> CachedComponent { get; private set; }
    public System.Type ComponentType { get; private set; }
}
