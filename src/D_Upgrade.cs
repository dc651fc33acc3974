/*
 * Builds the upgrade table once, at construction, from a JSON text asset under Resources. Callers
 * read entries by index through GetUpgradeInfo. GetUpgradeState turns the levels stored in
 * upgradeList into effect values for each upgrade kind.
 */
using System.Collections.Generic;
using UnityEngine;
public class D_Upgrade {
    #region FIELD
    public List<Upgrade> upgradeList = new List<Upgrade>();
    UpgradeInfo[] upgradeInfo;
    public int upgradeMaxValue;
    public int selfUpgradeCount = 0;
    #endregion

    #region CONST
    public D_Upgrade() {
        LoadUpgradeData();
    }
    #endregion

    #region LOAD
    public void LoadUpgradeData() {
        TextAsset jsonText = Resources.Load("Json/Upgrade") as TextAsset;

        upgradeInfo = JsonHelper.FromJson<UpgradeInfo>(jsonText.text);
        // upgradeMaxValue is the entry count, and selfUpgradeCount counts entries with grade 0. If
        // the asset is missing, jsonText is null and the constructor throws.
        upgradeMaxValue = upgradeInfo.Length;

        foreach (UpgradeInfo u in upgradeInfo) {
            if (u.grade == 0) {
                selfUpgradeCount++;
            }
        }
    }
    #endregion

    #region GET
    public UpgradeInfo GetUpgradeInfo(int i) {
        return upgradeInfo[i];
    }

    /// <summary>
    /// Parses s into Enum.UPGRADE; an unknown name throws. Each kind reads a fixed upgradeList
    /// slot: NORMAL 0, CHAIN 1, SPLASH 2, GUIDE 3, NOCKBACK 4. Example: GUIDE at lv 3 gives (3 + 1)
    /// × 0.25 = 1.
    /// </summary>
    public float GetUpgradeState(string s) {
        switch ((Enum.UPGRADE)System.Enum.Parse(typeof(Enum.UPGRADE), s)) {
            case Enum.UPGRADE.NORMAL:
                return (upgradeList[0].lv + 1 ) * 0.5f;
            case Enum.UPGRADE.CHAIN:
                return (upgradeList[1].lv + 1 ) * 0.5f;
            case Enum.UPGRADE.GUIDE:
                return (upgradeList[3].lv + 1 ) * 0.25f;
            case Enum.UPGRADE.NOCKBACK:
                return upgradeList[4].lv + 1;
            case Enum.UPGRADE.SPLASH:
                return (upgradeList[2].lv + 1 ) * 0.5f;
            default:
                return 0f;
        }
    }
    #endregion
}
