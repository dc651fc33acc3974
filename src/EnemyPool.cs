/*
 * Holds the enemy and sub-unit-break object pools as a singleton. Spawners draw a random pool
 * through GetPool or GetSelectPool, and Clear deactivates every active child across all three
 * groups.
 */
using EZObjectPools;
using UnityEngine;

public class EnemyPool : MonoBehaviour
{
    public static EnemyPool instance;

    public EZObjectPool[] enemyPool;

    public EZObjectPool[] selectEnemyPool;

    public EZObjectPool breakSubUnitPool;


    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The int Random.Range excludes its maximum, so each index from 0 to Length - 1 is equally
    /// likely; an empty array makes the lookup throw.
    /// </summary>
    public EZObjectPool GetSelectPool()
    {
        return selectEnemyPool[Random.Range(0, selectEnemyPool.Length)];
    }

    public EZObjectPool GetPool()
    {
        return enemyPool[Random.Range(0, enemyPool.Length)];
    }

    public void Clear()
    {
        foreach (EZObjectPool pool in enemyPool)
        {
            foreach (Transform enemy in pool.transform)
            {
                if (enemy.gameObject.activeSelf)
                {
                    enemy.gameObject.SetActive(false);
                }
            }
        }

        foreach (EZObjectPool pool in selectEnemyPool)
        {
            foreach (Transform enemy in pool.transform)
            {
                if (enemy.gameObject.activeSelf)
                {
                    enemy.gameObject.SetActive(false);
                }
            }
        }

        foreach (Transform subUnit in breakSubUnitPool.transform)
        {
            if (subUnit.gameObject.activeSelf)
            {
                subUnit.gameObject.SetActive(false);
            }
        }
    }
}
