/*
 * Controls the player's main unit. It fires normal bullets from the pool on a fixed timer in the
 * select and game scenes, with a muzzle flash and a sound. Each hit from an enemy during play
 * shakes the screen, triggers the hit UI and takes time off the clock. Shooting starts on its own
 * when the unit is enabled in the select scene, while the game scene has to call ShootStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;

public class Unit : MonoBehaviour
{
    public Coroutine shoot;
    public Enum.UNIT unitState;
    GameObject bullet;
    public SpriteRenderer effect;

    /// <summary>
    /// Auto-start is limited to the select scene.
    /// </summary>
    private void OnEnable()
    {
        if (C_Scene.instance.scene == Enum.SCENE.SELECT)
            shoot = StartCoroutine(Shoot());
    }

    public void ShootStart()
    {
        shoot = StartCoroutine(Shoot());
    }

    public void StopShoot()
    {
        if (shoot != null)
            StopCoroutine(shoot);
    }

    IEnumerator Shoot()
    {
        // Created once per run and reused for every gap between shots.
        WaitForSeconds unitDelayTime = new WaitForSeconds(Value.UNIT_SHOOT_TIME);
        yield return unitDelayTime;
        while (true)
        {
            // Entering the loading scene stops the loop for good.
            if (C_Scene.instance.scene == Enum.SCENE.LOADING)
            {
                StopCoroutine(shoot);
                break;
            }

            if (C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                // While the stage-clear pause is on, no shots are fired but the loop keeps
                // waiting.
                if (!C_Game.instance.stageClearStop)
                {
                    if (BulletPools.instance.normalPool.TryGetNextObject(gameObject.transform.position, gameObject.transform.rotation, out bullet))
                    {
                        effect.DOFade(1f, 0.1f).OnComplete(delegate () { effect.DOFade(0f, 0.1f); });
                        C_Sound.instance.PlayNormalBullet();

                        IBullet shoot = bullet.GetComponent<IBullet>();

                        // Bullets are half size when no game controller exists.
                        if(C_Game.instance == null)
                            bullet.transform.localScale = new Vector3(0.75f, 0.75f, 1);
                        else
                            bullet.transform.localScale = new Vector3(1.5f, 1.5f, 1);

                        shoot.Move();
                    }
                }
                yield return unitDelayTime;
            }
            else if (C_Scene.instance.scene == Enum.SCENE.SELECT)
            {
                if (BulletPools.instance.normalPool.TryGetNextObject(gameObject.transform.position, gameObject.transform.rotation, out bullet))
                {
                    effect.DOFade(1f, 0.1f).OnComplete(delegate () { effect.DOFade(0f, 0.1f); });
                    C_Sound.instance.PlayNormalBullet();

                    IBullet shoot = bullet.GetComponent<IBullet>();

                    if (C_Game.instance == null)
                        bullet.transform.localScale = new Vector3(0.75f, 0.75f, 1);
                    else
                        bullet.transform.localScale = new Vector3(1.5f, 1.5f, 1);

                    shoot.Move();
                }
                yield return unitDelayTime;
            }
            
        }
    }
    private void OnCollisionEnter2D(Collision2D c)
    {
        if(C_Game.instance.gameEnum == Enum.GAME.IN_GAME)
        {
            if (c.gameObject.CompareTag("enemy"))
            {
                C_Game.instance.ShakeSmallScreen();
                UI_Game.instance.InitEnemyColliderUnit();
                UI_Game.instance.HpBarColliderEffect();
                // The penalty grows with the stage: 0.8 plus a fifteenth of the stage number.
                // Stage 3 costs 1.0 second and stage 15 costs 1.8.
                C_Game.instance.Time -= 0.8f + (C_Game.instance.Stage / 15f);
            }
        }
    }
}
