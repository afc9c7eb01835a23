/*
 * With InitExplodeOnContact set, a countdown of ExplosionDelay seconds starts in Start and again
 * on the first contact, and then Exploder.Explode is called with ExplosionRange and Damage. With
 * it cleared, contacts do nothing here, not even the base damage.
 */
using System.Collections;
using UnityEngine;

public class ExplodingProjectile : ProjectileScript
{
    public bool InitExplodeOnContact;
    public float ExplosionDelay;
    public float ExplosionRange = 5;
    private Exploder _exploder;

    public bool IsExploding { get; private set; }
    public bool IsExpoded { get; private set; }


    public Exploder Exploder {
        get { return _exploder ?? (_exploder = GetComponent<Exploder>()); }
    }

    private void Start()
    {
        if (InitExplodeOnContact)
        {
            StartCoroutine(ExplodeCor());
        }
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (!InitExplodeOnContact) return;

        lock (this)
        {
            // IsExploding and IsExpoded let only the first collision start a countdown.
            if (IsExploding || IsExpoded) return;
            IsExploding = true;
        }

        StartCoroutine(ExplodeCor());

    }

    private IEnumerator ExplodeCor()
    {
        yield return new WaitForSeconds(ExplosionDelay);

        IsExpoded = true;
        Exploder.Explode(ExplosionRange, Damage, false, 0, true);
    }
}
