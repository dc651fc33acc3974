using UnityEngine;

/// <summary>
/// Registers with the all-stop pool under its parent transform.
/// </summary>
public class AllStop : SubUnit
{
    private void Start()
    {
        SetSubUnit(gameObject.transform.parent.transform, BulletPools.instance.allStopPool, gameObject);
    }
}
