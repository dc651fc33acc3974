/*
 * A bullet whose hit passes its attack to the struck enemy with the CHAIN condition, if that enemy
 * is active.
 */
using UnityEngine;

public class ChainBullet : Bullet
{
    public override void Attack(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            c.gameObject.GetComponent<IEnemy>().OnCollisionBullet(attack, Enum.CONDITION.CHAIN);
        }
    }
}
