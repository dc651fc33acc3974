/*
 * Passes this bullet's attack to an enemy it hits, under the normal condition, but only while that
 * enemy's object is active.
 */
using UnityEngine;

public class BlackHoleBullet : Bullet {

    public override void Attack(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            c.gameObject.GetComponent<IEnemy>().OnCollisionBullet(attack, Enum.CONDITION.NORMAL);
        }
    }
}
