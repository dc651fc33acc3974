/// <summary>
/// One row of Resources/Json/Upgrade.
/// </summary>
[System.Serializable]
public class UpgradeInfo
{
    public string name;
    public string enum_name;
    public int lv;
    public int first_cost;
    public int grade;
}
