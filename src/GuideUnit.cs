using UnityEngine;

/// <summary>
/// Registers with the guide pool under its parent transform.
/// </summary>
public class GuideUnit : SubUnit
{
    private void Start()
    {
        SetSubUnit(gameObject.transform.parent.transform, BulletPools.instance.guidPool, gameObject);
    }
}
