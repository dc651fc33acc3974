/*
 * Fades a Text and/or Image on this object in with DOTween, from zero alpha to maxFade over time
 * seconds. Awake zeroes alpha before the first frame and Start launches the tween, so each flag
 * needs the matching component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeIn : MonoBehaviour
{
    public float time;
    public bool isText;
    public bool isImage;

    Text text;
    Image image;

    public float maxFade = 1f;

    private void Awake()
    {
        if (isText)
        {
            text = gameObject.GetComponent<Text>();
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        }
        if(isImage)
        {
            image = gameObject.GetComponent<Image>();
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        }
    }

    private void Start()
    {
        if (isText)
        {
            text.DOFade(maxFade, time);
        }
        if (isImage)
        {
            image.DOFade(maxFade, time);
        }
    }
}
