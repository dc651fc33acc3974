using UnityEngine;
using Percent.Event;

/// <summary>
/// Hands the lobby's and the store's purchases on to Percent_UltimateIAP on the same object.
/// </summary>
public class C_InApp : MonoBehaviour
{
    public static C_InApp instance;
    public PercentTracker tracker;

    void Awake()
    {
        instance = this;
        tracker = gameObject.AddComponent<PercentTracker>();
    }

    public void PurchaseItem(string id)
    {
        GetComponent<Percent_UltimateIAP>().BuyProduct(id);
    }

    public void RestoreItem()
    {
        GetComponent<Percent_UltimateIAP>().Restore();
    }
}
