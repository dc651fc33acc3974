/*
 * Base class for sub-units, which fire bullets on a repeating timer. SetSubUnit supplies the
 * centre, the bullet pool and the muzzle object, and it must run before the first shot because
 * Shoot reads the pool and the muzzle. StartShoot runs the loop: after one delay, it fires every
 * SUBUNIT_SHOOT_TIME in the select and game scenes, with a muzzle flash. The loop ends in the
 * loading scene, and StopShoot or disabling the object also stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EZObjectPools;

public abstract class SubUnit : MonoBehaviour
{
    protected Transform center;
    protected EZObjectPool bulletPool;
    protected GameObject g, bullet;
    Coroutine shootCoroutine;
    public SpriteRenderer effect;

    private void OnEnable()
    {
        // In the game scene, X and Y are multiplied by WORLD_SCALE. Elsewhere, the local position
        // gets the current world X and a fixed height of 5.87.
        if (C_Scene.instance.scene == Enum.SCENE.GAME)
            transform.position = new Vector3(transform.position.x * Value.WORLD_SCALE, transform.position.y * Value.WORLD_SCALE, 1);
        else
            transform.localPosition = new Vector3(transform.position.x, 5.87F, 1);
    }

    public void SetSubUnit(Transform center, EZObjectPool bulletPool, GameObject g)
    {
        this.center = center;
        this.bulletPool = bulletPool;
        this.g = g;
    }

    public void StartShoot()
    {
        shootCoroutine = StartCoroutine(Shoot());
    }

    /// <summary>
    /// Virtual, so subclasses can replace the firing pattern.
    /// </summary>
    public virtual IEnumerator Shoot()
    {
        yield return new WaitForSeconds(Value.SUBUNIT_SHOOT_TIME);
        while(true)
        {
            if (C_Scene.instance.scene == Enum.SCENE.LOADING)
                break;

            if (C_Scene.instance.scene == Enum.SCENE.SELECT)
            {
                if (bulletPool.TryGetNextObject(g.transform.position, g.transform.rotation, out bullet))
                {
                    // The flash fades in over 0.1 seconds and back out over 0.1 seconds.
                    effect.DOFade(1f, 0.1f).OnComplete(delegate () { effect.DOFade(0f, 0.1f); });

                    IBullet shoot = bullet.GetComponent<IBullet>();

                    // Bullets are drawn at half size when no game controller exists.
                    if (C_Game.instance == null)
                        bullet.transform.localScale = new Vector3(0.75f, 0.75f, 1);
                    else
                        bullet.transform.localScale = new Vector3(1.5f, 1.5f, 1);

                    shoot.Move();
                }
            }
            else if (C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                // No shots while the stage-clear pause is on, but the timer keeps running.
                if (!C_Game.instance.stageClearStop)
                {
                    if (bulletPool.TryGetNextObject(g.transform.position, g.transform.rotation, out bullet))
                    {
                        effect.DOFade(1f, 0.1f).OnComplete(delegate () { effect.DOFade(0f, 0.1f); });

                        IBullet shoot = bullet.GetComponent<IBullet>();
                        // In play, bullets are scaled to 1.8.
                        bullet.transform.localScale = new Vector3(1.8f, 1.8f, 1);

                        shoot.Move();
                    }
                }
            }

            yield return new WaitForSeconds(Value.SUBUNIT_SHOOT_TIME);
        }
    }

    //유닛체인 코루틴 종료
    public void StopShoot()
    {
        if (shootCoroutine != null)
            StopCoroutine(shootCoroutine);
    }

    private void OnDisable()
    {
      if(shootCoroutine != null)
            StopCoroutine(shootCoroutine);
    }
}
