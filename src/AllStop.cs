/*
 * Registers itself with its parent as a sub unit backed by the all-stop pool.
 */
using UnityEngine;

public class AllStop : SubUnit
{
    private void Start()
    {
        SetSubUnit(transform.parent, BulletPools.instance.allStopPool, gameObject);
    }
}
