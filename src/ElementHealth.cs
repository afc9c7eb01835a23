/*
 * Tracks hit points for one body part of a PuppetMaster ragdoll and removes that part's muscle
 * once health drops below zero. Hit subtracts damage and raises events, but destruction is only
 * flagged there and carried out in the next Update, which first resolves the JointBreakBroadcaster
 * on its first frame. Destroying a part marks the chain of ConnectedElementHealth parts as
 * disconnected, and each part raises its disconnect event once.
 */
using System;
using RootMotion.Dynamics;
using UnityEngine;

public class ElementHealth : MonoBehaviour
{
    private bool _destroyOnUpdate;

    private PuppetMaster _puppetMaster;

    public int MaxHealth;
    public int Health;

    private JointBreakBroadcaster _jointBreakBroadcaster;
    private bool _fistUpdate;
    private UnitMark _unitMark;

    public bool IsDisconnected { get; private set; }
    public bool IsDestoyed { get; private set; }

    public PuppetMaster PuppetMaster
    {
        get { return _puppetMaster ?? (_puppetMaster = transform.root.GetComponentInChildren<PuppetMaster>()); }
    }

    public BodyPartTypeEnum BodyPartTypeType { set; get; }

    public event Action<ElementHealth, int> TakeDamage;
    public event Action<ElementHealth> ElementDestoyed;
    public event Action<ElementHealth> ElementDisconnected;

    public ElementHealth ConnectedElementHealth { set; get; }

    private void FirstUpdate()
    {
       _jointBreakBroadcaster = GetComponent<JointBreakBroadcaster>();
    }

    public void Hit(int damage)
    {
        if (IsDestoyed) return;

        Health -= damage;

        // The test is strictly below zero: 10 health and 10 damage leaves the part at 0 and
        // intact.
        if (Health < 0)
        {
            MarkDestoyed();
            if (ElementDestoyed != null) ElementDestoyed.Invoke(this);
        }

        // TakeDamage fires after ElementDestoyed, so on the killing hit its listeners already see
        // the part marked destroyed.
        if (TakeDamage != null) TakeDamage.Invoke(this, damage);
    }

    public void MarkDestoyed()
    {
        if (IsDestoyed) return;
        IsDestoyed = true;

        // Removal is deferred to Update, which runs FirstUpdate before DestroyElement, so the
        // broadcaster is resolved by then.
        _destroyOnUpdate = true;
    }

    private void Update()
    {
        if (!_fistUpdate)
        {
            _fistUpdate = true;
            FirstUpdate();
        }
        if (!_destroyOnUpdate) return;
        _destroyOnUpdate = false;
        DestroyElement();
    }

    public void DestroyElement()
    {
        // connected child
        if (ConnectedElementHealth != null)
        {
            ConnectedElementHealth.MarkDisconnected();
        }
        // Without a broadcaster there is no muscle index, so the muscle stays; the connected parts
        // above are still disconnected.
        if (_jointBreakBroadcaster == null)
            return;

        try
        {
            var muscleIndex = _jointBreakBroadcaster.muscleIndex;

            // An index past the end of the muscle array leaves the puppet unchanged.
            if (PuppetMaster.muscles.Length > muscleIndex)
            {
                var muscle = PuppetMaster.muscles[muscleIndex];
                PuppetMaster.RemoveMuscleRecursive(muscle.joint, false, true);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("DestroyElement ex" + ex);
        }
    }

    public UnitMark UnitMark
    {
        get { return _unitMark ?? (_unitMark = transform.root.GetComponentInChildren<UnitMark>()); }
    }

    public void Configure(int health)
    {
        Health = health;

        MaxHealth = health;
    }

    public void MarkDisconnected()
    {
        // This guard stops repeat events and ends the recursion when the chain reaches an already
        // disconnected part, even if it loops back to this one.
        if (IsDisconnected) return;

        IsDisconnected = true;

        if (ElementDisconnected != null)
            ElementDisconnected.Invoke(this);


        if (ConnectedElementHealth != null)
            ConnectedElementHealth.MarkDisconnected();
    }
}
