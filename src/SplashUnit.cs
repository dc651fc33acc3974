using UnityEngine;

/// <summary>
/// Registers with the splash pool under its parent transform.
/// </summary>
public class SplashUnit : SubUnit
{
    private void Start()
    {
        SetSubUnit(transform.parent, BulletPools.instance.splashPool, gameObject);
    }
}
