using UnityEngine;

/// <summary>
/// The target at the hole's centre. Each bullet reaching it is a hit, and a hit is points.
/// </summary>
public class Target : MonoBehaviour
{
    /// <summary>
    /// Adds the bullet's score to C_Game.Count, at least 1, so a run scores from its first hit.
    /// </summary>
    public void TriggerBullet(int score)
    {
        C_Game.instance.Count += Mathf.Max(1, score);
        C_Game.instance.StartCoroutine(C_Game.instance.ShakeTargetHit());
    }
}
