/*
 * Turns a touch into an aim direction. On press and on drag it takes the angle from the joystick
 * center to the pointer, points the game's center object along it and turns the joystick center
 * the opposite way. During the tutorial, the first press also closes the tutorial object and
 * starts the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_JoyStick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler {


    public GameObject joyStickCenter;
    public GameObject stick;

    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector2 vec2 = eventData.position - (Vector2)joyStickCenter.transform.position;
        vec2.Normalize();
        // Example: a touch straight above the center gives rz 90, so centerObject gets 0 and the
        // joystick center 180.
        float rz = Mathf.Atan2(vec2.y, vec2.x) * Mathf.Rad2Deg;
        joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, rz - 90 + 180);
        C_Game.instance.centerObject.transform.rotation = Quaternion.Euler(0, 0, rz - 90);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if(C_Game.instance.tutorialCount == 0 && C_Data.instance.Tutorial)
        {
            UI_Game.instance.TutorialObjectDeActive();
            C_Game.instance.tutorialCount++;
            C_Game.instance.StartCalculateTime();
        }

        Vector2 vec2 = eventData.position - (Vector2)joyStickCenter.transform.position;
        vec2.Normalize();
        float rz = Mathf.Atan2(vec2.y, vec2.x) * Mathf.Rad2Deg;
        joyStickCenter.transform.rotation = Quaternion.Euler(0, 0, rz - 90 + 180);
        C_Game.instance.centerObject.transform.rotation = Quaternion.Euler(0, 0, rz - 90);
    }
}
