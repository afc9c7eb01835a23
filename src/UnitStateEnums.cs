/// <summary>
/// Three unit behaviour states, with Idle as the zero default value.
/// </summary>
public enum UnitStateEnums
{
    Idle,
    MoveTowardEnemy,
    Attack
}
