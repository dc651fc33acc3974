/*
 * Pulls each collider that enters this trigger toward this object by moving the collider's parent
 * with a lerp each frame. The lerp fraction grows by speed every frame. Each collider is recorded
 * once in enemyList, but a new pull coroutine starts on every entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackHoleEffect : MonoBehaviour
{
    public DeActiveSelf deactiveSelf;

    public float speed = 0.006f;

    public List<GameObject> enemyList = new List<GameObject>();
    private void OnEnable()
    {
    }

    private void OnTriggerEnter2D(Collider2D c)
    {
        if (enemyList.Contains(c.gameObject) == false)
        {
            enemyList.Add(c.gameObject);
        }
        StartCoroutine(CollectCollider(c.gameObject));
    }
    IEnumerator CollectCollider(GameObject g)
    {
        var currentLerpDistance = 0f;

        while (true)
        {
            // The pull only stops once the pulled object has been destroyed, since Unity's null
            // check is true for destroyed objects.
            if(g == null)
            {
                break;
            }
            // Lerp clamps the fraction at 1, so at the default 0.006 the parent reaches this
            // position after about 167 frames and is then held there.
            currentLerpDistance += speed;

            g.transform.parent.position = Vector3.Lerp(g.transform.parent.position, 
                this.gameObject.transform.position, currentLerpDistance);
            yield return null;
        }        
    }
}
