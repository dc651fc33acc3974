using UnityEngine;

/// <summary>
/// Registers with the knockback pool under its parent transform.
/// </summary>
public class KnockBackUnit : SubUnit
{
    private void Start()
    {
        SetSubUnit(transform.parent, BulletPools.instance.knockbackPool, gameObject);
    }
}
