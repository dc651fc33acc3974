/*
 * Chains a hit from enemy to enemy. SetAttack records the first enemy and starts FindEnemy.
 * FindEnemy repeatedly picks the nearest enemy not yet in enemyList and tweens this object to it
 * with DOTween. When the move completes it plays a sound and deals damage. CheckActive waits out
 * each move. enemyList doubles as the visited set, so no enemy is struck twice in one chain. The
 * chain ends, with the list cleared and the object deactivated, when no target remains or too many
 * jumps were made.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChainEffect : MonoBehaviour
{
    List<GameObject> enemyList = new List<GameObject>();
    bool first;
    int count;

    Coroutine checkActiveCoroutine;

    float moveSpeed = 0.2f;

    int maxCount = 5;

    public void SetAttack(GameObject g)
    {
        enemyList.Add(g);
        StartCoroutine(FindEnemy());
    }
    IEnumerator FindEnemy()
    {
        while (true)
        {
            GameObject nextTarget = FindNearestEnemy();

            enemyList.Add(nextTarget);

            if (nextTarget == null)
            {
                // No target is left, so everything is reset and the next SetAttack starts with an
                // empty list and a zero count.
                count = 0;
                this.gameObject.SetActive(false);
                enemyList.Clear();
                StopAllCoroutines();
            }
            else
            {

                count++;

                // count rises once per target found. With maxCount 5, the sixth target ends the
                // chain without being hit, so there are five jumps in all.
                if (count > maxCount)
                {
                    count = 0;
                    enemyList.Clear();
                    this.gameObject.SetActive(false);
                    StopAllCoroutines();
                }
                else
                {
                    // The move takes moveSpeed seconds. Damage lands in the completion callback,
                    // and only if the target is still active then.
                    transform.DOMove(nextTarget.transform.position, moveSpeed).OnComplete(() =>
                    {
                        C_Sound.instance.PlayChainSound();
                        if (nextTarget.activeSelf == true)
                        {
                            // The damage is 1 times the CHAIN upgrade state, so a state of 3 deals
                            // 3.
                            nextTarget.GetComponent<IEnemy>().OnCollisionBullet
                                (
                                    1 * C_Data.instance.upgrade.GetUpgradeState(Enum.UPGRADE.CHAIN.ToString()),
                                    Enum.CONDITION.NORMAL
                                );
                        }

                    });

                    // Waiting on CheckActive holds this loop until the move finishes or the target
                    // vanishes, so the next search measures from where this object stopped.
                    checkActiveCoroutine = StartCoroutine(CheckActive(nextTarget));

                    yield return checkActiveCoroutine;
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Ends after moveSpeed seconds, or as soon as the target is deactivated. In that case the
    /// tween is killed without completing, so its damage callback never runs.
    /// </summary>
    IEnumerator CheckActive(GameObject target)
    {
        float time = 0;

        while (true)
        {

            if (target.activeSelf == false)
            {
                transform.DOKill();
                break;
            }

            time += Time.deltaTime;

            if (time > moveSpeed)
            {
                break;
            }

            yield return null;
        }
    }
    /// <summary>
    /// Returns the closest enemy by straight-line distance, skipping any already in enemyList. It
    /// reads the game scene's list in the GAME scene and the select scene's list otherwise. It
    /// returns null if no candidate remains.
    /// </summary>
    GameObject FindNearestEnemy()
    {
        Vector2 position = gameObject.transform.position;
        float distance = Mathf.Infinity;
        GameObject nearest = null;

        if (C_Scene.instance.scene == Enum.SCENE.GAME)
        {
            foreach (var item in C_Game.instance.enemyList)
            {
                if (enemyList.Contains(item) == false)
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
                if (enemyList.Contains(item) == false)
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


        return nearest;
    }
    /// <summary>
    /// Resets the jump counter whenever the object is turned off.
    /// </summary>
    private void OnDisable()
    {
        count = 0;
    }
}
