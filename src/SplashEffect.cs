/*
 * A splash area that plays a sound when enabled in the select or game scene. Each enemy-tagged
 * active collider entering its trigger takes damage equal to the SPLASH upgrade state.
 */
using UnityEngine;

public class SplashEffect : MonoBehaviour
{
    public ParticleSystem ps;

    void OnEnable()
    {
        if(C_Scene.instance.scene == Enum.SCENE.SELECT || C_Scene.instance.scene == Enum.SCENE.GAME)
        {
            C_Sound.instance.PlaySplashBullet();
        }
    }
    public void SetSize()
    {
        var size = transform.localScale.x;

        var main = ps.main;
        // Start size is three times the x scale, so the select scene's 0.5 scale gives 1.5 and the
        // full 1 scale gives 3.
        main.startSize = 3 * size;
    }
    private void OnTriggerEnter2D(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            if (c.CompareTag("enemy") == true)
            {
                c.GetComponent<IEnemy>().OnCollisionBullet
                    (
                        1 * C_Data.instance.upgrade.GetUpgradeState(Enum.UPGRADE.SPLASH.ToString()),
                        Enum.CONDITION.NORMAL
                    );
            }
        }        
    }
}
