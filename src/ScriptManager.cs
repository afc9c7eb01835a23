/*
 * Caches Unity lookups behind static methods, so repeated calls skip searching the scene or a
 * transform's hierarchy again. One ScriptManager in the scene holds the caches, and every static
 * method first resolves it through Current, returning null or an empty list when there is none.
 * Scene-wide objects go into one list. Component lookups go into four lists, split by single or
 * multiple results and by whether children are searched. Only non-empty results are stored, and
 * nothing in this class removes or refreshes a stored entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScriptManager : MonoBehaviour
{
    private static ScriptManager _current;

    private readonly List<ComponentCacheEntry> _componentsOwnesCacheSelf = new List<ComponentCacheEntry>();
    private readonly List<ComponentCacheEntry> _componentsOwnesCacheSelfChild = new List<ComponentCacheEntry>();
    private readonly List<ComponentCacheEntryMultiple> _componentsOwnesCacheSelfMulti = new List<ComponentCacheEntryMultiple>();
    private readonly List<ComponentCacheEntryMultiple> _componentsOwnesCacheSelfChildMulti = new List<ComponentCacheEntryMultiple>();
    private readonly List<Object> _cache = new List<Object>();

    /// <summary>
    /// If _current is unset, for example when a static method runs before Start, this falls back to
    /// a scene search and keeps the result.
    /// </summary>
    private static ScriptManager Current
    {
        get { return _current ?? (_current = FindObjectOfType<ScriptManager>()); }
    }

    private void Start()
    {
        _current = this;
    }

    /// <summary>
    /// Clearing only when _current is this keeps a newer manager registered if an older one is
    /// destroyed after it.
    /// </summary>
    private void OnDestroy()
    {
        if (_current == this)
        {
            _current = null;
        }
    }

    /// <summary>
    /// Returns the first cached object of type T, or else the first one FindObjectOfType finds,
    /// which is then cached. A failed search is not cached, so later calls search the scene again.
    /// Because OfType also matches subclasses, a cached derived object answers a request for its
    /// base type.
    /// </summary>
    public static T GetSingletonScript<T>()
        where T : Object
    {
        if (Current == null)
        {
            Debug.LogWarning("No ScriptManager on scene !");
            return null;
        }

        T cachedValue;
        // The lock covers only the cache read and the cache write; the scene search between them
        // runs outside it.
        lock (Current)
        {
            cachedValue = Current._cache.OfType<T>().FirstOrDefault();
        }
        if (cachedValue != null)
        {
            return cachedValue;
        }

        var value = FindObjectOfType<T>();
        if (value == null)
        {
            return null;
        }
        lock (Current)
        {
            Current._cache.Add(value);
        }
        return value;
    }

    /// <summary>
    /// Cache is keyed by the transform's instance ID and T.
    /// </summary>
    public static T GetComponentSelf<T>(Transform transform)
        where T : Component
    {
        if (Current == null)
        {
            return null;
        }
        lock (Current)
        {
            // This is a linear scan over all entries, so lookup cost grows with the number of
            // cached transform and type pairs.
            var cacheEntry = Current._componentsOwnesCacheSelf.FirstOrDefault(x => x.Owner.GetInstanceID() == transform.GetInstanceID() && x.ComponentType == typeof(T));
            if (cacheEntry == null)
            {
                var component = transform.GetComponent<T>();
                // A missing component is not cached, so a later call checks the transform again
                // and can find one added since.
                if (component == null)
                {
                    return null;
                }
                Current._componentsOwnesCacheSelf.Add(new ComponentCacheEntry(transform, component, typeof(T)));
                return component;
            }
            return cacheEntry.CachedComponent as T;
        }
    }

    public static T GetComponentSelfChildren<T>(Transform transform)
        where T : Component
    {
        if (Current == null)
        {
            return null;
        }
        lock (Current)
        {
            // This list is kept apart from the self-only cache, so an entry there does not satisfy
            // this lookup.
            var cacheEntry = Current._componentsOwnesCacheSelfChild.FirstOrDefault(x => x.Owner.GetInstanceID() == transform.GetInstanceID() && x.ComponentType == typeof(T));
            if (cacheEntry == null)
            {
                var component = transform.GetComponent<T>();
                if (component == null)
                {
                    // The object's own component wins; only when it has none is the first one
                    // found under it used.
                    component = transform.GetComponentInChildren<T>();
                }
                if (component == null)
                {
                    return null;
                }
                Current._componentsOwnesCacheSelfChild.Add(new ComponentCacheEntry(transform, component, typeof(T)));
                return component;
            }
            return cacheEntry.CachedComponent as T;
        }
    }

    /// <summary>
    /// Both paths hand back a list separate from the cached one, so callers can change it without
    /// altering the cache.
    /// </summary>
    public static List<T> GetComponentsSelf<T>(Transform transform)
        where T : Component
    {
        if (Current == null)
        {
            return new List<T>();
        }
        lock (Current)
        {
            var cacheEntry =
                Current._componentsOwnesCacheSelfMulti.FirstOrDefault(x => x.Owner.GetInstanceID() == transform.GetInstanceID() && x.ComponentType == typeof(T));
            if (cacheEntry == null)
            {
                var components = transform.GetComponents<T>().ToList();
                // An empty result is returned uncached, so the next call searches again. Once a
                // non-empty result is cached, components added later are not seen.
                if (components.Count == 0)
                {
                    return new List<T>();
                }
                Current._componentsOwnesCacheSelfMulti.Add(new ComponentCacheEntryMultiple(transform,
                    components.Select(x => (Component)x).ToList(), typeof(T)));
                return components;
            }
            return cacheEntry.CachedComponent.Select(x => (T)x).ToList();
        }
    }

    public static List<T> GetComponentsSelfChildren<T>(Transform transform)
        where T : Component
    {
        if (Current == null)
        {
            return new List<T>();
        }
        lock (Current)
        {
            var cacheEntry =
                Current._componentsOwnesCacheSelfChildMulti.FirstOrDefault(x => x.Owner.GetInstanceID() == transform.GetInstanceID() && x.ComponentType == typeof(T));

            if (cacheEntry == null)
            {
                var components = transform.GetComponents<T>().ToList();
                // GetComponentsInChildren also returns the transform's own components, and Except
                // drops those already listed. For example, own [A] and a children's result of [A,
                // B] give [A, B], with own components first.
                components.AddRange(transform.GetComponentsInChildren<T>().Except(components).ToList());
                if (components.Count == 0)
                {
                    return new List<T>();
                }
                Current._componentsOwnesCacheSelfChildMulti.Add(new ComponentCacheEntryMultiple(transform,
                    components.Select(x => (Component)x).ToList(), typeof(T)));
                return components;
            }
            return cacheEntry.CachedComponent.Select(x => (T)x).ToList();
        }
    }
}
