/*
 * Turns its own object off time seconds after each enable, with a default of 0.1.
 */
using UnityEngine;

public class DeActiveSelf : MonoBehaviour
{
    public float time = 0.1f;

    private void OnEnable()
    {
        Invoke("Disables", time);
    }
    private void Disables()
    {
        this.gameObject.SetActive(false);
    }
}
