/*
 * Gives global access, through an instance set in Awake, to four particle pools, and lets Clear
 * hide whatever is still showing in them.
 */
using UnityEngine;
using EZObjectPools;

public class BulletParticlePools : MonoBehaviour {

    public static BulletParticlePools instance;
    public EZObjectPool blackHolePools;
    public EZObjectPool splashPools;
    public EZObjectPool chainPools;
    public EZObjectPool poisonPools;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Unlike BulletPools.Clear, no component is reset first; each active child is only
    /// deactivated, and inactive children are left alone.
    /// </summary>
    public void Clear()
    {
        foreach (Transform t in blackHolePools.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in splashPools.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in chainPools.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in poisonPools.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(false);
            }
        }
    }
}
