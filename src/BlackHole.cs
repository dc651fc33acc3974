/*
 * Registers itself with its parent as a sub unit backed by the black-hole pool.
 */
using UnityEngine;

public class BlackHole : SubUnit
{
    private void Start()
    {
        SetSubUnit(transform.parent, BulletPools.instance.blackHolePool, gameObject);
    }
}
