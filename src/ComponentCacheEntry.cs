using UnityEngine;

/// <summary>
/// One component found by ScriptManager and the transform it was looked up on.
/// </summary>
public class ComponentCacheEntry
{
    public ComponentCacheEntry(Transform owner, Component cachedComponent)
    {
        Owner = owner;
        CachedComponent = cachedComponent;
    }

    public Transform Owner { get; private set; }
    public Component CachedComponent { get; private set; }
}
