/// <summary>
/// One row of Resources/Json/Store: a product's name, price and id.
/// </summary>
[System.Serializable]
public class StoreInfo
{
    public string name;
    public string cost;
    public string id;
}
