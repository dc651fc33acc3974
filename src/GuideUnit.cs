using UnityEngine;

/// <summary>
/// Registers with the guide pool under its parent transform.
/// </summary>
public class GuideUnit : SubUnit
{
    private void Start()
    {
        SetSubUnit(transform.parent, BulletPools.instance.guidPool, gameObject);
    }
}
