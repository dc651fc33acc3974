/*
 * Loads the store records from the Json/Store resource when an instance is constructed. It exposes
 * the record count and lookup by index, and holds the list of store rows the select scene creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class D_Store
{
    StoreInfo[] storeInfo;
    public List<Store> storeList = new List<Store>();
    public int storeMaxValue;

    public D_Store()
    {
        LoadStoreData();
    }

    void LoadStoreData()
    {
        TextAsset json = Resources.Load("Json/Store") as TextAsset;
        storeInfo = JsonHelper.FromJson<StoreInfo>(json.text);
        // Sets the number of store rows the select scene builds.
        storeMaxValue = storeInfo.Length;
    }

    public StoreInfo GetStoreInfo(int i)
    {
        // Valid indexes run from 0 to storeMaxValue - 1.
        return storeInfo[i];
    }
}
