/*
 * On hitting an active enemy, takes a splash from the pool at the bullet's position and rotation.
 * It scales the splash to half size in the select scene and full size elsewhere, then lets
 * SplashEffect size its particles from that scale.
 */
using UnityEngine;


public class SplashBullet : Bullet
{
   
    GameObject splash;

    public override void Attack(Collider2D c)
    {
        if (c.gameObject.activeSelf)
        {
            // If the pool yields no object, the hit spawns no splash.
            if (BulletParticlePools.instance.splashPools.TryGetNextObject(this.transform.position, transform.rotation, out splash))
            {
                if (C_Scene.instance.scene == Enum.SCENE.SELECT)
                {
                    splash.transform.localScale = new Vector3(0.5f, 0.5f, 0);
                }
                else
                {
                    splash.transform.localScale = new Vector3(1f, 1f, 0);
                }
                splash.GetComponent<SplashEffect>().SetSize();
            }            
        }       
    }
}
