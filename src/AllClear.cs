/*
 * Runs, as a sub unit, a loop that each frame deactivates every enemy in the current scene's list,
 * empties that list and starts C_Enemy's GetAllStop coroutine. It ends once the scene switches to
 * LOADING, and in the game scene it skips frames while stageClearStop is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllClear : SubUnit
{
    private void Start()
    {
        SetSubUnit(transform.parent, BulletPools.instance.allClearPool, gameObject);
    }

    public override IEnumerator Shoot()
    {
        while (true)
        {
            if(C_Scene.instance.scene == Enum.SCENE.LOADING)
            {
                break;
            }

            if (C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                if (!C_Game.instance.stageClearStop)
                {
                    // Iterating a ToArray copy keeps this loop independent of any list changes
                    // made while objects are deactivated.
                    foreach(var item in C_Game.instance.enemyList.ToArray())
                    {
                        item.SetActive(false);
                    }
                    C_Game.instance.enemyList.Clear();

                    StartCoroutine(C_Enemy.instance.GetAllStop());
                }
            }
            else
            {
                // Any scene that is neither LOADING nor GAME uses the select screen's enemy list.
                foreach(var item in C_Select.instance.enemyList.ToArray())
                {
                    item.SetActive(false);
                }
                C_Select.instance.enemyList.Clear();

                StartCoroutine(C_Enemy.instance.GetAllStop());
            }
            yield return null;
        }
    }
}
