/*
 * Holds the ElementHealth components of one UnitMark caught by an explosion; Exploder sorts them
 * nearest first.
 */
using System.Collections.Generic;

public class ExplosionDamageGroup
{
    public ExplosionDamageGroup(UnitMark mark)
    {
        this.ElementHealths = new List<ElementHealth>();
        this.UnitMark = mark;
    }

    public List<ElementHealth> ElementHealths { get; set; }
    public UnitMark UnitMark { get; private set; }
}
