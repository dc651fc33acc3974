/*
 * Turns the lobby dial into a three-way menu. Press and drag rotate joyStickCenter toward the
 * pointer, store its z angle and light the sector that angle falls in. Release snaps the dial to
 * that sector's center and asks UI_Lobby to show the start or settings layout, or to open the
 * facebook page. z is shared between these handlers, so release uses the angle from the last press
 * or drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_LobbyJoyStick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {

    public GameObject joyStickCenter;
    public GameObject stick;
    public Image start;
    public Image facebook;
    public Image setting;
    public Button startB;

    public Sprite startOn;
    public Sprite startOff;
    public Sprite facebookOn;
    public Sprite facebookOff;
    public Sprite settingOn;
    public Sprite settingOff;

    float z;

    void Start()
    {
        SetImageActivation(start);
        SetImageDisabled(facebook);
        SetImageDisabled(setting);
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector2 vec2 = eventData.position - (Vector2)joyStickCenter.transform.position;
        vec2.Normalize();
        float rz = Mathf.Atan2(vec2.y, vec2.x) * Mathf.Rad2Deg;
        // Subtracting 90 makes a pointer straight above the center read as 0. Example: a pointer
        // to the right gives rz 0 and rotation −90, which eulerAngles.z reads back as 270, the
        // facebook sector; a pointer to the left gives 90, the settings sector.
        joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, rz - 90);
        z = joyStickCenter.transform.rotation.eulerAngles.z;

        // The bounds are exclusive: z of exactly 0, 45, 180 or 315, and every value from 315 up to
        // 360, falls to the start branch.
        if (0 < z && z < 45)
        {
            SetImageActivation(start);
            SetImageDisabled(facebook);
            SetImageDisabled(setting);
        }
        else if (45 < z && z < 180)
        {
            SetImageDisabled(start);
            SetImageDisabled(facebook);
            SetImageActivation(setting);
        }
        else if (180 < z && z < 315)
        {
            SetImageDisabled(start);
            SetImageActivation(facebook);
            SetImageDisabled(setting);
        }
        else
        {
            SetImageActivation(start);
            SetImageDisabled(facebook);
            SetImageDisabled(setting);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (0 < z && z < 45)
        {
            // Release snaps to the sector center: 0 for start, 90 for settings, 270 for facebook.
            joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, 0);
            SetImageActivation(start);
            SetImageDisabled(facebook);
            SetImageDisabled(setting);
            InitStartUI();
        }
        else if (45 < z && z < 180)
        {
            joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, 90);
            SetImageDisabled(start);
            SetImageDisabled(facebook);
            SetImageActivation(setting);
            InitSettingUI();
        }
        else if (180 < z && z < 315)
        {
            joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, 270);
            SetImageDisabled(start);
            SetImageActivation(facebook);
            SetImageDisabled(setting);
            InitFacebookUI();
        }
        else
        {
            joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, 0);
            SetImageActivation(start);
            SetImageDisabled(facebook);
            SetImageDisabled(setting);
            InitStartUI();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Vector2 vec2 = eventData.position - (Vector2)joyStickCenter.transform.position;
        vec2.Normalize();
        float rz = Mathf.Atan2(vec2.y, vec2.x) * Mathf.Rad2Deg;
        joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, rz - 90);
        z = joyStickCenter.transform.rotation.eulerAngles.z;

        if (0 < z && z < 45)
        {
            SetImageActivation(start);
            SetImageDisabled(facebook);
            SetImageDisabled(setting);
        }
        else if (45 < z && z < 180)
        {
            SetImageDisabled(start);
            SetImageDisabled(facebook);
            SetImageActivation(setting);
        }
        else if (180 < z && z < 315)
        {
            SetImageDisabled(start);
            SetImageActivation(facebook);
            SetImageDisabled(setting);
        }
        else
        {
            SetImageActivation(start);
            SetImageDisabled(facebook);
            SetImageDisabled(setting);
        }
    }

    public void SetImageDisabled(Image t)
    {
        // Only the name of the passed image is used, to choose which field's sprite changes; an
        // image with any name other than I_START, I_FACEBOOK or I_SETTING is left as it is.
        switch(t.name)
        {
            case "I_START": start.sprite = startOff;
                break;
            case "I_FACEBOOK": facebook.sprite = facebookOff;
                break;
            case "I_SETTING": setting.sprite = settingOff;
                break;
        }
    }

    public void SetImageActivation(Image t)
    {
        switch (t.name)
        {
            case "I_START": start.sprite = startOn;
                break;
            case "I_FACEBOOK": facebook.sprite = facebookOn;
                break;
            case "I_SETTING": setting.sprite = settingOn;
                break;
        }
    }

    void InitStartUI()
    {
        UI_Lobby.instance.StartUI();
    }

    void InitSettingUI()
    {
        UI_Lobby.instance.SettingUI();
    }

    void InitFacebookUI()
    {
        UI_Lobby.instance.FacebookUI();
    }
}
