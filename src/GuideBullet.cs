/*
 * A homing bullet that replaces the base movement. It repeatedly picks the nearest enemy and lerps
 * from where the bullet stood at that moment toward the enemy's current position. The lerp
 * fraction rises by speed each frame. When the target is deactivated it searches again, and with
 * no target it waits a frame and retries. Hits deal normal damage to active enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuideBullet : Bullet
{
    public GameObject chooseObject;
    protected override IEnumerator MoveCoroutine()
    {
        tr.enabled = true;
        c.enabled = true;

        while (true)
        {
            chooseObject = FindNearestEnemy();
            myPosition = transform.position;
            // Each new target restarts the lerp from the current position with a fraction of zero.
            currentLerpDistance = 0;

            if (chooseObject != null && chooseObject.activeSelf == true)
            {
                while (true)
                {
                    if (chooseObject.activeSelf == false)
                    {
                        chooseObject = null;
                        currentLerpDistance = 0;
                        break;
                    }
                    // Lerp clamps the fraction at 1, so after about 1/speed frames the bullet sits
                    // exactly on the enemy's position and follows it.
                    currentLerpDistance += speed;

                    transform.position = Vector3.Lerp(myPosition, chooseObject.transform.position, currentLerpDistance);
                    yield return null;
                }
            }
            yield return null;
        }
    }
    public override void Attack(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            c.gameObject.GetComponent<IEnemy>().OnCollisionBullet(attack, Enum.CONDITION.NORMAL);
        }
    }
    GameObject FindNearestEnemy()
    {
        Vector2 position = gameObject.transform.position;
        float distance = Mathf.Infinity;
        GameObject nearest = null;
        // When a C_Game instance exists, only active enemies are considered. Otherwise the select
        // scene's list is scanned without an active check.
        if (C_Game.instance != null)
        {
            foreach (var item in C_Game.instance.enemyList)
            {
                if (item.activeSelf == true)
                {
                    float temp = Vector2.Distance(position, item.transform.position);
                    if (temp < distance)
                    {
                        distance = temp;
                        nearest = item;
                    }
                }                
            }
        }
        else
        {
            foreach (var item in C_Select.instance.enemyList)
            {
                float temp = Vector2.Distance(position, item.transform.position);
                if (temp < distance)
                {
                    distance = temp;
                    nearest = item;
                }
            }
        }        

        // This is null when no enemy is found, which leaves the outer loop waiting and searching
        // every frame.
        return nearest;
    }
}
