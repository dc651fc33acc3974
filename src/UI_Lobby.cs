/*
 * Drives the lobby screen. Awake registers the static instance, plays lobby music, hides paid
 * buttons already bought and may open the rating popup; Start begins the fades, the endless
 * rotation and the Escape-key loop. The joystick and the buttons switch between two layouts,
 * StartUI and SettingUI, which move and scale the same set of objects with tweens. Each button
 * handler plays the click sound and then flips a saved setting, opens a page or popup, or hands a
 * purchase to C_InApp, with buttonState set to Touch during the body and back to NotTouch before
 * it returns.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_Lobby : MonoBehaviour
{
    public static UI_Lobby instance;
    public UI_LobbyJoyStick joystick;
    public GameObject rotateObject;
    public GameObject logo;
    public GameObject logo_image;
    public GameObject hole;
    public GameObject holeBlack;
    public GameObject img_bg;
    public GameObject units;
    public GameObject middleCircle;
    public GameObject setting;
    public Sprite onSprite;
    public Sprite offSprite;
    public Image music;
    public Image sound;
    public Text touchToStart;
    public GameObject rateUs;
    public GameObject imageBG;
    public GameObject exitPopup;
    public GameObject noAdsImage;
    public GameObject noAdsText;
    public GameObject coinDouble;

    Enum.BUTTON buttonState = Enum.BUTTON.NotTouch;
    /// <summary>
    /// Cached wait used after a handled Escape press.
    /// </summary>
    WaitForSeconds ws = new WaitForSeconds(0.1f);
    /// <summary>
    /// Duration in seconds of the layout move and scale tweens.
    /// </summary>
    float time = 0.5f;
    public bool rateUsPopup = false;

    void Awake()
    {
        // Set first; the purchase code and the lobby joystick reach this object through this
        // field.
        instance = this;
        C_Scene.instance.scene = Enum.SCENE.LOBBY;

        C_Sound.instance.PlayLobby();
        
        // Cross-promotion ads show only for players without NoAds; buyers get the no-ads button
        // and text hidden instead.
        if (!C_Data.instance.NoAds) Percent.CrossPromotion.showAds();
        else
        {
            noAdsImage.SetActive(false);
            noAdsText.SetActive(false);
        }

        if(C_Data.instance.CoinDouble)
        {
            coinDouble.SetActive(false);
        }

        // Rateus is set true as soon as the popup opens, so this check opens it only while Rateus
        // is still false; a best count below 800 never opens it.
        if(C_Data.instance.BestCount >= 800 && !C_Data.instance.Rateus)
        {
            rateUsPopup = true;
            C_Data.instance.Rateus = true;
            rateUs.SetActive(true);
        }
    }
   
    void Start()
    {
        StartCoroutine(UnitRotate());
        logo.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f);
        logo_image.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f);
        touchToStart.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        InitSoundSprite();
        InitMusicSprite();
        StartCoroutine(Updates());
    }

    IEnumerator Updates()
    {
        while (true)
        {
            // GetKeyDown is true only in the frame of the press, so a held key toggles the popup
            // once.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                C_Sound.instance.PlayButton();
                // 1순위 별점 팝업
                if(rateUsPopup)
                {
                    rateUs.SetActive(false);
                    rateUsPopup = false;
                }
                // 2순위 종료 팝업
                else if (exitPopup.activeSelf)
                {
                    exitPopup.SetActive(false);
                }
                else
                {
                    exitPopup.SetActive(true);
                }
                // After a handled press the loop sleeps 0.1 s before polling again, so a second
                // press within that time is not seen.
                yield return ws;
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Rotates the logo image, rotateObject and imageBG by Value.UNIT_ROTATE_SPEED degrees per
    /// second, scaled by Time.deltaTime so the speed does not depend on frame rate; the loop never
    /// exits by itself.
    /// </summary>
    IEnumerator UnitRotate()
    {
        while(true)
        {
            logo_image.transform.Rotate(Vector3.forward * Time.deltaTime * (Value.UNIT_ROTATE_SPEED));
            rotateObject.transform.Rotate(Vector3.forward * Time.deltaTime * (Value.UNIT_ROTATE_SPEED));
            imageBG.transform.Rotate(Vector3.forward * Time.deltaTime * (Value.UNIT_ROTATE_SPEED));
            yield return null;
        }
    }

    // START GAME
    public void B_GameStart()
    {
        C_Sound.instance.PlayButton();
        // The start sprite is on while the dial rests on the start sector; then a tap enters the
        // select scene, otherwise it only brings the start layout back.
        if(joystick.start.sprite == joystick.startOn)
        {
            C_Scene.instance.GoToSelectScene();
        }
        else
        {
            StartUI();
        }
    }

    // Facebook
    public void B_FACEBOOK()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            // 270 degrees is the center of the joystick's facebook sector, so the dial and the
            // highlight match what a release there would show.
            joystick.joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, 270);
            joystick.SetImageDisabled(joystick.start);
            joystick.SetImageActivation(joystick.facebook);
            joystick.SetImageDisabled(joystick.setting);
            Application.OpenURL("https://www.facebook.com/examplegames/");

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_YOUTUBE()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            Application.OpenURL("https://www.youtube.com/examplegames");
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_MOREGAME()
    {
            if (buttonState == Enum.BUTTON.NotTouch)
            {
                C_Sound.instance.PlayButton();
                buttonState = Enum.BUTTON.Touch;
                Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
                buttonState = Enum.BUTTON.NotTouch;
            }
    }

    /// <summary>
    /// Switches to the settings layout. DOTween.KillAll first stops every running tween, including
    /// the endless touchToStart loop, so old tweens do not fight the new ones. The hole group then
    /// rises to y 7.5 at 0.6 scale over time seconds, and the settings panel scales up to 1.
    /// </summary>
    public void SettingUI()
    {
        DOTween.KillAll();
        joystick.joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, 90);
        joystick.SetImageDisabled(joystick.start);
        joystick.SetImageDisabled(joystick.facebook);
        joystick.SetImageActivation(joystick.setting);
        // A zero-length fade hides the prompt at once.
        touchToStart.DOFade(0f, 0f);

        hole.transform.DOMoveY(7.5f, time);
        holeBlack.transform.DOMoveY(7.5f, time);
        middleCircle.transform.DOMoveY(7.5f, time);
        units.transform.DOMoveY(7.5f, time);
        img_bg.transform.DOMoveY(7.5f, time);

        hole.transform.DOScale(new Vector3(0.6f, 0.6f, 1f), time);
        holeBlack.transform.DOScale(new Vector3(0.6f, 0.6f, 1f), time);
        middleCircle.transform.DOScale(new Vector3(0.6f, 0.6f, 1f), time);
        units.transform.DOScale(new Vector3(0.6f, 0.6f, 1f), time);
        img_bg.transform.DOScale(new Vector3(0.6f, 0.6f, 1f), time);
        setting.transform.DOScale(1f, time);

        logo.GetComponent<UnityEngine.UI.Image>().DOFade(0f, 0.5f);
        logo_image.GetComponent<UnityEngine.UI.Image>().DOFade(0f, 0.5f);
    }

    /// <summary>
    /// Reverses SettingUI. The group returns to y 2.37 at full scale, the settings panel shrinks to
    /// 0, and the touchToStart yoyo loop stopped by KillAll is started again.
    /// </summary>
    public void StartUI()
    {
        DOTween.KillAll();
        joystick.joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, 0);
        joystick.SetImageActivation(joystick.start);
        joystick.SetImageDisabled(joystick.facebook);
        joystick.SetImageDisabled(joystick.setting);
        touchToStart.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        hole.transform.DOMoveY(2.37f, time);
        holeBlack.transform.DOMoveY(2.37f, time);
        middleCircle.transform.DOMoveY(2.37f, time);
        units.transform.DOMoveY(2.37f, time);
        img_bg.transform.DOMoveY(2.37f, time);

        hole.transform.DOScale(new Vector3(1f, 1f, 1f), time);
        holeBlack.transform.DOScale(new Vector3(1f, 1f, 1f), time);
        middleCircle.transform.DOScale(new Vector3(1f, 1f, 1f), time);
        units.transform.DOScale(new Vector3(1f, 1f, 1f), time);
        logo.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f);
        logo_image.GetComponent<UnityEngine.UI.Image>().DOFade(1f, 1f);
        img_bg.transform.DOScale(new Vector3(1f, 1f, 1f), time);
        setting.transform.DOScale(0f, 0.5f);
    }

    /// <summary>
    /// Unlike the B_ handlers, these three open their page with no sound and no buttonState check;
    /// the lobby joystick calls FacebookUI on release.
    /// </summary>
    public void FacebookUI()
    {
        Application.OpenURL("https://www.facebook.com/examplegames/");
    }

    public void MoreGameUI()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void YouTubeUI()
    {
        Application.OpenURL("https://www.youtube.com/examplegames");
    }

    public void B_RATE_NO()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            rateUs.SetActive(false);
            rateUsPopup = false;
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_RATE_YES()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            // The store page address is built from Value.MARKET_ANDROID_ID, and the popup closes
            // after the page is requested.
            Application.OpenURL("market://details?id=" + Value.MARKET_ANDROID_ID);
            rateUs.SetActive(false);
            rateUsPopup = false;
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_EXIT_NO()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            exitPopup.SetActive(false);
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_EXIT_YES()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            // buttonState is reset afterwards, which matters where Application.Quit returns, as it
            // does in the editor.
            Application.Quit();
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_SOUND()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            // The setting is flipped first and the sprite then reads the new value, so the icon
            // matches the stored state.
            C_Data.instance.Sound = !C_Data.instance.Sound;
            InitSoundSprite();
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_MUSIC()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            C_Data.instance.Music = !C_Data.instance.Music;
            InitMusicSprite();
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_NoAds()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            // Purchases go through C_InApp; this handler only starts the request and returns.
            C_InApp.instance.PurchaseItem("whitehole_noads");
            buttonState = Enum.BUTTON.NotTouch;
        }
    }
    public void B_DoubleCoin()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            C_InApp.instance.PurchaseItem("whitehole_coinx2");
            buttonState = Enum.BUTTON.NotTouch;
        }
    }
    public void B_Restore()
    {
        if (buttonState == Enum.BUTTON.NotTouch)
        {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            C_InApp.instance.RestoreItem();
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    /// <summary>
    /// Both toggles share onSprite and offSprite.
    /// </summary>
    void InitSoundSprite()
    {
        sound.sprite = C_Data.instance.Sound ? onSprite : offSprite;
    }

    void InitMusicSprite()
    {
        music.sprite = C_Data.instance.Music ? onSprite : offSprite;
    }
}
