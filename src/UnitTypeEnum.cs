/// <summary>
/// Lists nineteen unit kinds after Undefined, the zero value that any unassigned field of this type
/// holds.
/// </summary>
public enum UnitTypeEnum
{
    Undefined,
    Puncher,
    CrossbowMan,
    Spearman,
    DoubleSword,
    Knight,
    Brute,
    HammerMan,
    Cannon,
    Wizard,
    Big2HandedSword,
    ArtilleryMan,
    BallistaMan,
    Sorcerer,
    Exploder,
    CatapultMan,
    BombThrower,
    Berserker,
    Archer,
    ChickenMan
}
