using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the select screen's store. Its buy button asks C_InApp to purchase its product.
/// </summary>
public class Store : MonoBehaviour
{
    public string store_name;
    public string cost;
    public string id;
    public Sprite portrait;
    public Text T_NAME;
    public Text T_COST;
    public Image I_Portrait;
    public GameObject bigImage;
    public GameObject content;
    public Image I_LINE;
    Enum.BUTTON buttonState = Enum.BUTTON.NotTouch;

    public void SettingInfo(string name, string cost, string id, Sprite portrait, bool last = false)
    {
        store_name = name;
        this.cost = cost;
        this.id = id;
        this.portrait = portrait;

        T_NAME.text = store_name;
        T_COST.text = this.cost;
        I_Portrait.sprite = this.portrait;

        // The last row hides its divider line, as Upgrade does.
        if (last)
        {
            I_LINE.color = new Color(I_LINE.color.r, I_LINE.color.g, I_LINE.color.b, 0);
        }
    }

    public void SetBigImage()
    {
        bigImage.SetActive(true);
    }

    /// <summary>
    /// The blank spacer row shows nothing.
    /// </summary>
    public void Empty()
    {
        content.SetActive(false);
    }

    public void B_Buy()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            C_InApp.instance.PurchaseItem(id);
            buttonState = Enum.BUTTON.NotTouch;
        }
    }
}
