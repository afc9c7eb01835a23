/*
 * Makes an explosion happen once, in a sphere around this object. ElementHealth components inside
 * the sphere are grouped by their UnitMark, and only the element nearest the centre in each group
 * takes damage. The damage falls off linearly with distance. Rigidbodies in range can also be
 * pushed, and an effect can be spawned before the object is optionally destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Exploder : MonoBehaviour {

    public Transform ExplosionPrefab;

    public bool IsExploded { get; private set; }

    public void Explode(float range, int damage, bool applyExplosionForce, float explosionForce, bool destroy)
    {
        lock (this)
        {
            // Later calls return at once, so each explosion applies damage only once.
            if (IsExploded) return;
            IsExploded = true;
        }

        // An element with several colliders in range is listed once per collider. Grouping still
        // gives it at most one hit per unit.
        var elementHealths = ElementsInRange(range);
        var groups = CreateDamageGroups(elementHealths);
        ApplyDamage(groups, damage, range);

        if (applyExplosionForce)
        {
            // Each body is pushed once, however many of its colliders are in range.
            Physics.OverlapSphere(transform.position, range).Select(x => x.GetComponent<Rigidbody>()).Where(x => x).Distinct().ToList()
                .ForEach(x => x.AddExplosionForce(explosionForce, transform.position, range));
        }

        if (ExplosionPrefab)
        {
            Instantiate(ExplosionPrefab, transform.position, Quaternion.identity);
        }

        if (destroy)
        {
            Destroy(gameObject);
        }

    }

    private List<ElementHealth> ElementsInRange(float range)
    {
        var ret = new List<ElementHealth>();
        var colliders = Physics.OverlapSphere(transform.position, range).ToList();
        colliders.ForEach(x =>
        {
            var el = x.GetComponent<ElementHealth>();
            if (el)
            {
                ret.Add(el);
            }
        });
        return ret;
    }

    public List<ExplosionDamageGroup> CreateDamageGroups(List<ElementHealth> elementHealths)
    {
        var ret = new List<ExplosionDamageGroup>();
        elementHealths.ForEach(x =>
        {
            // Elements without a UnitMark all share a single null-keyed group, so only one of them
            // is hit.
            var damnageGroup = ret.FirstOrDefault(a => a.UnitMark == x.UnitMark);
            if (damnageGroup == null)
            {
                damnageGroup = new ExplosionDamageGroup(x.UnitMark);
                ret.Add(damnageGroup);
            }
            damnageGroup.ElementHealths.Add(x);
        });

        ret.ForEach(x =>
        {
            // Sorted nearest first, so First in ApplyDamage picks the closest element.
            x.ElementHealths = x.ElementHealths.OrderBy(a => Vector3.Distance(transform.position, a.transform.position)).ToList();
        });

        return ret;
    }

    public void ApplyDamage(List<ExplosionDamageGroup> groups, int damage, float range)
    {
        groups.ForEach(x =>
        {
            // A group is never empty, because it is only made when an element is added to it.
            var clostestElement = x.ElementHealths.First();
            var fallOfDamage = GetDamageFallOf(damage, Vector3.Distance(clostestElement.transform.position, transform.position), range);
            clostestElement.Hit(fallOfDamage);
        });
    }

    private int GetDamageFallOf(int damage, float distance, float range)
    {
        // With damage 100, range 10 and distance 4, the scale is 0.6 and the hit is 60. Lerp
        // clamps, so anything past range gives 0, and the cast to int rounds down.
        var distPercent = distance / range;
        var damagePercent = 1f - distPercent;

        return (int)Mathf.Lerp(0, damage, damagePercent);
    }
}
