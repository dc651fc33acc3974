/*
 * A bullet whose hit deals its attack to the struck enemy with the NORMAL condition, when that
 * enemy is active.
 */
using UnityEngine;

public class LazerBullet : Bullet
{
    public override void Attack(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            c.gameObject.GetComponent<IEnemy>().OnCollisionBullet(attack, Enum.CONDITION.NORMAL);
        }        
    }
}
