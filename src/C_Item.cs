/*
 * Spawns collectable items from this object's position. In normal play, MakeItems starts a loop
 * that launches one item from a random pool every 0.4 seconds while the game is in progress and
 * not changing mode, and StopItem ends that loop. The tutorial path spawns a single item and keeps
 * a highlight circle, line and text pinned to it until the tutorial step moves on. Every spawned
 * item is registered in C_Game's itemList, scaled to the world scale and sent moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_Item : MonoBehaviour
{
    public static C_Item instance;
    /// <summary>
    /// One cached wait object reused for the initial delay and for every spawn interval.
    /// </summary>
    WaitForSeconds makeItemTime = new WaitForSeconds(0.4f);
    Coroutine makeItem;
    /// <summary>
    /// Shared by the tutorial follower and the spawn loop; each successful spawn overwrites it.
    /// </summary>
    GameObject item;

    private void Awake()
    {
        instance = this;
    }

    public void MakeItems()
    {
        makeItem = StartCoroutine(MakeItem());
    }

    public void StartTutorialItems()
    {
        //튜토리얼 아이템 소환
        if (ItemPool.instance.GetRandomItemPool().TryGetNextObject(gameObject.transform.position, gameObject.transform.rotation, out item))
        {
            C_Game.instance.itemList.Add(item);
            // Z stays at 1 while X and Y follow the world scale, e.g. WORLD_SCALE 2 gives (2, 2,
            // 1).
            item.transform.localScale = new Vector3(1.0f * Value.WORLD_SCALE, 1.0f * Value.WORLD_SCALE, 1);
            item.GetComponent<Item>().Move();

            //튜토리얼 오브젝트 세팅 및 활성화
            UI_Game.instance.TutorialObjectActive2();
            UI_Game.instance.tutorialCircle2.transform.position = item.transform.position;
            UI_Game.instance.tutorialCircle2.transform.localScale = new Vector3(1, 1, 1);
            Vector3 pos = UI_Game.instance.tutorialCircle2.transform.position;
            // The line and text sit at fixed offsets from the circle, e.g. a circle at (0, 0) puts
            // the line at (1.48, 0.3) and the text at (2, 1).
            UI_Game.instance.tutorialLine2.transform.position = new Vector3(pos.x + 1.48f, pos.y + 0.3f, pos.z);
            UI_Game.instance.tutorialText2.transform.position = new Vector3(pos.x + 2f, pos.y + 1, pos.z);
            // The caption index is one past the current tutorial step, so step 1 shows entry 2.
            UI_Game.instance.tutorialTextMesh2.text = UI_Game.instance.tutorialText_text[C_Game.instance.tutorialCount + 1];
            UI_Game.instance.tutorialCircle2.GetComponent<ScalePyoing>().SetScale();

            //튜토리얼 오브젝트 이동 코루틴
            StartCoroutine(TransformTutorial());
        }
    }

    //튜토리얼 서클 이동 코루틴
    IEnumerator TransformTutorial()
    {
        // Re-reads the item's position every frame so the highlight tracks the moving item. It
        // stops as soon as tutorialCount leaves 1, which happens when the item is picked up.
        while (true)
        {
            if (C_Game.instance.tutorialCount == 1)
            {
                UI_Game.instance.tutorialCircle2.transform.position = item.transform.position;
                Vector3 pos = UI_Game.instance.tutorialCircle2.transform.position;
                UI_Game.instance.tutorialLine2.transform.position = new Vector3(pos.x + 1.48f, pos.y + 0.3f, pos.z);
                UI_Game.instance.tutorialText2.transform.position = new Vector3(pos.x + 2f, pos.y + 1, pos.z);
            }
            else
                break;
            yield return null;
        }
    }

    public void StopItem()
    {
        if (makeItem != null)
            StopCoroutine(makeItem);
    }

    IEnumerator MakeItem()
    {
        yield return makeItemTime;

        // Ends the loop before it starts if no random pool is available at that moment.
        if (ItemPool.instance.GetRandomItemPool() == null)
            yield break;

        while (true)
        {
            if (C_Game.instance.gameEnum == Enum.GAME.IN_GAME)
            {
                // During a mode change the tick is skipped but the loop keeps waiting, so spawning
                // resumes on its own afterwards.
                if (!C_Game.instance.changeMode)
                    if (ItemPool.instance.GetRandomItemPool().TryGetNextObject(gameObject.transform.position, gameObject.transform.rotation, out item))
                    {
                        C_Game.instance.itemList.Add(item);
                        item.transform.localScale = new Vector3(1.0f * Value.WORLD_SCALE, 1.0f * Value.WORLD_SCALE, 1);
                        item.GetComponent<Item>().Move();
                    }
            }
            yield return makeItemTime;
        }
    }
}
