/*
 * Defines one side's deployment area as the axis-aligned bounds of its renderer, and tests whether
 * points fall inside it.
 */
using UnityEngine;

public class UnitDeploymentZone : MonoBehaviour
{
    public int Side;

    private Renderer _renderer;

    public Renderer Renderer
    {
        get { return _renderer ?? (_renderer = GetComponent<Renderer>()); }
    }

    public bool PointsIsInBounds(Vector3 position)
    {
        return Renderer.bounds.min.Less(position) && Renderer.bounds.max.Greater(position);
    }
}
