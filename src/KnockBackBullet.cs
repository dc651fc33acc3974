/*
 * A bullet that hits enemies with the KNOCKBACK condition. On touching a target-tagged object, it
 * reports its attack to Target in the game scene only, and then starts the base DisableObject
 * coroutine.
 */
using UnityEngine;


public class KnockBackBullet : Bullet
{
    public override void Attack(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            c.gameObject.GetComponent<IEnemy>().OnCollisionBullet(attack, Enum.CONDITION.KNOCKBACK);
        }
    }
    /// <summary>
    /// Replaces the base trigger so that hitting a target also starts DisableObject.
    /// </summary>
    public override void OnTriggerEnter2D(Collider2D c)
    {
        if (c.CompareTag("target") == true)
        {
            if (C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                // The cast drops any fraction, so an attack of 2.7 is reported as 2.
                c.GetComponent<Target>().TriggerBullet((int)attack);                
            }
            // Unity cannot start a coroutine on an inactive object, hence this check.
            if (this.gameObject.activeSelf == true)
            {
                StartCoroutine(DisableObject());
            }
            
        }
        if (c.CompareTag("enemy") == true)
        {
            if (c.gameObject.activeSelf == true)
            {
                Attack(c);
            }
        }
    }
}
