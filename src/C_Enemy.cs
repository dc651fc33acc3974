/*
 * Spawns enemies from EnemyPool at this object's position and adds each one to C_Game's enemyList.
 * StartMakeEnemy runs the MakeEnemy coroutine, which keeps spawning until C_Scene reports the
 * loading scene. In defense games each enemy moves with the defense pattern. In shooting games it
 * uses the current pattern field and then waits a delay chosen by that pattern. ChangePattern
 * swaps that field and the shared direction for a while and then reverts to normal, GetAllStop
 * pauses shooting spawns, and tutorial spawns move UI_Game's tutorial callouts onto the new enemy.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class C_Enemy : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance and is only usable once
    /// Awake has run.
    /// </summary>
    public static C_Enemy instance;

    /// <summary>
    /// Out target of the pool lookups; after a successful call it holds the enemy just spawned.
    /// </summary>
    private GameObject enemy;
    /// <summary>
    /// While true, the shooting branch of MakeEnemy spawns nothing and sleeps MAKE_ENEMY_TIME on
    /// each pass instead.
    /// </summary>
    public bool stop = false;
    /// <summary>
    /// Shared heading, randomised in Start and ChangePattern and nudged on each ROTATE spawn.
    /// </summary>
    public Vector3 direction;
    /// <summary>
    /// Pattern passed to Move for shooting and tutorial spawns; defense spawns always use DEFENSE
    /// instead.
    /// </summary>
    private Enum.PATTERN pattern = Enum.PATTERN.NORMAL;
    private float respawnTime;
    /// <summary>
    /// Handle kept so StopMakeEnemy can stop the loop; it stays null until StartMakeEnemy first
    /// runs.
    /// </summary>
    private Coroutine makeEnemyCoroutine;

    //초기값
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Random components in [-1,1] are scaled to unit length, e.g. (0.3,0.4) becomes (0.6,0.8).
        direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
    }

    //코루틴 관련

    //몬스터 생성
    public void StartMakeEnemy()
    {
        // Each call starts another loop and overwrites the handle, so StopMakeEnemy stops only the
        // latest one.
        makeEnemyCoroutine = StartCoroutine(MakeEnemy());
    }

    //튜토리얼 몬스터 생성
    public void StartMakeTutorialEnemy()
    {

        // Spawns a single enemy with the current pattern; if the pool has no free object, nothing
        // is spawned and no tutorial UI is shown.
        if (EnemyPool.instance.GetPool().TryGetNextObject(this.gameObject.transform.position, this.gameObject.transform.rotation, out enemy))
        {
            C_Game.instance.enemyList.Add(enemy);
            enemy.transform.localScale = new Vector3(1f * Value.WORLD_SCALE, 1f * Value.WORLD_SCALE, 1);
            enemy.GetComponent<IEnemy>().Move(pattern);
            
            UI_Game.instance.TutorialObjectActive();
            // Parenting the callout objects to the enemy makes them move with it; the positions
            // below are set in world space after the reparent.
            UI_Game.instance.tutorialCircle.transform.parent = enemy.transform;
            UI_Game.instance.tutorialLine.transform.parent = enemy.transform;
            UI_Game.instance.tutorialText.transform.parent = enemy.transform;

            UI_Game.instance.tutorialCircle.transform.position = enemy.transform.position;
            UI_Game.instance.tutorialCircle.transform.localScale = new Vector3(1f, 1f, 1f);
            Vector3 pos = UI_Game.instance.tutorialCircle.transform.position;
            // Line sits up and to the right of the circle, with the text further out, e.g. a
            // circle at (0,0) puts the line at (1.48,0.3) and the text at (2,1).
            UI_Game.instance.tutorialLine.transform.position = new Vector3(pos.x + 1.48f, pos.y + 0.3f, pos.z);
            UI_Game.instance.tutorialText.transform.position = new Vector3(pos.x + 2f, pos.y + 1f, pos.z);
            // C_Game's tutorialCount selects the text, so it must be a valid index into
            // tutorialText_text.
            UI_Game.instance.tutorialTextMesh.text = UI_Game.instance.tutorialText_text[C_Game.instance.tutorialCount];
            UI_Game.instance.tutorialCircle.GetComponent<ScalePyoing>().SetScale();
        }
    }

    //몬스터 생성 중지
    public void StopMakeEnemy()
    {
        // Needed when StartMakeEnemy was never called and the handle is still null.
        if(makeEnemyCoroutine != null)
        {
            StopCoroutine(makeEnemyCoroutine);
        }
    }

    //GetAll 무력화 설정
    public IEnumerator GetAllStop()
    {
        // Has to be run with StartCoroutine; stop stays true for two seconds, then spawning
        // resumes at MakeEnemy's next check.
        stop = true;
        yield return new WaitForSeconds(2);
        stop = false;
    }

    private IEnumerator MakeEnemy()
    {
        while (true)
        {
            //로딩 씬에서만 있으면 탈출
            if (C_Scene.instance.scene == Enum.SCENE.LOADING)
            {
                // Leaving the loop ends the coroutine; C_Scene sets the loading scene before each
                // scene change, so spawning only resumes after another StartMakeEnemy call.
                break;
            }

            //게임 씬에서만 몬스터 생성
            else if (C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                //디펜스 게임
                if (C_Game.instance.gameEnum == Enum.GAME.DEFENSE)
                {

                    // When the pool is empty the loop waits a frame and tries again until an
                    // object frees up.
                    if (EnemyPool.instance.GetPool().TryGetNextObject(this.gameObject.transform.position, this.gameObject.transform.rotation, out enemy))
                    {
                        C_Game.instance.enemyList.Add(enemy);
                        enemy.transform.localScale = new Vector3(1f * Value.WORLD_SCALE, 1f * Value.WORLD_SCALE, 1);
                        // Interval shrinks with stage: the divisor is 30 at stage 0 and 60 at
                        // stage 30, which halves the wait.
                        respawnTime = (Value.MAKE_ENEMY_TIME) / (30f + C_Game.instance.Stage);
                        enemy.GetComponent<IEnemy>().Move(Enum.PATTERN.DEFENSE);
                        yield return new WaitForSeconds(respawnTime);
                    }
                    else yield return null;
                }

                //슈팅 게임
                else if (C_Game.instance.gameEnum == Enum.GAME.SHOOTING)
                {
                    // While stop is set, this pass skips spawning and sleeps MAKE_ENEMY_TIME
                    // instead.
                    if (stop == false)
                    {
                        if (EnemyPool.instance.GetPool().TryGetNextObject(this.gameObject.transform.position, this.gameObject.transform.rotation, out enemy))
                        {
                            // Runs once, because the counter is bumped to 3 straight away and
                            // later spawns skip this block.
                            if (C_Game.instance.tutorialCount == 2)
                            {
                                C_Game.instance.tutorialCount += 1;
                                UI_Game.instance.TutorialObjectActive();
                                UI_Game.instance.tutorialCircle.transform.parent = enemy.transform;
                                UI_Game.instance.tutorialLine.transform.parent = enemy.transform;
                                UI_Game.instance.tutorialText.transform.parent = enemy.transform;

                                UI_Game.instance.tutorialCircle.transform.position = enemy.transform.position;
                                UI_Game.instance.tutorialCircle.transform.localScale = new Vector3(1f, 1f, 1f);
                                Vector3 pos = UI_Game.instance.tutorialCircle.transform.position;
                                // For enemies at x >= 0 the line and text go to their left;
                                // otherwise they go to the right, and the line is also mirrored on
                                // x by a negative scale.
                                if(pos.x >= 0)
                                {
                                    UI_Game.instance.tutorialLine.transform.eulerAngles = new Vector3(0, 0, 180);
                                    UI_Game.instance.tutorialLine.transform.position = new Vector3(pos.x - 1.48f, pos.y - 0.3f, pos.z);
                                    UI_Game.instance.tutorialText.transform.position = new Vector3(pos.x - 2f, pos.y - 1f, pos.z);
                                }
                                else
                                {
                                    UI_Game.instance.tutorialLine.transform.eulerAngles = new Vector3(0, 0, 180);
                                    UI_Game.instance.tutorialLine.transform.localScale = new Vector3(-1f, 1f, 1f);
                                    UI_Game.instance.tutorialLine.transform.position = new Vector3(pos.x + 1.48f, pos.y + 0.3f, pos.z);
                                    UI_Game.instance.tutorialText.transform.position = new Vector3(pos.x + 2f, pos.y - 1f, pos.z);
                                }
                                
                                UI_Game.instance.tutorialTextMesh.text = UI_Game.instance.tutorialText_text[5];
                                UI_Game.instance.tutorialCircle.GetComponent<ScalePyoing>().SetScale();

                                // 장비 설명도 추가해줌
                                UI_Game.instance.TutorialObjectActive2();
                                // The second callout marks the first child of the first equipped
                                // item, so equipItemList needs at least one entry here.
                                UI_Game.instance.tutorialCircle2.transform.position = C_Game.instance.equipItemList[0].transform.GetChild(0).position;
                                pos = UI_Game.instance.tutorialCircle2.transform.position;
                                if (pos.x >= 0)
                                {
                                    UI_Game.instance.tutorialLine2.transform.eulerAngles = new Vector3(0, 0, 180);
                                    UI_Game.instance.tutorialLine2.transform.position = new Vector3(pos.x - 1.48f, pos.y - 0.3f, pos.z);
                                    UI_Game.instance.tutorialText2.transform.position = new Vector3(pos.x - 2f, pos.y - 0.5f, pos.z);
                                }
                                else
                                {
                                    UI_Game.instance.tutorialLine2.transform.eulerAngles = new Vector3(0, 0, 180);
                                    UI_Game.instance.tutorialLine2.transform.localScale = new Vector3(-1f, 1f, 1f);
                                    UI_Game.instance.tutorialLine2.transform.position = new Vector3(pos.x + 1.48f, pos.y + 0.3f, pos.z);
                                    UI_Game.instance.tutorialText2.transform.position = new Vector3(pos.x + 2f, pos.y - 0.5f, pos.z);
                                }
                                UI_Game.instance.tutorialTextMesh2.text = UI_Game.instance.tutorialText_text[7];
                            }

                            C_Game.instance.enemyList.Add(enemy);
                            enemy.transform.localScale = new Vector3(1f * Value.WORLD_SCALE, 1f * Value.WORLD_SCALE, 1);
                            // The default branch leaves respawnTime at whatever the previous spawn
                            // set.
                            switch (pattern)
                            {
                                case Enum.PATTERN.NORMAL:
                                    // Upgrade level shortens the base time by lv/3000 (level 300
                                    // gives 0.1). Stage adds 1/7 to the divisor per stage, so
                                    // stage 7 divides by 2.7 instead of 1.7.
                                    respawnTime = (Value.MAKE_ENEMY_TIME - C_Data.instance.upgrade.upgradeList[0].lv / 3000f) / (1.7f + C_Game.instance.Stage / 7f);
                                    break;
                                case Enum.PATTERN.ROTATE:
                                    // Of the four formulas that share this numerator, ROTATE has
                                    // the largest base divisor, so it spawns most often.
                                    respawnTime = (Value.MAKE_ENEMY_TIME - C_Data.instance.upgrade.upgradeList[0].lv / 3000f) / (7.5f + C_Game.instance.Stage / 7f);
                                    // Each ROTATE spawn adds (0.1,0.1) and renormalises, e.g.
                                    // (1,0) becomes about (0.996,0.091), so the heading turns a
                                    // little on every spawn.
                                    direction = new Vector2(direction.x + 0.1f, direction.y + 0.1f).normalized;
                                    break;
                                case Enum.PATTERN.CONGESTION:
                                    respawnTime = (Value.MAKE_ENEMY_TIME - C_Data.instance.upgrade.upgradeList[0].lv / 3000f) / (4.5f + C_Game.instance.Stage / 7f);
                                    break;
                                case Enum.PATTERN.GUN:
                                    respawnTime = (Value.MAKE_ENEMY_TIME - C_Data.instance.upgrade.upgradeList[0].lv / 3000f) / (1.1f + C_Game.instance.Stage / 7f);
                                    break;
                                case Enum.PATTERN.BIG:
                                    // BIG ignores upgrades and shortens linearly with stage: 7
                                    // seconds at stage 0 and 5 at stage 20.
                                    respawnTime = 7f - (C_Game.instance.Stage)/10f;
                                    break;
                                default:
                                    break;
                            }

                            enemy.GetComponent<IEnemy>().Move(pattern);
                            // The wait follows the spawn, so respawnTime is the gap between this
                            // enemy and the next one.
                            yield return new WaitForSeconds(respawnTime);
                        }
                        else yield return null;
                    }
                    else yield return new WaitForSeconds(Value.MAKE_ENEMY_TIME);
                }
            }
        }

    }

    //공통 패턴으로 변경
    public void ChangeToNormalPattern()
    {
        // Also called by ChangePattern when its timer runs out.
        pattern = Enum.PATTERN.NORMAL;
    }

    //패턴 변경
    public IEnumerator ChangePattern(bool first)
    {
        // Integer in 0..99.
        int random = Random.Range(0, 100);
        if(first)
        {
            // On the first change, CONGESTION and ROTATE get 33 values each and BIG gets 34; GUN
            // is not offered.
            if (random < 33)
            {
                pattern = Enum.PATTERN.CONGESTION;
            }

            else if (random < 66)
            {
                pattern = Enum.PATTERN.ROTATE;
            }

            else
            {
                pattern = Enum.PATTERN.BIG;
            }
        }
        else
        {
            // Later changes add GUN, giving each of the four patterns 25 of the 100 values.
            if (random < 25)
            {
                pattern = Enum.PATTERN.CONGESTION;
            }

            else if (random < 50)
            {
                pattern = Enum.PATTERN.ROTATE;
            }

            else if (random < 75)
            {
                pattern = Enum.PATTERN.GUN;
            }
            else
            {
                pattern = Enum.PATTERN.BIG;
            }
        }

        direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
        while (true)
        {
            // A zero vector stays zero after normalising, so it is re-rolled once per frame until
            // it gives a nonzero heading.
            if(direction.x == 0 && direction.y == 0)
            {
                direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            }
            else
            {
                break;
            }
            yield return null;
        }

        // Special patterns last longer on later stages: 4.5 seconds at stage 0 and 6.5 at stage 6.
        yield return new WaitForSeconds(4.5f + C_Game.instance.Stage / 3f);
        // These two steps run only if the coroutine finishes its wait; if it is stopped earlier,
        // the special pattern and checkPattern keep their current values.
        C_Game.instance.checkPattern = false;
        ChangeToNormalPattern();
    }
}
