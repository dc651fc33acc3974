/*
 * A bullet whose hit deals its attack to an active enemy with the NORMAL condition.
 */
using UnityEngine;

public class SlowBullet : Bullet
{
    public override void Attack(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            c.gameObject.GetComponent<IEnemy>().OnCollisionBullet(attack, Enum.CONDITION.NORMAL);
        }        
    }
}
