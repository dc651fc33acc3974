/*
 * Drives one pooled enemy from spawn to removal. OnEnable resets health from the scene and stage,
 * plays a pop-in scale tween and picks sprite and tint. Move starts a movement coroutine, kept in
 * move, plus an endless shake. Hits arrive through OnCollisionBullet, which lowers hp, redraws the
 * bar and calls CheckDead to pay coins and deactivate. Leaving the hole trigger in shooting mode
 * instead breaks equipped helpers or ends the game. A null C_Game.instance is read as the select
 * screen throughout, and OnDisable plays the death particle and sound on disables after the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NormalEnemy : MonoBehaviour, IEnemy
{
    /// <summary>
    /// Particle kind passed to C_Particle.MakeParticle when the enemy is disabled.
    /// </summary>
    public int index;
    /// <summary>
    /// Base movement speed used by most patterns; OnDisable sets it to 1.2 when the object goes
    /// back to the pool.
    /// </summary>
    float speed = 1.1f;
    /// <summary>
    /// Movement coroutine started by Move; hole exits, DODGE contacts and death stop it.
    /// </summary>
    Coroutine move;
    /// <summary>
    /// Non-null while a hit flash runs, so overlapping hits do not stack flashes.
    /// </summary>
    Coroutine attacked;

    float hp;
    /// <summary>
    /// Health at spawn, or after BigCoroutine's boost; the divisor for the health bar ratio.
    /// </summary>
    float maxHp;

    SpriteRenderer sr;
    public Sprite avoid;
    public Sprite shoot;

    public GameObject hpbar;
    public GameObject body;

    /// <summary>
    /// Colour keys for the shooting-mode stage gradient; SetColor reads indices 0 to 5, so six
    /// entries are needed for stages up to 49.
    /// </summary>
    public Color[] myColor;

    GameObject chainObject;
    /// <summary>
    /// True while GetKnockBack runs; knockback hits that arrive then are ignored, damage included.
    /// </summary>
    bool knockback = false;

    /// <summary>
    /// Particles sent toward the helpers broken when this enemy reaches the hole; a big enemy uses
    /// all three.
    /// </summary>
    GameObject breakParticle;
    GameObject breakParticle2;
    GameObject breakParticle3;
    /// <summary>
    /// False until the first OnDisable, which only sets it, so the object's first deactivation
    /// makes no particle or sound.
    /// </summary>
    bool disable;

    WaitForSeconds scalingTime = new WaitForSeconds(0.6f);
    /// <summary>
    /// Chance in percent of the down-right direction; the other 90 is split into three 30-point
    /// bands for the remaining quadrants.
    /// </summary>
    int rightBottomPercent = 10;
    /// <summary>
    /// Horizontal components for the slanted drift under the GUIDE unit on the select screen.
    /// </summary>
    float[] selectDirection = { -0.5f, 0.5f };
    float chainNextTime = 0.15f;
    /// <summary>
    /// Flash cooldown, matching the two 0.1 s fades in AttackedEffect.
    /// </summary>
    WaitForSeconds attackedTime = new WaitForSeconds(0.2f);

    private void Awake()
    {
        sr = body.GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // Nothing is reset while loading or before the scene controller exists.
        if (C_Scene.instance != null && C_Scene.instance.scene != Enum.SCENE.LOADING)
        {
            if (C_Scene.instance.scene == Enum.SCENE.SELECT)
            {
                hp = 3;
            }
            else if (C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                // Health grows by 1.55 per stage, e.g. stage 4 gives 6.2; stage 1 is pinned to 1,
                // and a zero result (stage 0) is raised to 1.
                hp = C_Game.instance.Stage * 1.55f;
                if(C_Game.instance.Stage == 1)
                {
                    hp = 1;
                }

                if (hp == 0)
                {
                    hp = 1;
                }
            }
            body.transform.localPosition = new Vector3(0, 0, 0);
            // Deactivation stops coroutines, so a stored flash handle would stay non-null and
            // block every later flash unless it is cleared here.
            attacked = null;

            
            if(C_Scene.instance.scene == Enum.SCENE.GAME)
            {
                // Kills any scale tween and fade still running from the pooled enemy's previous
                // life so the pop-in starts from zero and the body stays opaque.
                transform.DOKill();
                sr.DOKill();
                transform.localScale = new Vector3(0,0,1);

                // The same random factor scales both size and health, so 6.2 hp at 1.1 becomes
                // 6.82.
                var randomScale = Random.Range(0.8f, 1.2f);
                hp = hp * randomScale;
                transform.DOScale(1 * Value.WORLD_SCALE * randomScale, 1.5f).SetEase(Ease.InOutBack);
                // DODGE enemies use the avoid sprite and hide the health bar's parent; other modes
                // show the bar with the shoot sprite.
                if (C_Game.instance.gameEnum == Enum.GAME.DODGE)
                {
                    sr.color = new Color(1, 1, 1, 1);
                    sr.sprite = avoid;
                    hpbar.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    sr.color = new Color(1, 1, 1, 1);
                    sr.sprite = shoot;
                    hpbar.transform.parent.gameObject.SetActive(true);
                }

                // In shooting mode SetColor may replace the white tint set just above.
                SetColor();
            }


            // Captured after all scaling so the bar starts full (ratio 1, X scale 9.28).
            maxHp = hp;
            HpEffect();
        }
    }

    /// <summary>
    /// Tints shooting-mode enemies along a colour ramp: band k = Stage/10 blends myColor[k] toward
    /// myColor[k+1] by (Stage % 10) × 0.1. Stage 23 lands 30% of the way from myColor[2] to
    /// myColor[3]. Stage 50 and above, or a checkPattern stage, is plain white. Other modes keep
    /// the tint set in OnEnable, and alpha is always 1.
    /// </summary>
    void SetColor()
    {
        if (C_Scene.instance.scene == Enum.SCENE.GAME)
        {
            if (C_Game.instance.gameEnum == Enum.GAME.SHOOTING)
            {
                if (C_Game.instance.checkPattern)
                {
                    sr.color = Color.white;
                }
                else
                {
                    if (C_Game.instance.Stage < 10)
                    {
                        Color result = myColor[1] - myColor[0];
                        sr.color = new Color(myColor[0].r + (result.r * (0.1f * (C_Game.instance.Stage % 10))), myColor[0].g + (result.g * (0.1f * (C_Game.instance.Stage % 10))), myColor[0].b + (result.b * (0.1f * (C_Game.instance.Stage % 10))), 1);
                    }
                    else if (C_Game.instance.Stage < 20)
                    {
                        Color result = myColor[2] - myColor[1];
                        sr.color = new Color(myColor[1].r + (result.r * (0.1f * (C_Game.instance.Stage % 10))), myColor[1].g + (result.g * (0.1f * (C_Game.instance.Stage % 10))), myColor[1].b + (result.b * (0.1f * (C_Game.instance.Stage % 10))), 1);
                    }
                    else if (C_Game.instance.Stage < 30)
                    {
                        Color result = myColor[3] - myColor[2];
                        sr.color = new Color(myColor[2].r + (result.r * (0.1f * (C_Game.instance.Stage % 10))), myColor[2].g + (result.g * (0.1f * (C_Game.instance.Stage % 10))), myColor[2].b + (result.b * (0.1f * (C_Game.instance.Stage % 10))), 1);
                    }
                    else if (C_Game.instance.Stage < 40)
                    {
                        Color result = myColor[4] - myColor[3];
                        sr.color = new Color(myColor[3].r + (result.r * (0.1f * (C_Game.instance.Stage % 10))), myColor[3].g + (result.g * (0.1f * (C_Game.instance.Stage % 10))), myColor[3].b + (result.b * (0.1f * (C_Game.instance.Stage % 10))), 1);
                    }
                    else if (C_Game.instance.Stage < 50)
                    {
                        Color result = myColor[5] - myColor[4];
                        sr.color = new Color(myColor[4].r + (result.r * (0.1f * (C_Game.instance.Stage % 10))), myColor[4].g + (result.g * (0.1f * (C_Game.instance.Stage % 10))), myColor[4].b + (result.b * (0.1f * (C_Game.instance.Stage % 10))), 1);
                    }
                    else
                    {
                        sr.color = Color.white;
                    }

                }
            }
        }
    }

    /// <summary>
    /// Starts the pattern's movement coroutine only when the parent object is active, and patterns
    /// not listed start none; the body shake starts in every case.
    /// </summary>
    public void Move(Enum.PATTERN pattern)
    {
        if (transform.parent.gameObject.activeSelf)
        {
            switch (pattern)
            {
                // 맨 처음 등장 패턴
                case Enum.PATTERN.NORMAL:
                    move = StartCoroutine(NormalCoroutine());
                    break;
                // 회전 패턴
                case Enum.PATTERN.ROTATE:
                    move = StartCoroutine(RotateCoroutine());
                    break;
                // 모여드는 패턴
                case Enum.PATTERN.GUN:
                    move = StartCoroutine(GunCoroutine());
                    break;
                // 한방향으로 날아오는 패턴
                case Enum.PATTERN.CONGESTION:
                    move = StartCoroutine(CongestionCoroutine());
                    break;
                // 로비에서만 사용하는 패턴
                case Enum.PATTERN.SELECT:
                    move = StartCoroutine(SelectCoroutine());
                    break;
                // 큰 몹 + 노멀
                case Enum.PATTERN.DEFENSE:
                    move = StartCoroutine(DefenseCoroutine());
                    break;
                // 큰 몹 패턴
                case Enum.PATTERN.BIG:
                    move = StartCoroutine(BigCoroutine());
                    break;
            }
        }
        StartCoroutine(Scaling());
    }

    /// <summary>
    /// Every 0.6 s shakes the body's scale for 0.2 s, then snaps it back to 0.5, its resting size;
    /// it runs until deactivation or OnDisable stops coroutines.
    /// </summary>
    IEnumerator Scaling()
    {
        while (true)
        {
            body.transform.DOShakeScale(0.2f, 0.2f, 5, 90, false).OnComplete(() => body.transform.localScale = new Vector3(0.5f, 0.5f, 1));

            yield return scalingTime;
        }
    }

    /// <summary>
    /// Clamps hp at zero and tweens the bar's X scale to hp/maxHp × 9.28 over 0.3 s; 3 of 6 hp
    /// gives 4.64.
    /// </summary>
    void HpEffect()
    {
        if(hp < 0)
        {
            hp = 0;
        }

        var value = hp / maxHp;
        hpbar.transform.DOScaleX(value * 9.28f, 0.3f);
    }

    IEnumerator NormalCoroutine()
    { 
        // random in 0..99 selects a quadrant: below 10 down-right, 10–39 up-right, 40–69
        // down-left, 70–99 up-left, each a normalized random vector inside it.
        var random = Random.Range(0, 100);
        Vector2 direction = Vector2.zero;

        var otherPercent = (100 - rightBottomPercent) / 3;
        if (random < rightBottomPercent)
        {
             direction = new Vector2(Random.Range(0f, 1f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent)
        {
             direction = new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 2)
        {
             direction = new Vector2(Random.Range(-1f, 0f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 3)
        {
             direction = new Vector2(Random.Range(-1f, 0f), Random.Range(0f, 1f)).normalized;
        }


        // Speed rises with the first upgrade's level: level 20 adds 0.1, so 1.1 becomes 1.2.
        var realSpeed = speed + (C_Data.instance.upgrade.upgradeList[0].lv / 200f);
        while (true)
        {
            // Only body spins, so the root keeps its rotation and the self-space Translate keeps
            // one fixed heading.
            body.transform.Rotate(Vector3.forward * Time.deltaTime * Value.ITEM_ROTATE_SPEED);
            transform.Translate(direction * Time.deltaTime * realSpeed * ((C_Game.instance.Stage) / 3000 + 1));
            yield return null;
        }
    }

    IEnumerator BigCoroutine()
    {
        // Kills the pop-in tween and fixes the scale at exactly 3, the value CheckDead and the
        // hole handler test to treat this enemy as big.
        transform.DOKill();
        transform.localScale = new Vector3(3, 3, 1);

        var random = Random.Range(0, 100);
        Vector2 direction = Vector2.zero;

        var otherPercent = (100 - rightBottomPercent) / 3;
        if (random < rightBottomPercent)
        {
            direction = new Vector2(Random.Range(0f, 1f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent)
        {
            direction = new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 2)
        {
            direction = new Vector2(Random.Range(-1f, 0f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 3)
        {
            direction = new Vector2(Random.Range(-1f, 0f), Random.Range(0f, 1f)).normalized;
        }

        // Big enemies carry 30 times the spawn health; maxHp is reset so the bar is full again.
        hp = hp * 30;
        maxHp = hp;
        HpEffect();
        while (true)
        {
            body.transform.Rotate(Vector3.forward * Time.deltaTime * Value.ITEM_ROTATE_SPEED);
            // Moves at half a unit per second along the unit direction, ignoring speed.
            transform.Translate(direction / 2 * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator DefenseCoroutine()
    {
        var random = Random.Range(0, 100);
        Vector2 direction = Vector2.zero;

        var otherPercent = (100 - rightBottomPercent) / 3;
        if (random < rightBottomPercent)
        {
            direction = new Vector2(Random.Range(0f, 1f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent)
        {
            direction = new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 2)
        {
            direction = new Vector2(Random.Range(-1f, 0f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 3)
        {
            direction = new Vector2(Random.Range(-1f, 0f), Random.Range(0f, 1f)).normalized;
        }
        while (true)
        {
            body.transform.Rotate(Vector3.forward * Time.deltaTime * Value.ITEM_ROTATE_SPEED);
            // Effective speed is 1.1 × 1.6 × speed, about 1.94 with speed 1.1.
            transform.Translate(direction * 1.1f * Time.deltaTime * speed * 1.6f);
            yield return null;
        }
    }
    // 엔진 + 상대방 위치 - 친구들 한방향으로 오는
    IEnumerator RotateCoroutine()
    {
        // Every enemy started with this pattern shares C_Enemy's direction, so the group travels
        // in parallel; this is the only pattern that also multiplies by WORLD_SCALE.
        Vector2 direction = C_Enemy.instance.direction;
        while (true)
        {
            body.transform.Rotate(Vector3.forward * Time.deltaTime * Value.ITEM_ROTATE_SPEED);
            transform.Translate(direction * Value.WORLD_SCALE *  Time.deltaTime * speed * 1.2f);
            yield return null;
        }
    }

    // 총구 - 상대방 위치 - 친구들 모여서 오는거
    IEnumerator GunCoroutine()
    {
        transform.DOKill();
        // Shrinks to 50–100% of whatever scale the pop-in tween had reached when it was killed
        // above.
        transform.localScale = transform.localScale * Random.Range(0.5f, 1f);
        var random = Random.Range(0, 100);
        Vector2 direction = Vector2.zero;

        var otherPercent = (100 - rightBottomPercent) / 3;
        if (random < rightBottomPercent)
        {
            direction = new Vector2(Random.Range(0f, 1f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent)
        {
            direction = new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 2)
        {
            direction = new Vector2(Random.Range(-1f, 0f), Random.Range(-1f, 0f)).normalized;
        }
        else if (random < rightBottomPercent + otherPercent * 3)
        {
            direction = new Vector2(Random.Range(-1f, 0f), Random.Range(0f, 1f)).normalized;
        }

        while (true)
        {
            body.transform.Rotate(Vector3.forward * Time.deltaTime * Value.ITEM_ROTATE_SPEED);
            // Moves at 1.8 × speed, 1.98 with speed 1.1.
            transform.Translate(direction * Time.deltaTime * speed * 1.8f);
            yield return null;
        }
    }

    // 총구 - 정해진 위치 - 친구들 모여오는겅
    IEnumerator CongestionCoroutine()
    {
        Vector2 direction = C_Enemy.instance.direction;
        // Each enemy jitters the shared direction by up to ±0.1 per axis without renormalizing, so
        // the group spreads slightly.
        direction = new Vector2(C_Enemy.instance.direction.x + Random.Range(-0.1f, 0.1f), C_Enemy.instance.direction.y + Random.Range(-0.1f, 0.1f));
        while (true)
        {
            body.transform.Rotate(Vector3.forward * Time.deltaTime * Value.ITEM_ROTATE_SPEED);
            transform.Translate(direction * Time.deltaTime * speed * 1.3f);
            yield return null;
        }
    }
    IEnumerator SelectCoroutine()
    {
        Vector2 direction = Vector2.zero;
        // Under the GUIDE unit the enemy drifts down at a random ±0.5 slant, otherwise straight
        // down; the slanted vector is not normalized, so it covers about 1.12 units per unit of
        // speed.
        if (C_Select.instance.currentShowUnit.name == "GUIDE(Clone)")
        {
            direction = new Vector2(selectDirection[Random.Range(0, 2)], -1);
        }
        else
        {
            direction = new Vector2(0, -1);
        }
        while (true)
        {
            body.transform.Rotate(Vector3.forward * Time.deltaTime * Value.ITEM_ROTATE_SPEED);
            transform.Translate(direction * Time.deltaTime * speed);
            yield return null;
        }
    }

    /// <summary>
    /// Spawns a chain effect from the pool at this enemy and hands it this object;
    /// OnCollisionBullet still applies the hit's damage after starting this.
    /// </summary>
    IEnumerator GetChain()
    {
        BulletParticlePools.instance.chainPools.TryGetNextObject(transform.position, transform.rotation, out chainObject);
        C_Sound.instance.PlayChainSound();
        chainObject.GetComponent<ChainEffect>().SetAttack(gameObject);
        yield return new WaitForSeconds(chainNextTime);
    }

    IEnumerator GetKnockBack()
    {
        // Pulls the enemy toward the scene's target, with the lerp factor rising 0.005 per frame.
        // It ends after about 10 frames on the select screen (limit 0.05) or 20 in game (limit
        // 0.1), so its length depends on frame count, not time.
        float time = 0;
        knockback = true;
        while (true)
        {
            if (C_Game.instance == null)
            {
                time += 0.005f;
                transform.position = Vector2.Lerp(transform.position, C_Select.instance.target.position, time);
                if (time > 0.05f)
                {
                    knockback = false;
                    break;
                }
            }
            else
            {
                time += 0.005f;
                transform.position = Vector2.Lerp(transform.position, C_Game.instance.target.position, time);
                if (time > 0.1f)
                {
                    knockback = false;
                    break;
                }
            }
            yield return null;
        }
    }

    IEnumerator AttackedEffect(float attack)
    {
        // Fades out and back in over 0.1 s each; attacked is cleared only after the 0.2 s wait,
        // which lets the next hit flash.
        sr.DOFade(0, 0.1f).OnComplete(() => sr.DOFade(1, 0.1f));
        yield return attackedTime;
        attacked = null;
    }

    /// <summary>
    /// Applies a hit to an active enemy. CHAIN starts the chain effect and then falls through to
    /// normal damage. KNOCKBACK applies its own damage and returns, so that damage is not counted
    /// twice, and it does nothing while a knockback is running. For example, hp 6.82 hit for 2
    /// drops to 4.82 and the bar to about 6.56.
    /// </summary>
    public void OnCollisionBullet(float attack, Enum.CONDITION c = Enum.CONDITION.NORMAL)
    {
        if (gameObject.activeSelf)
        {
            switch (c)
            {
                case Enum.CONDITION.CHAIN:
                    StartCoroutine(GetChain());
                    break;
                case Enum.CONDITION.KNOCKBACK:
                    if (!knockback)
                    {
                        StartCoroutine(GetKnockBack());
                        hp -= attack;
                        HpEffect();
                        if(attacked == null){
                            attacked = StartCoroutine(AttackedEffect(attack));
                        }
                        CheckDead();
                    }
                    return;
            }
            hp -= attack;
            HpEffect();
            if (attacked == null)
            {
                attacked = StartCoroutine(AttackedEffect(attack));
            }
            CheckDead();
        }
    }

    private void OnTriggerExit2D(Collider2D c)
    {
        if (gameObject.activeSelf)
        {
            // On the select screen leaving the hole just drops the enemy from its list; in game
            // only SHOOTING mode reacts, costing helpers before removal.
            if (c.CompareTag("hole"))
            {
                if(C_Game.instance == null)
                {
                    StopCoroutine(move);
                    C_Select.instance.enemyList.Remove(this.gameObject);
                    if(C_Game.instance != null && C_Game.instance.tutorialCount == 3)
                    {
                        C_Game.instance.tutorialCount++;
                        UI_Game.instance.TutorialObjectDeActive();
                        UI_Game.instance.tutorialCircle.transform.parent = transform.root;
                        UI_Game.instance.tutorialLine.transform.parent = transform.root;
                        UI_Game.instance.tutorialText.transform.parent = transform.root;
                    }
                    if(gameObject.activeSelf)
                    {
                        gameObject.SetActive(false);
                    }
                }
                else
                {
                    // In DODGE mode leaving the hole has no effect.
                    if (C_Game.instance.gameEnum == Enum.GAME.SHOOTING)
                    {
                        StopCoroutine(move);
                        UI_Game.instance.InitHoleAnimation();
                        C_Game.instance.ShakeScreen();

                        // A big enemy reaching the hole breaks three equipped helpers, or ends the
                        // game if there are three or fewer. Each break removes helper 0 after the
                        // same wait, as the list shifts down. A normal enemy breaks helper 0; the
                        // particle is sent only when helpers exist.
                        if (this.transform.localScale.x == 3)
                        {
                            // Count > 2 means at least three helpers; with two or fewer the game
                            // ends instead.
                            if (C_Game.instance.equipItemList.Count > 2)
                            {
                                if (EnemyPool.instance.breakSubUnitPool.TryGetNextObject(gameObject.transform.position, new Quaternion(0, 0, 0, 0), out breakParticle))
                                {
                                    breakParticle.transform.DOMove(C_Game.instance.equipItemList[0].transform.GetChild(0).position, 0.3f).OnComplete(() => breakParticle.SetActive(false));
                                }
                                C_Game.instance.StartCoroutine(C_Game.instance.BreakSubUnit(0));

                                if (EnemyPool.instance.breakSubUnitPool.TryGetNextObject(gameObject.transform.position, new Quaternion(0, 0, 0, 0), out breakParticle2))
                                {
                                    breakParticle2.transform.DOMove(C_Game.instance.equipItemList[1].transform.GetChild(0).position, 0.3f).OnComplete(() => breakParticle2.SetActive(false));
                                }
                                C_Game.instance.StartCoroutine(C_Game.instance.BreakSubUnit(0));

                                if (EnemyPool.instance.breakSubUnitPool.TryGetNextObject(gameObject.transform.position, new Quaternion(0, 0, 0, 0), out breakParticle3))
                                {
                                    breakParticle3.transform.DOMove(C_Game.instance.equipItemList[2].transform.GetChild(0).position, 0.3f).OnComplete(() => breakParticle3.SetActive(false));
                                }
                                C_Game.instance.StartCoroutine(C_Game.instance.BreakSubUnit(0));
                                
                            }
                            else
                            {
                                C_Game.instance.StartCoroutine(C_Game.instance.GameOver());
                            }
                        }
                        else
                        {
                            if (C_Game.instance.equipItemList.Count > 0)
                            {
                                if (EnemyPool.instance.breakSubUnitPool.TryGetNextObject(gameObject.transform.position, new Quaternion(0, 0, 0, 0), out breakParticle))
                                {
                                    breakParticle.transform.DOMove(C_Game.instance.equipItemList[0].transform.GetChild(0).position, 0.3f).OnComplete(() => breakParticle.SetActive(false));
                                }
                            }
                            C_Game.instance.StartCoroutine(C_Game.instance.BreakSubUnit(0));
                        }

                        // Removal here pays no coins, but OnDisable still plays the death particle
                        // and sound.
                        C_Game.instance.enemyList.Remove(this.gameObject);
                        this.gameObject.SetActive(false);
                    }
                }
            }
            else if (c.CompareTag("orbit"))
            {
                // In DODGE mode leaving an orbit collider removes the enemy.
                if (C_Game.instance.gameEnum == Enum.GAME.DODGE)
                {
                    StopCoroutine(move);
                    this.gameObject.SetActive(false);
                    sr.DOFade(0, 0.3f).OnComplete(() => gameObject.SetActive(false));
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D c)
    {
        // In DODGE mode touching a unit removes the enemy with no reward and no enemy count.
        if (c.gameObject.CompareTag("unit"))
        {
            if (C_Game.instance.gameEnum == Enum.GAME.DODGE)
            {
                StopCoroutine(move);
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs after every damage step; at hp 0 or below it stops movement and removes the enemy.
    /// </summary>
    void CheckDead()
    {
        if (hp <= 0)
        {
            StopCoroutine(move);
            // At tutorial step 3 a kill advances it to 4. The tutorial objects are reparented to
            // the root of this hierarchy, outside this object, so they stay active when it is
            // deactivated below.
            if(C_Game.instance != null && C_Game.instance.tutorialCount == 3)
            {
                C_Game.instance.tutorialCount++;
                UI_Game.instance.TutorialObjectDeActive();
                UI_Game.instance.tutorialCircle.transform.parent = transform.root;
                UI_Game.instance.tutorialLine.transform.parent = transform.root;
                UI_Game.instance.tutorialText.transform.parent = transform.root;
            }
            if (C_Game.instance == null)
            {
                C_Select.instance.enemyList.Remove(this.gameObject);
                gameObject.SetActive(false);
            }
            else
            {
                // Coins scale with the stage: a big enemy (scale 3) pays 13 × Stage and a normal
                // one 3 × Stage, or 26 and 6 with CoinDouble. Stage 5 big gives 65, or 130
                // doubled. The same amount goes to the saved total, the run counter and the popup.
                if (C_Data.instance.CoinDouble)
                {
                    if (this.transform.localScale.x == 3)
                    {
                        C_Data.instance.Coin += 26 * C_Game.instance.Stage;
                        C_Game.instance.inGameCoinCount += 26 * C_Game.instance.Stage;
                        UI_Game.instance.UpdatePlusCoinText(26 * C_Game.instance.Stage);
                    }
                    else
                    {
                        C_Data.instance.Coin += 6 * C_Game.instance.Stage;
                        C_Game.instance.inGameCoinCount += 6 * C_Game.instance.Stage;
                        UI_Game.instance.UpdatePlusCoinText(6 * C_Game.instance.Stage);
                    }
                }
                else
                {
                    if (this.transform.localScale.x == 3)
                    {
                        C_Data.instance.Coin += 13 * C_Game.instance.Stage;
                        C_Game.instance.inGameCoinCount += 13 * C_Game.instance.Stage;
                        UI_Game.instance.UpdatePlusCoinText(13 * C_Game.instance.Stage);
                    }
                    else
                    {
                        C_Data.instance.Coin += 3 * C_Game.instance.Stage;
                        C_Game.instance.inGameCoinCount += 3 * C_Game.instance.Stage;
                        UI_Game.instance.UpdatePlusCoinText(3 * C_Game.instance.Stage);
                    }
                }
                C_Game.instance.ShakeEnemyScreen();
                // This object itself is removed, as the hole path removes it.
                C_Game.instance.enemyList.Remove(gameObject);
                gameObject.SetActive(false);
                C_Data.instance.EnemyCount++;
                // Kills extend the timer by killEnemyUpTime except during pattern time.
                if (!C_Game.instance.patternTime)
                {
                    C_Game.instance.Time += C_Game.instance.killEnemyUpTime;
                }
            }
        }
    }

    private void OnDisable()
    {
        // The first disable only arms the flag. Every later one, whether a kill, a hole exit, a
        // DODGE contact or an AllClear sweep, plays the particle and sound and resets per-life
        // state.
        if (disable)
        {
            if (C_Particle.instance != null)
            {
                C_Particle.instance.MakeParticle(index, gameObject.transform.position);
                speed = 1.2f;
                // Cleared because stopping coroutines below ends any knockback without resetting
                // the flag, which would block knockback hits after reuse.
                knockback = false;
                body.transform.DOKill();
                base.StopAllCoroutines();
                // DODGE uses the fever death sound; the select screen falls back to the normal
                // sound when C_Sound exists.
                if(C_Game.instance != null)
                {
                    if (C_Game.instance.gameEnum == Enum.GAME.DODGE)
                    {
                        C_Sound.instance.PlayEnemyDieFever();
                    }
                    else
                    {
                        C_Sound.instance.PlayEnemyDie();
                    }
                }
                else if(C_Sound.instance != null)
                {
                    C_Sound.instance.PlayEnemyDie();
                }
            }
        }
        else
        {
            disable = true;
        }
    }
}
