using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Select screen UI; one instance per scene, reached through the static instance set in Awake.
/// </summary>
public class UI_Select : MonoBehaviour
{
    public static UI_Select instance;
    public Enum.BUTTON buttonState = Enum.BUTTON.NotTouch;

    [Header("金币")]
    public Text coinText;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateCoinText();
    }

    public void UpdateCoinText()
    {
        coinText.text = C_Data.instance.Coin.ToString();
    }

    public void B_START()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            C_Scene.instance.GoToGameScene();

            buttonState = Enum.BUTTON.NotTouch;
        }
    }
}
