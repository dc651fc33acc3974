/*
 * Keeps a list of item pools enabled by upgrade names and picks one at random; Clear hides active
 * objects only in pools on that list.
 */
using UnityEngine;
using System.Collections.Generic;
using EZObjectPools;

public class ItemPool : MonoBehaviour {

    public static ItemPool instance;
    public EZObjectPool chain; //체인 활성화
    public EZObjectPool guide;
    public EZObjectPool knockback;
    public EZObjectPool splash;

    public List<EZObjectPool> activeItemPools = new List<EZObjectPool>();

    void Awake()
    {
        instance = this;
    }

    public void AddActiveItemPools(string s)
    {
        // Enum.Parse throws for a string that is not an Enum.UPGRADE name; other valid names are
        // only logged. Duplicates are kept: adding CHAIN twice and GUIDE once makes CHAIN come up
        // two times in three.
        switch ((Enum.UPGRADE)System.Enum.Parse(typeof(Enum.UPGRADE), s))
        {
            case Enum.UPGRADE.CHAIN: activeItemPools.Add(chain); break;
            case Enum.UPGRADE.GUIDE: activeItemPools.Add(guide); break;
            case Enum.UPGRADE.NOCKBACK: activeItemPools.Add(knockback); break;
            case Enum.UPGRADE.SPLASH: activeItemPools.Add(splash); break;
            default: Debug.Log(s); break;
        }
    }

    public EZObjectPool GetRandomItemPool()
    {
        // The int overload of Random.Range excludes its maximum, so any index from 0 to Count−1
        // can come out; callers get null when the list is empty.
        if (activeItemPools.Count > 0)
            return activeItemPools[Random.Range(0, activeItemPools.Count)];
        else
            return null;
    }
    

    public void Clear()
    {
        foreach (EZObjectPool pool in activeItemPools)
        {
            foreach (Transform t in pool.transform)
            {
                if (t.gameObject.activeSelf)
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
    }
}
