/*
 * Destroys this object, spawning DestroyEffect if one is set, the first time damage drops the
 * required ElementHealth's Health below zero. A flag makes sure this happens only once.
 */
using UnityEngine;

[RequireComponent(typeof(ElementHealth))]
public class ObjectDestoyScript : MonoBehaviour
{
    public Transform DestroyEffect;
    ElementHealth _elementHealth;
    public ElementHealth ElementHealth
    {
        get
        {
            return _elementHealth ?? (_elementHealth = GetComponent<ElementHealth>());
        }
    }

    private bool _isDestroyed;

    void Start()
    {
        ElementHealth.TakeDamage += ElementHealth_TakeDamage;
    }

    private void ElementHealth_TakeDamage(ElementHealth element, int hp)
    {
        lock (this)
        {
            if (_isDestroyed) return;
            // A Health of exactly zero does not destroy the object.
            if (element.Health >= 0) return;
            _isDestroyed = true;
            DestroyObject();
        }
    }

    private void DestroyObject()
    {
        if (DestroyEffect)
        {
            Instantiate(DestroyEffect, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
