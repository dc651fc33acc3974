/*
 * Controls one collectable item from spawn to pickup. Move sends it drifting and spinning outward
 * from the origin. If it touches the unit during play, it plays a grow-and-shrink tween, then
 * spawns and counts the matching sub-unit on the unit and moves from the item list to the equipped
 * list. In tutorial step 1, that pickup also ends the tutorial and starts normal spawning. An item
 * that leaves the hole trigger without being picked up bursts into particles and is disabled. The
 * check flag stops a pickup from counting twice and blocks the burst for an item already taken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Item : MonoBehaviour
{
    /// <summary>
    /// Tints the burst particles.
    /// </summary>
    public Color c;
    public Enum.UPGRADE itemName;
    GameObject itemParticle;
    public GameObject outline;
    bool check;

    private void OnEnable()
    {
        // Every enable starts the item at the world origin.
        transform.position = Vector3.zero;
    }

    public void Move()
    {
        StartCoroutine(NormalMove());
    }

    IEnumerator NormalMove()
    {
        // A random unit direction; the item eases toward a point at that direction times a fixed
        // radius.
        Vector2 direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;

        float time = 0;
        while (true)
        {
            // The easing rate grows every frame, so the item starts slowly and speeds up toward
            // the target. With WORLD_SCALE 1, after 100 frames time is 0.7, and at 60 fps the lerp
            // factor is about 0.7 × 0.0167 ≈ 0.012 of the remaining distance per frame.
            time += 0.007f * Value.WORLD_SCALE;

            // The tutorial uses a target radius of 4.5 instead of 5.6, scaled by WORLD_SCALE.
            if(C_Game.instance.tutorialCount == 1)
                transform.position = Vector2.Lerp(transform.position, direction * 4.5f * Value.WORLD_SCALE, time * Time.deltaTime);
            else
                transform.position = Vector2.Lerp(transform.position, direction * 5.6f * Value.WORLD_SCALE, time * Time.deltaTime);

            transform.Rotate(Vector3.forward * Time.deltaTime * Value.UNIT_ROTATE_SPEED);
            // While the game is paused the loop waits frame by frame until time resumes.
            if (Time.timeScale == 0)
            {
                while (true)
                {
                    if (Time.timeScale != 0)
                        break;
                    yield return null;
                }
            }
            else
                yield return null;
        }
    }

    public void MakeSubUnit()
    {
        // The sub-unit prefab is looked up by the item's enum name and placed under the game's
        // sub-unit parent.
        var subUnit = Instantiate(C_Data.instance.ReturnSubUnit(itemName.ToString()), new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), C_Game.instance.subUnitParent);

        switch (itemName.ToString())
        {
            case "CHAIN":
                C_Game.instance.ChainNumber++;
                break;
            case "SPLASH":
                C_Game.instance.SplashNumber++;
                break;
            case "GUIDE":
                C_Game.instance.GuideNumber++;
                break;
            case "NOCKBACK":
                C_Game.instance.NockbackNumber++;
                break;
        }



        // Atan2 gives the item's angle from the origin, and subtracting 90 turns the sub-unit's up
        // axis to face outward along that angle. For example, an item at (0, 2) gives 90 − 90 = 0,
        // so there is no rotation, and an item at (2, 0) gives −90.
        float angle = Mathf.Atan2(gameObject.transform.position.y, gameObject.transform.position.x) * Mathf.Rad2Deg;
        angle -= 90f;
        subUnit.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // Starts the visible child at zero size and pops it to full size over 0.3 seconds with an
        // overshoot.
        subUnit.GetChild(0).localScale = new Vector3(0f, 0f, 1f);
        subUnit.GetChild(0).DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutBack);

        C_Game.instance.equipItemList.Add(subUnit.gameObject);
        C_Game.instance.itemList.Remove(gameObject);
    }

    private void OnDisable()
    {
        // Resets check so a pooled item can be picked up again after it is reused, and stops the
        // drift coroutine.
        check = false;
        StopAllCoroutines();
    }

    private void OnTriggerExit2D(Collider2D c)
    {
        if(C_Game.instance.gameEnum == Enum.GAME.IN_GAME)
        {
            if (c.CompareTag("hole"))
            {
                // Skipped for an item already picked up, so its shrink tween is not cut short by a
                // burst.
                if (!check)
                {
                    MakeParticle();
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void MakeParticle()
    {
        if (C_Particle.instance.itemParticlePool.TryGetNextObject(transform.position, transform.rotation, out itemParticle))
        {
            var main = itemParticle.GetComponent<ParticleSystem>().main;
            main.startColor = new Color(c.r, c.g, c.b, Random.Range(0.5f, 1.0f));
        }
    }

    private void OnTriggerEnter2D(Collider2D c)
    {
        if(C_Game.instance.gameEnum == Enum.GAME.IN_GAME)
        {
            if (!check && c.CompareTag("unit"))
            {
                // Set before the tween so further contacts during the 0.4 seconds of animation are
                // ignored.
                check = true;
                gameObject.transform.DOScale(1.6f, 0.2f).SetEase(Ease.InBack).OnComplete(delegate()
                {
                    gameObject.transform.DOScale(0f, 0.2f).OnComplete(delegate ()
                    {
                        // Scale goes back to 1 before disabling so the pooled item is not reused
                        // at size zero.
                        gameObject.transform.localScale = new Vector3(1, 1, 1);
                        gameObject.SetActive(false);
                    });
                });

                // Taking the tutorial item moves the tutorial to the next step, starts enemy and
                // item spawning, moves the first-step tutorial objects back to the scene root,
                // hides them, and sets the timer to 10.
                if(C_Game.instance.tutorialCount == 1)
                {
                    UI_Game.instance.TutorialObjectDeActive2();
                    C_Game.instance.tutorialCount++;
                    C_Enemy.instance.StartMakeEnemy();
                    C_Item.instance.MakeItems();
                    UI_Game.instance.tutorialCircle.transform.parent = transform.root;
                    UI_Game.instance.tutorialLine.transform.parent = transform.root;
                    UI_Game.instance.tutorialText.transform.parent = transform.root;
                    UI_Game.instance.TutorialObjectDeActive();
                    C_Game.instance.Time = 10f;
                }
                    
                C_Sound.instance.PlayGetItem();
                MakeSubUnit();
            }
        }
    }
}
