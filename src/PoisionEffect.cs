/*
 * Attaches an effect to an enemy. StartEffect stores the enemy and runs two loops. One loop keeps
 * this object on the enemy's position while the enemy's parent is active. The other stops all
 * coroutines and deactivates this object once the enemy object itself is deactivated.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoisionEffect : MonoBehaviour
{
    bool first;

    GameObject enemyObject;
    public void StartEffect(GameObject g, float attack)
    {
        enemyObject = g;

        StartCoroutine(SetPosition());
        StartCoroutine(PoisionEnemy(attack));
    }

    IEnumerator SetPosition()
    {
        while (true)
        {
            // This checks the parent's active state, while PoisionEnemy checks the enemy object's
            // own state, so either one going inactive hides the effect.
            if (enemyObject.transform.parent.gameObject.activeSelf == true)
            {
                gameObject.transform.position = enemyObject.transform.position;
            }
            else
            {
                gameObject.SetActive(false);
            }            

            yield return null;
        }
    }
    IEnumerator PoisionEnemy(float attack)
    {
        while (true)
        {
            if (enemyObject.activeSelf == false)
            {
                StopAllCoroutines();
                gameObject.SetActive(false);
                break;
            }           

            yield return null;
        }
    }
}
