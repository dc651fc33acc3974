/*
 * Runs one game session as a singleton. Start either shows the tutorial or sets Time to 10, which
 * starts ChangeMode, the loop that alternates a timed avoid phase with a shooting phase. During
 * avoid, ChangeMode counts Time down each frame. When Time drops below zero it switches to
 * shooting, raises Stage and restarts enemy spawning. The next assignment of 10 or more to Time
 * runs it again into a new avoid phase. Property setters keep UI_Game labels and bars in step and
 * fire achievements and enemy pattern changes as Count grows. Equipped sub units live in
 * equipItemList; BreakSubUnit removes them and starts GameOver once none are left.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Members reach other singletons such as UI_Game, C_Enemy, C_Data and C_Sound through their
/// instance fields, so those objects must exist before Awake and Start here run.
/// </summary>
public class C_Game : MonoBehaviour
{
    /* Instance */
    public static C_Game instance;

    /* Public */
    // Object
    public GameObject centerObject;
    public Transform subUnitParent;
    public Transform target;
    public GameObject cam;

    // Enum
    public Enum.GAME gameEnum;
    public Unit unit;

    // Property
    public int Stage
    {
        set
        {
            // Derives killEnemyUpTime from the stage as 0.9 minus stage/50, floored at 0.05. Stage
            // 10 gives 0.7; stage 45 gives 0 and stage 46 about -0.02, and both are replaced by
            // 0.05.
            stage = value;
            killEnemyUpTime = 0.9f - stage / 50f;
            if(killEnemyUpTime <= 0)
            {
                killEnemyUpTime = 0.05f;
            }
        }

        get
        {
            return stage;
        }
    }

    public float Time
    {
        set
        {
             
            time = value;

            // Any assignment of 10 or more is clamped and starts a new ChangeMode coroutine, so
            // this is how a phase cycle begins; assigning 10 twice starts two coroutines.
            if (time >= 10)
            {
                time = 10;
                StartCoroutine( ChangeMode());
            }

            // Runs on every set, including the per-frame decrement in ChangeMode, so the bar
            // follows the countdown.
            UI_Game.instance.UpdateHpBar(time);
        }

        get
        {
            return time;
        }
    }

    public int Count
    {
        set
        {
            count = value;
            UI_Game.instance.UpdateEnemyCountText();

           
          
            // Thresholds are checked from the highest down with else-if, so one set unlocks at
            // most one achievement. A jump to 3500 with none earned unlocks only score3000, and
            // score2000 follows on the next set above 2000. The flags in C_Data and ObscuredPrefs
            // keep each one from repeating.
            if(count > 3000 && C_Data.instance.score3000 == false)
            {
                C_GPGS.instance.UpdateAchievement("whiteHole_score3000");
                C_Data.instance.score3000 = true;
                ObscuredPrefs.SetBool("whiteHole_score3000", true);
            }
            else if(count > 2000 && C_Data.instance.score2000 == false)
            {
                C_GPGS.instance.UpdateAchievement("whiteHole_score2000");
                C_Data.instance.score2000 = true;
                ObscuredPrefs.SetBool("whiteHole_score2000", true);

            }
            else if (count > 1000 && C_Data.instance.score1000 == false)
            {
                C_GPGS.instance.UpdateAchievement("whiteHole_score1000");
                C_Data.instance.score1000 = true;
                ObscuredPrefs.SetBool("whiteHole_score1000", true);
            }
            
             // patternCount starts at 1, so the first pass above 250 takes this branch, raises the
             // threshold to 500 and sets firstPattern, which rules out the else-if below.
             // checkPattern is only set to true here, so a later pattern waits until it is set
             // back to false.
             if (count > 250 * patternCount && checkPattern == false)
            {

                checkPattern = true;
                patternCount++;
               
                StartCoroutine( C_Enemy.instance.ChangePattern(false));
                StartCoroutine(ChangePattern());
                firstPattern = true;
            }
                
            else if(count > 250 && firstPattern == false)
            {
                // Reached only when count passes 250 while checkPattern is already true and no
                // pattern has run yet; it passes true to C_Enemy instead of false.
                firstPattern = true; 
                StartCoroutine(C_Enemy.instance.ChangePattern(true));
                StartCoroutine(ChangePattern());
            }
        }

        get
        {
            return count;
        }
    }

    public int ChainNumber
    {
        set
        {
            chainNumber = value;
            // Each counter setter mirrors its value into a UI_Game label as x followed by the
            // number, for example x3.
            UI_Game.instance.chain.text = "x" + chainNumber;
        }
        get
        {
            return chainNumber;
        }
    }

    public int SplashNumber
    {
        set
        {
            splashNumber = value;
            UI_Game.instance.splash.text = "x"+splashNumber;
        }

        get
        {
            return splashNumber;
        }
    }

    public int GuideNumber
    {
        set
        {
            guideNumber = value;
            UI_Game.instance.guide.text = "x"+guideNumber;
        }

        get
        {
            return guideNumber;
        }
    }

    public int NockbackNumber
    {
        set
        {
            nockbackNumber = value;
            UI_Game.instance.canon.text = "x"+nockbackNumber;
        }


        get
        {
            return nockbackNumber;
        }
    }

    public GameObject coins;
    public Transform coin;
    /// <summary>
    /// Written by the Stage setter, so a direct assignment is overwritten on the next Stage change.
    /// </summary>
    public float killEnemyUpTime;

    /* Private */
    private int patternCount = 1;
    /// <summary>
    /// Lets the under-3-seconds warning fire once per avoid phase; ChangeMode clears it for the
    /// warning and sets it back when time reaches zero.
    /// </summary>
    private bool timeCheckEffect = true;

    /// <summary>
    /// These cached waits are reused by the coroutines below, so no new wait object is created per
    /// yield.
    /// </summary>
    private WaitForSeconds changeModeTime  = new WaitForSeconds(0.5f);
    private WaitForSeconds gameOverTime = new WaitForSeconds(0.6f);
    private WaitForSeconds subUnitTime = new WaitForSeconds(0.3f);
    private WaitForSeconds targetTime = new WaitForSeconds(0.1f);
    private WaitForSeconds waitClearTime = new WaitForSeconds(2f);
    private WaitForSeconds coinTime = new WaitForSeconds(0.006f);


    // Property
    private int stage;
    private float time;
    private int count;
    private bool firstPattern = false;
    public bool checkPattern = false;


    public int inGameCoinCount = 0;
    // Ect
    [System.NonSerialized]
    public bool stageClearStop;
    /// <summary>
    /// True from the moment the countdown ends until ChangeMode finishes switching to shooting.
    /// </summary>
    public bool changeMode;
    /// <summary>
    /// Marks the ChangeMode call started from Start, which skips the stage-clear work and goes
    /// straight to the countdown.
    /// </summary>
    private bool firstMode = true;
    /// <summary>
    /// True while ChangePattern waits.
    /// </summary>
    public bool patternTime = false;
    private int chainNumber;
    private int splashNumber;
    private int guideNumber;
    private int nockbackNumber;
    
    /* Tutorial */
    public int tutorialCount;
    private float tutorialTimer = 0;
    /// <summary>
    /// Handle of the running GameOver coroutine. BreakSubUnit starts GameOver only while this is
    /// null, and it is never reset, so game over runs once per instance of this component.
    /// </summary>
    private Coroutine gameOver = null;

    /// <summary>
    /// Nonzero while ShakeTargetHit waits, which blocks overlapping shakes.
    /// </summary>
    private int countTargetHit = 0;
    public List<GameObject> enemyList = new List<GameObject>();
    public List<GameObject> itemList = new List<GameObject>();
    public List<GameObject> equipItemList = new List<GameObject>();

    /// <summary>
    /// Receives the particle from pool lookups in BreakSubUnit and StageClearCoroutine.
    /// </summary>
    private GameObject itemParticle;
    private void Awake()
    {
        instance = this;

        C_Scene.instance.scene = Enum.SCENE.GAME;

        // Play begins in avoid mode; firstMode makes the first ChangeMode call skip the
        // stage-clear steps.
        gameEnum = Enum.GAME.AVOID;
        firstMode = true;


        if (C_Data.instance.NoAds == false)
        {
            C_AD.instance.ShowBanner();
        }
    }


    void Start()
    {
        // Assigned through the properties so the UI labels are reset too.
        ChainNumber = 0;
        SplashNumber = 0;
        GuideNumber = 0;
        NockbackNumber = 0;
        if (C_Data.instance.Tutorial == true)
        {
            tutorialCount = 0;
            Tutorial();
        }
        else
        {
            // Setting 10 here starts the first ChangeMode, which begins the avoid countdown.
            Time = 10;
            C_Enemy.instance.StartMakeEnemy();
            C_Item.instance.MakeItems();
        }
    }

    public void Tutorial()
    {
      
        UI_Game.instance.tutorialPopup.SetActive(true);
        UI_Game.instance.TutorialObjectActive();
        // Only the first tutorial step is placed here; the step index selects the matching entry
        // in each UI_Game position, scale and text array.
        if (tutorialCount == 0)
        {
            UI_Game.instance.tutorialCircle.transform.position = UI_Game.instance.tutorialCircle_Position[tutorialCount];
            UI_Game.instance.tutorialLine.transform.position = UI_Game.instance.tutorialLine_Position[tutorialCount];
            UI_Game.instance.tutorialText.transform.position = UI_Game.instance.tutorialText_Position[tutorialCount];
            UI_Game.instance.tutorialCircle.transform.localScale = UI_Game.instance.tutorialCircle_Scale[tutorialCount];
            UI_Game.instance.tutorialTextMesh.text = UI_Game.instance.tutorialText_text[instance.tutorialCount];
            UI_Game.instance.tutorialCircle.GetComponent<ScalePyoing>().SetScale();
        }
    }

    

    public void StartCalculateTime()
    {
        StartCoroutine(CalculateTimer());
    }
    /// <summary>
    /// Once one second of frame time has built up, hides the tutorial and starts the tutorial
    /// enemies and items. tutorialTimer keeps its value afterward, so a second call ends on its
    /// first frame.
    /// </summary>
    IEnumerator CalculateTimer()
    {
        while(true)
        {
            tutorialTimer += UnityEngine.Time.deltaTime;
            if (tutorialTimer >= 1)
            {
                UI_Game.instance.TutorialObjectDeActive();
                UI_Game.instance.tutorialPopup.SetActive(false);
                C_Enemy.instance.StartMakeTutorialEnemy();
                C_Item.instance.StartTutorialItems();
                break;
            }
            yield return null;
        }
    }


    /// <summary>
    /// Always spawns a SPLASH sub unit at the origin under subUnitParent and turns it toward the
    /// picked item. It adds the sub unit to equipItemList and drops the item from itemList; the
    /// item object itself is not deactivated here.
    /// </summary>
    public void MakeSubUnit(GameObject item)
    {
        Transform subUnit = Instantiate(C_Data.instance.ReturnSubUnit("SPLASH"), new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), instance.subUnitParent);
        SplashNumber++;
        // Takes the angle of the picked item's position seen from the origin, minus 90 so the
        // unit's local up axis points along it. A position of (0, 1) gives 0.
        float angle = Mathf.Atan2(item.transform.position.y, item.transform.position.x) * Mathf.Rad2Deg - 90;
        subUnit.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        // The child starts at zero width and height and grows to full size in 0.3 s with OutExpo,
        // a quick pop-in.
        subUnit.GetChild(0).localScale = new Vector3(0, 0, 1);
        subUnit.GetChild(0).DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutExpo);


        instance.equipItemList.Add(subUnit.gameObject);

        instance.itemList.Remove(item);
    }

    /// <summary>
    /// Pauses the music and blinks the mark for 4.5 + stage/3 seconds; at stage 3 that is 5.5 s.
    /// patternTime is true for that span.
    /// </summary>
    private IEnumerator ChangePattern()
    {
        C_Sound.instance.PlayPattern();
        C_Sound.instance.PauseMusic();
        patternTime = true;
        UI_Game.instance.timeText.gameObject.SetActive(false);
        UI_Game.instance.mark.SetActive(true);
        UI_Game.instance.mark.GetComponent<SpriteRenderer>().DOFade(0.2f, 0.2f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(4.5f + stage / 3f);
         
        patternTime = false;
        // The yoyo fade is killed first, or it would keep changing alpha after the instant reset
        // to 1.
        UI_Game.instance.mark.GetComponent<SpriteRenderer>().DOKill();
        UI_Game.instance.mark.GetComponent<SpriteRenderer>().DOFade(1f, 0f);
        UI_Game.instance.mark.SetActive(false);
        UI_Game.instance.timeText.gameObject.SetActive(true);
    }

    private IEnumerator ChangeMode()
    {
        // Later calls arrive from the shooting phase. They clear the board, stop all shooting and
        // spawning, show the backgrounds and clear the bullets before spawning resumes in avoid
        // mode.
        if (firstMode == false)
        {
                

            StageClearEffect();

            C_Sound.instance.PlayStageChange();
            UI_Game.instance.UpdateGoAvoidColor();
            unit.StopShoot();
            C_Enemy.instance.StopMakeEnemy();
            UI_Game.instance.logtitle.DOFade(1f, 0f);

             

            foreach (GameObject subunit in equipItemList)
            {
                subunit.transform.GetChild(0).GetComponent<SubUnit>().StopShoot();
            }

            foreach (GameObject bg in UI_Game.instance.background)
                bg.SetActive(true);

            BulletPools.instance.Clear();

            UI_Game.instance.timeText.SetColor(Color.red);

            // Reaching a second avoid phase ends the tutorial.
            if (C_Data.instance.Tutorial == true)
            {
                C_Data.instance.Tutorial = false;
                UI_Game.instance.TutorialObjectDeActive2();
            }
            yield return changeModeTime;

            C_Sound.instance.PlayFever();
            gameEnum = Enum.GAME.AVOID;
            C_Enemy.instance.StartMakeEnemy();
        }
        else
        {
            firstMode = false;
            C_Sound.instance.PlayFever();
            gameEnum = Enum.GAME.AVOID;
        }

        while (true)
        {
            // Skips the setter and its hp bar update on frames with zero deltaTime, such as while
            // timeScale is 0.
            if (UnityEngine.Time.deltaTime > 0)
                Time -= UnityEngine.Time.deltaTime;

            // Fires once as Time falls under 3, starting a looping fade on the title and the
            // warning sound.
            if (Time < 3 && timeCheckEffect)
            {
                timeCheckEffect = false;
                UI_Game.instance.logtitle.DOFade(0.1f, 0.2f).SetLoops(-1, LoopType.Yoyo);
                C_Sound.instance.PlayTimeSound();
            }
           

                // At zero the phase flips to shooting. Time is held at 0, the warning flag is
                // re-armed, and the unit and every equipped sub unit start shooting.
                if (Time < 0)
            {
                Time = 0;
                UI_Game.instance.logtitle.DOKill();
                timeCheckEffect = true;
                C_Sound.instance.PlayStageChange();
                UI_Game.instance.UpdateGoShootingColor();
                changeMode = true;

                StageClearEffect();

                unit.ShootStart();
                C_Enemy.instance.StopMakeEnemy();


                UI_Game.instance.logtitle.DOFade(0.2f, 0f);

                UI_Game.instance.timeText.SetColor(Color.white);

                foreach (GameObject bg in UI_Game.instance.background)
                    bg.SetActive(false);

                foreach (GameObject subunit in equipItemList)
                {

                    subunit.transform.GetChild(0).GetComponent<SubUnit>().StartShoot();
                }
                yield return changeModeTime;


                C_Sound.instance.PlayInGame();
                break;
            }

            yield return null;
        }

        // Shooting begins after the 0.5 s delay. Stage rises by one each cycle, which shortens
        // killEnemyUpTime and lengthens the next ChangePattern wait.
        gameEnum = Enum.GAME.SHOOTING;
        Stage += 1;

        changeMode = false;
        C_Enemy.instance.StartMakeEnemy();

    }

    /// <summary>
    /// Stops play and spawning, records a new best Count, and clears the lists and bullet pools. It
    /// grows the game-over effect to scale 15 over 0.6 s and, after the matching 0.6 s wait, shows
    /// the popup and, without NoAds, an interstitial.
    /// </summary>
    public IEnumerator GameOver()
    {
        C_AD.instance.HideBanner();
        if (C_Data.instance.Tutorial == true)
        {
            tutorialCount = 7;
            C_Data.instance.Tutorial = false;
        }
        C_Sound.instance.StopMusic();
        C_Sound.instance.PlayGameOver();

        // The comparison is strictly greater, so a count equal to the best leaves the stored value
        // untouched.
        if (count > C_Data.instance.BestCount)
        {
            C_Data.instance.BestCount = count;
        }

        C_Enemy.instance.StopMakeEnemy();

        UI_Game.instance.InitGameOver();

        cam.transform.position = new Vector3(0, 0, -10);
        UI_Game.instance.timeText.gameObject.transform.position = new Vector2(0, 0);
        unit.StopShoot();

        itemList.Clear();
        enemyList.Clear();
        BulletParticlePools.instance.Clear();

        BulletPools.instance.Clear();

        UI_Game.instance.holeCollider.enabled = false;

        UI_Game.instance.gameOverParticle1.SetActive(true);
        UI_Game.instance.gameOverParticle2.SetActive(true);
        UI_Game.instance.gameOverEffect.SetActive(true);


        UI_Game.instance.off.SetActive(false);

        UI_Game.instance.timeText.gameObject.SetActive(false);

    

        UI_Game.instance.gameOverEffect.transform.DOScale(new Vector3(15, 15, 1f), 0.6f);

        yield return gameOverTime;
        // Setting Stage back to 0 also resets killEnemyUpTime to 0.9.
        Stage = 0;

        UI_Game.instance.gameOverPopup.SetActive(true);

        UI_Game.instance.coinText.GetComponent<RectTransform>().anchoredPosition = new Vector2(568, 1006);

        if (C_Data.instance.NoAds == false)
        {
            C_AD.instance.ShowInterstitialAd();
        }
    }

    /// <summary>
    /// i indexes equipItemList only after the 0.3 s wait, so the bound is checked again then; if
    /// the list shrank meanwhile, the call does nothing.
    /// </summary>
    public IEnumerator BreakSubUnit(int i)
    {
        if (equipItemList.Count > 0)
        {
            yield return subUnitTime;
            if (equipItemList.Count > i)
            {
                GameObject subUnit = equipItemList[i];
                // The counter to lower is chosen by the instantiated object's name. Names not
                // listed change no counter, but the unit is still removed.
                switch (subUnit.name)
                {
                    case "SPLASH(Clone)":
                        SplashNumber--;
                        break;
                    case "CHAIN(Clone)":
                        ChainNumber--;
                        break;
                    case "NOCKBACK(Clone)":
                        NockbackNumber--;
                        break;
                    case "GUIDE(Clone)":
                        GuideNumber--;
                        break;
                }

                if (C_Particle.instance.itemParticlePool.TryGetNextObject(subUnit.transform.GetChild(0).position, subUnit.transform.rotation, out itemParticle))
                {
                    Color color = subUnit.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().color;
                    var main = itemParticle.GetComponent<ParticleSystem>().main;
                    // The particle takes the sub unit's sprite color with a random alpha between
                    // 0.5 and 1.
                    main.startColor = new Color(color.r, color.g, color.b, Random.Range(0.5f, 1f));
                }
                if (C_Data.instance.Tutorial == true)
                {
                    C_Data.instance.Tutorial = false;
                    UI_Game.instance.TutorialObjectDeActive2();
                }
                // The unit fades over 0.2 s while scaling to 1.3, then deactivates. It leaves the
                // list at once, not after the fade.
                subUnit.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().DOFade(0, 0.2f).OnComplete(() => subUnit.SetActive(false));
                subUnit.transform.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.2f);

                equipItemList.Remove(subUnit);
            }
        }
        else if(gameOver == null)
        {
            // An empty list means no sub unit is left, so the game ends; the stored handle keeps
            // repeated hits from starting it twice.
            gameOver = StartCoroutine(GameOver());
        }
    }

    public void ShakeScreen()
    {
        // Scale is reset to 1 first, so a shake that starts during another does not build on its
        // offset.
        UI_Game.instance.outSideAni.transform.localScale = new Vector3(1, 1, 1);
        UI_Game.instance.outSideAni.transform.DOShakeScale(0.2f, 0.2f, 5, 90, true);
    }

    public void ShakeSmallScreen()
    {
        UI_Game.instance.outSideAni.transform.localScale = new Vector3(1, 1, 1);
        UI_Game.instance.outSideAni.transform.DOShakeScale(0.2f, 0.2f, 5, 90, true);
    }

    public void ShakeEnemyScreen()
    {
        // Rotation is restored to identity when the shake ends.
        cam.transform.DOShakeRotation(0.3f, 2f, 100, 90, true).OnComplete(() => cam.transform.rotation = Quaternion.identity);
    }


    public IEnumerator ShakeTargetHit()
    {
            // Only the first call in any 0.1 s window shakes; calls while countTargetHit is 1
            // return at once.
            if (countTargetHit == 0)
            {
                countTargetHit++;
                UI_Game.instance.outSideAni.transform.DOShakeScale(0.1f, 0.5f, 5, 90, true);
                yield return targetTime;
                countTargetHit--;
            }
    }

    public void StageClearEffect()
    {
        StartCoroutine( StageClearCoroutine());
    }

    /// <summary>
    /// Empties the board and deactivates enemies and items, each item leaving a particle tinted
    /// with its Item.c, then clears both lists. stageClearStop stays true for 2 s.
    /// </summary>
    private IEnumerator StageClearCoroutine()
    {
        stageClearStop = true;
        cam.transform.position = new Vector3(0, 0, -10);
        UI_Game.instance.timeText.gameObject.transform.position = new Vector2(0, 0);

        foreach (GameObject enemy in enemyList)
        {
            enemy.SetActive(false);
        }
        foreach(GameObject item in itemList)
        {
            if (C_Particle.instance.itemParticlePool.TryGetNextObject(item.transform.position, item.transform.rotation, out itemParticle))
            {
                var main = itemParticle.GetComponent<ParticleSystem>().main;
                main.startColor = item.GetComponent<Item>().c;
            }
            item.SetActive(false);
        }

        itemList.Clear();
        enemyList.Clear();

        UI_Game.instance.bombEffect.SetActive(true);

        yield return waitClearTime;
        stageClearStop = false;
    }

    /// <summary>
    /// Scatters each child of coins at a random spot, one per coinTime wait. x runs from -530 to
    /// 529 and y from -910 to 909, as the int Random.Range excludes its maximum. It then flies all
    /// coins to coin in 0.2 s and adds inGameCoinCount to the saved total.
    /// </summary>
    public IEnumerator MakeCoin()
    {
        // buttonState is Touch for the whole animation and returns to NotTouch after the coins are
        // credited.
        UI_Game.instance.buttonState = Enum.BUTTON.Touch;
        // This local count shadows the field; it only paces the coin sound, which plays on every
        // tenth coin.
        int count = 0;
        foreach(Transform t in coins.transform)
        {
            t.GetComponent<RectTransform>().anchoredPosition = new Vector2(Random.Range(-530, 530), Random.Range(-910, 910));
            t.gameObject.SetActive(true);
            count++;

            if (count % 10 == 0)
            {
                C_Sound.instance.PlayCoin();
            }
            yield return coinTime;
        }
        foreach(Transform t in coins.transform)
        {
            t.DOMove(coin.position, 0.2f).OnComplete(() => t.gameObject.SetActive(false));
        }


        yield return new WaitForSeconds(0.1f);
        C_Data.instance.Coin += instance.inGameCoinCount;
        UI_Game.instance.buttonState = Enum.BUTTON.NotTouch;
    }
}
