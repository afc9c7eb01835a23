/*
 * Holds a unit's hit points with change events. Setting Hp raises HealthChanged with the new and
 * old values, and raises HealthBelowZero whenever the new value is zero or less. StartHp sets the
 * maximum and the current HP together, and the threshold checks use integer division of it.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    private int _hp;

    public int DebugHealth;
    public int UnitStartHp = 100;

    public bool Alive
    {
        get { return Hp > 0; }
    }

    public event System.Action<Health> HealthBelowZero;

    public bool IsLessThanHalf
    {
        // Integer division: StartHp 101 gives 50, so 50 HP does not count as less than half.
        get { return Hp < StartHp / 2; }
    }

    public bool IsFull
    {
        get { return Hp == StartHp; }
    }

    public bool IsCritical
    {
        get { return Hp < StartHp / 5; }
    }

    public int StartHp
    {
        get { return UnitStartHp; }
        set
        {
            if (StartUpHealthChanged != null)
            {
                StartUpHealthChanged.Invoke(new ValueChangedEventArgs<int>(value, UnitStartHp));
            }
            UnitStartHp = value;
            // Current HP is reset too, but HealthChanged is not raised.
            _hp = value;
        }
    }
    public int Hp
    {
        get
        {
            return _hp;
        }
        set
        {
            if (HealthChanged != null)
            {
                HealthChanged.Invoke(new ValueChangedEventArgs<int>(value, _hp));
            }

            _hp = value;
            DebugHealth = value;

            // This fires on every set that leaves HP at or below zero, not only on the first
            // crossing.
            if (!Alive)
            {
                if (HealthBelowZero != null)
                {
                    HealthBelowZero.Invoke(this);
                }
            }
        }
    }

    public event System.Action<ValueChangedEventArgs<int>> HealthChanged;
    public event System.Action<ValueChangedEventArgs<int>> StartUpHealthChanged;

    public void ApplyDamage(int value)
    {
        if (Alive)
        {
            Hp -= value;
        }
    }

    private void Awake()
    {
        StartupSetup();
    }

    public void StartupSetup()
    {
        _hp = UnitStartHp;
    }

    public void DrainHp()
    {
        // From any value the result is -1 (for example 30 - 31), so HealthBelowZero fires even if
        // the unit is already dead.
        Hp -= Hp + 1;
    }
}
