/*
 * Pulses an object's uniform scale between its current x scale and 0.1 less, every 0.2 s, with a
 * yoyo tween that ignores time scale. The tween is killed on disable.
 */
using UnityEngine;
using DG.Tweening;

public class ScalePyoing : MonoBehaviour {

    public void SetScale() {
        gameObject.transform.DOKill();
        Vector3 currentScale = gameObject.transform.localScale;
        gameObject.transform.DOScale(currentScale.x - 0.1f, 0.2f).SetUpdate(true).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable() {
        gameObject.transform.DOKill();
    }
}
