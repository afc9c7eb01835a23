using UnityEngine;

/// <summary>
/// One component found by ScriptManager and the transform it was looked up on.
/// </summary>
public class ComponentCacheEntry
{
    public ComponentCacheEntry(Transform owner, Component cachedComponent, System.Type componentType)
    {
        Owner = owner;
        CachedComponent = cachedComponent;
        ComponentType = componentType;
    }

    public Transform Owner { get; private set; }
    public Component CachedComponent { get; private set; }
    public System.Type ComponentType { get; private set; }
}
