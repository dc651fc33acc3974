using UnityEngine;

/// <summary>
/// Registers with the chain pool under its parent transform.
/// </summary>
public class ChainUnit : SubUnit
{
    private void Start()
    {
        SetSubUnit(transform.parent, BulletPools.instance.chainPool, gameObject);
    }
}
