/*
 * A bullet that deals normal damage, checking the active state of the collider's parent rather
 * than the collider's own object.
 */
using UnityEngine;

public class NormalBullet : Bullet
{
    public override void Attack(Collider2D c)
    {
        if (c.transform.parent.gameObject.activeSelf)
        {
            c.gameObject.GetComponent<IEnemy>().OnCollisionBullet(attack, Enum.CONDITION.NORMAL);
        }        
    }
}
