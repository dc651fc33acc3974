/*
 * Groups the eleven bullet pools behind a static instance set in Awake and resets them with Clear.
 * Clear walks each pool's children and, for each active one, calls Bullet.Reset and then
 * deactivates it. Upgrade also walks some of these pools to push new attack values into every
 * bullet they hold.
 */
using UnityEngine;
using EZObjectPools;

public class BulletPools : MonoBehaviour {

    public EZObjectPool normalPool;
    public EZObjectPool splashPool;
    public EZObjectPool slowPool;
    public EZObjectPool dotPool;
    public EZObjectPool lazerPool;
    public EZObjectPool guidPool;
    public EZObjectPool chainPool;
    public EZObjectPool knockbackPool;
    public EZObjectPool blackHolePool;
    public EZObjectPool allStopPool;
    public EZObjectPool allClearPool;

    /// <summary>
    /// Assigned in Awake, so it is null until a BulletPools has woken, and the last one to wake
    /// overwrites it.
    /// </summary>
    public static BulletPools instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Every pool field must be assigned and every child must carry a Bullet component, since
    /// GetComponent returns null for a missing one and the Reset call would then throw.
    /// </summary>
    public void Clear()
    {
        foreach (Transform t in normalPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                // Reset runs while the bullet is still active and before it is hidden; children
                // that are already inactive are skipped, so they are not reset here.
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in splashPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in slowPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in dotPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in lazerPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in guidPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in chainPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in knockbackPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in blackHolePool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        foreach (Transform t in allStopPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }

        // The same reset-then-hide step repeats for each pool, so a new pool field needs its own
        // loop here to be cleared.
        foreach (Transform t in allClearPool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.GetComponent<Bullet>().Reset();
                t.gameObject.SetActive(false);
            }
        }
    }
}
