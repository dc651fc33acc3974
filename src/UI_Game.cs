/*
 * Drives the in-game HUD as a scene singleton. It covers the coin, score and HP displays, the
 * mode-change fades and hit flashes, the pause, credit and game-over popups, and the tutorial
 * overlays. Start fills the tutorial tables, syncs labels and toggle sprites with C_Data, and
 * launches two endless coroutines: one rotates the ring animations and background, the other
 * handles Escape. Button handlers share buttonState as a guard, play the click sound, act, then
 * release the guard. Pausing sets Time.timeScale to 0, and resume, home, retry and the game-over
 * Escape path set it back to 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Game : MonoBehaviour {
    #region FIELD
    /// <summary>
    /// Set in Awake so other scripts, such as the C_Data.Coin setter, can reach the HUD.
    /// </summary>
    public static UI_Game instance;
    /// <summary>
    /// Guard shared by every B_ handler. Each handler sets it and clears it within its own call, so
    /// it blocks re-entry only during that call.
    /// </summary>
    public Enum.BUTTON buttonState = Enum.BUTTON.NotTouch;

    [Header("点数")]
    public TextMeshScript timeText;
    [Header("金币")]
    public Text coinText;
    [Header("无敌特效")]
    public Text plusCoin;
    [Header("游戏结束UI")]
    public GameObject gameOverPopup;
    [Header("暂停UI")]
    public GameObject pausePopup;
    [Header("洞口动画")]
    public GameObject holeAni;
    [Header("右侧动画")]
    public GameObject outSideAni;
    [Header("左侧动画")]
    public GameObject outSideFeverAni;
    [Header("声音开关")]
    public Image sound;
    [Header("音乐开关")]
    public Image music;
    [Header("开关")]
    public Sprite onSprite;
    [Header("闭关")]
    public Sprite offSprite;
    [Header("受伤动画")]
    public Sprite[] attackedSprite;
    [Header("无敌爆炸")]
    public GameObject bombEffect;
    [Header("滑块")]
    public SpriteRenderer i_avoid;
    [Header("滑块")]
    public SpriteRenderer i_shooting;
    [Header("生命条")]
    public Image hpbar;
    [Header("Bacground受伤动画")]
    public GameObject[] background;
    [Header("Background受伤动画")]
    public SpriteRenderer[] backgroundSpriteRenderer;
    [Header("Timer UI")]
    public Image logtitle;

    [Header("碰到洞口判定")]
    public Collider2D holeCollider;

    [Header("GG大礼包弹窗")]
    public GameObject creditPopup;
    [Header("游戏结束WhiteHole特效")]
    public GameObject gameOverEffect;
    [Header("游戏结束燃气特效")]
    public GameObject off;
    [Header("游戏结束粒子特效")]
    public GameObject gameOverParticle1;
    [Header("游戏结束粒子特效")]
    public GameObject gameOverParticle2;
    [Header("游戏结束获得宝箱数量")]
    public Text gameOverCoin;
    [Header("游戏结束获得点数")]
    public Text gameOverScore;
    [Header("游戏结束获得最高分")]
    public Text gameOverBestScore;
    [Header("倍数特效")]
    public GameObject mark;
    [Header("链锁反应")]
    public Text chain;
    [Header("泼溅反应")]
    public Text splash;
    [Header("带路染敌人")]
    public Text guide;
    [Header("击退敌人")]
    public Text canon;

    [Header("奖励获取buttonUI")]
    public GameObject ShowAdButton;
    [Header("奖励获取Text")]
    public GameObject adButtonText;
    [Header("奖励获取Sprite")]
    public GameObject doubleText;
    #endregion

    #region Tutorial
    [Header("教程移动UI")]
    public GameObject tutorialCircle;
    public GameObject tutorialLine;
    public GameObject tutorialText;

    [Header("教程躲避物体UI")]
    public GameObject tutorialCircle2;
    public GameObject tutorialLine2;
    public GameObject tutorialText2;

    public TextMesh tutorialTextMesh;
    public TextMesh tutorialTextMesh2;

    /// <summary>
    /// Eight tutorial steps, indexed alike across these arrays. InitTutorialPosition overwrites
    /// only a few slots; slots it does not write keep the inspector values.
    /// </summary>
    public Vector3[] tutorialCircle_Position = new Vector3[8];
    public Vector3[] tutorialLine_Position = new Vector3[8];
    public Vector3[] tutorialText_Position = new Vector3[8];
    public Vector3[] tutorialCircle_Scale = new Vector3[8];
    public string[] tutorialText_text = new string[8];
    public GameObject tutorialPopup;
    #endregion

    WaitForSecondsRealtime ws = new WaitForSecondsRealtime(0.1f);
    [Header("背景UI")]
    public GameObject imageBG;

    #region UNITY_FUNC
    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Start runs after the Awake of objects in the loaded scene, so the instance references used
    /// here and in both coroutines are set once those objects are in the scene.
    /// </summary>
    void Start() {
        InitTutorialPosition();

        UpdateCoinText();
        InitSoundSprite();
        InitMusicSprite();

        StartCoroutine(animationRotate());
        StartCoroutine(Updates());
    }

    /// <summary>
    /// Polls Escape every frame and handles a press once, however long the key is held. After it
    /// waits 0.1 s of real time, which also passes while the pause sets the time scale to 0.
    /// </summary>
    IEnumerator Updates() {
        while (true) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                C_Sound.instance.PlayButton();
                // Popups are checked innermost first: credit, then pause, then game over. Escape
                // opens the pause popup and freezes time only when none is open and the Tutorial
                // flag is false.
                if (creditPopup.activeSelf) {
                    creditPopup.SetActive(false);
                }
                else if (pausePopup.activeSelf) {
                    pausePopup.SetActive(false);
                    Time.timeScale = 1;
                }
                else if (gameOverPopup.activeSelf) {
                    // Time.timeScale is static and survives scene loads, so resetting it to 1
                    // keeps the lobby from starting frozen.
                    C_Scene.instance.GoToLobbyScene();
                    Time.timeScale = 1;
                }
                else if (!C_Data.instance.Tutorial) {
                    Time.timeScale = 0;
                    pausePopup.SetActive(true);
                }
                // ws is reused so each press does not allocate a new WaitForSecondsRealtime.
                yield return ws;
            }
            else {

                // No press this frame, so check again on the next one.
                yield return null;
            }
        }
    }
    #endregion

    #region INIT
    /// <summary>
    /// Hard-coded world positions and scales for tutorial steps 0, 3 and 6, plus label text for all
    /// eight steps. Each index is the step number shared by the arrays.
    /// </summary>
    void InitTutorialPosition() {
        tutorialCircle_Position[0] = new Vector3(0, -8.97f, 0);
        tutorialLine_Position[0] = new Vector3(2.52f, -7.96f, 0);
        tutorialText_Position[0] = new Vector3(3.6f, -7.4f, 0);
        tutorialCircle_Scale[0] = new Vector3(2.6f, 2.6f, 1f);

        tutorialLine_Position[3] = new Vector3(3.704f, 6.454f, 0);
        tutorialText_Position[3] = new Vector3(4.486f, 7.057f, 0);

        tutorialCircle_Position[6] = new Vector3(0, 0, 0);
        tutorialCircle_Scale[6] = new Vector3(2f, 2f, 1f);
        tutorialLine_Position[6] = new Vector3(1.707f, 1.057f, 0);
        tutorialText_Position[6] = new Vector3(2.71f, 1.53f, 0);

        tutorialText_text[0] = "转动控制器";
        tutorialText_text[1] = "避开\n红色敌人";
        tutorialText_text[2] = "获得\n道具";
        tutorialText_text[3] = "防御模式\n计时器";
        tutorialText_text[4] = "道具能够\n帮到你";
        tutorialText_text[5] = "击杀\n蓝色敌人";
        tutorialText_text[6] = "命中 = 积分";
        tutorialText_text[7] = "你的生命";
    }

    /// <summary>
    /// Starts an endless 1 s yoyo scale pulse on the shooting ring. Each frame it then rotates the
    /// ring for the current mode (outSideAni in SHOOTING, outSideFeverAni otherwise) and the
    /// background at Value.UNIT_ROTATE_SPEED degrees per second. It uses deltaTime, so the rotation
    /// stops while timeScale is 0.
    /// </summary>
    IEnumerator animationRotate() {
        outSideAni.transform.DOScale(new Vector3(1.3f, 1.3f, 0), 1f).SetLoops(-1, LoopType.Yoyo);

        while (true) {
            if (C_Game.instance.gameEnum == Enum.GAME.SHOOTING) {
                outSideAni.transform.Rotate(Vector3.forward * Time.deltaTime * Value.UNIT_ROTATE_SPEED);
            }
            else {
                outSideFeverAni.transform.Rotate(Vector3.forward * Time.deltaTime * Value.UNIT_ROTATE_SPEED);
            }
            imageBG.transform.Rotate(Vector3.forward * Time.deltaTime * Value.UNIT_ROTATE_SPEED);

            yield return null;
        }
    }
    #endregion

    #region UI
    /// <summary>
    /// Kills any running fade so rapid pickups restart the effect. Alpha is forced to 0, faded to 1
    /// over 0.1 s, then back to 0 over 0.1 s. Example: a coin value of 5 shows "+5" for about 0.2
    /// s.
    /// </summary>
    public void UpdatePlusCoinText(int coin) {
        plusCoin.DOKill();

        plusCoin.color = new Color(plusCoin.color.r, plusCoin.color.g, plusCoin.color.b, 0);

        plusCoin.DOFade(1f, 0.1f).OnComplete(
            () => {
                plusCoin.DOFade(0f, 0.1f);
            }
            );
        plusCoin.text = "+" + coin;
    }

    /// <summary>
    /// Mirror image of UpdateGoAvoidColor. Both crossfade the two SpriteRenderers over 0.8 s and
    /// leave only the ring for the new mode active.
    /// </summary>
    public void UpdateGoShootingColor() {
        i_avoid.DOFade(0f, 0.8f);
        i_shooting.DOFade(1f, 0.8f);

        outSideFeverAni.SetActive(false);
        outSideAni.SetActive(true);
    }

    public void UpdateGoAvoidColor() {
        i_avoid.DOFade(1f, 0.8f);
        i_shooting.DOFade(0f, 0.8f);

        outSideFeverAni.SetActive(true);
        outSideAni.SetActive(false);
    }

    public void UpdateCoinText() {
        coinText.text = C_Data.instance.Coin.ToString();
    }

    public void UpdateEnemyCountText() {
        timeText.SetText(C_Game.instance.Count.ToString());
    }

    /// <summary>
    /// Maps time onto a fill of time / 10, so 10 is a full bar. Example: 4 tweens the fill to 0.4
    /// over 0.3 s. Image.fillAmount clamps the result to the range 0 to 1.
    /// </summary>
    public void UpdateHpBar(float time) {
        hpbar.DOFillAmount(time / 10f, 0.3f);
    }

    /// <summary>
    /// Flashes the bar and every background renderer red for 0.1 s, then tweens them to white
    /// whatever colour they had before. Each lambda captures its own sr, so each renderer restores
    /// itself.
    /// </summary>
    public void HpBarColliderEffect() {
        hpbar.DOColor(Color.red, 0.1f).OnComplete(()=> hpbar.DOColor(Color.white, 0.1f));

        foreach (SpriteRenderer sr in backgroundSpriteRenderer) {
            sr.DOColor(Color.red, 0.1f).OnComplete(()=> sr.DOColor(Color.white, 0.1f));
        }
    }
    #endregion

    #region BUTTON
    /// <summary>
    /// Restores timeScale before loading, so a paused game does not carry a scale of 0 into the
    /// lobby. It also zeroes the run's coin tally.
    /// </summary>
    public void B_HOME() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            Time.timeScale = 1;
            C_Game.instance.inGameCoinCount = 0;

            C_Scene.instance.GoToLobbyScene();

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_RETRY() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            Time.timeScale = 1;
            C_Scene.instance.GoToSelectScene();

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    /// <summary>
    /// Pause and resume are paired: one freezes time and shows the popup, the other restores a
    /// scale of 1 and hides it.
    /// </summary>
    public void B_PAUSE() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            Time.timeScale = 0;
            pausePopup.SetActive(true);

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_RESUME() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            Time.timeScale = 1;
            pausePopup.SetActive(false);

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    /// <summary>
    /// Toggles the flag through the C_Data setter, which saves it, then redraws the sprite from the
    /// new value.
    /// </summary>
    public void B_SOUND() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            C_Data.instance.Sound = !C_Data.instance.Sound;
            InitSoundSprite();

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    /// <summary>
    /// Same pattern as B_SOUND. Turning music off through the setter also stops the playing music.
    /// </summary>
    public void B_MUSIC() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            C_Data.instance.Music = !C_Data.instance.Music;
            InitMusicSprite();

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_LEADERBOARD() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            C_GPGS.instance.ShowLeaderBoard();

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_ACHIVEMENT() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            C_GPGS.instance.ShowAchievement();

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    /// <summary>
    /// Opens the Android store page built from Value.MARKET_ANDROID_ID.
    /// </summary>
    public void B_RATEUS() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            Application.OpenURL("market://details?id=" + Value.MARKET_ANDROID_ID);

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_CREDIT() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            creditPopup.SetActive(true);

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void B_CREDIT_CLOSE() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            creditPopup.SetActive(false);

            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    /// <summary>
    /// Stops music before the rewarded video starts. It then hides the ad button, its text and the
    /// double marker, so the button cannot be pressed again until something re-enables them.
    /// </summary>
    public void B_AD() {
        if (buttonState == Enum.BUTTON.NotTouch) {
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;

            C_Sound.instance.StopMusic();
            C_AD.instance.ShowRewardedVideo();

            instance.ShowAdButton.SetActive(false);
            instance.adButtonText.SetActive(false);
            instance.doubleText.SetActive(false);

            buttonState = Enum.BUTTON.NotTouch;
        }
    }
    #endregion

    #region SPRITE
    void InitSoundSprite() {
        sound.sprite = C_Data.instance.Sound ? onSprite : offSprite;
    }

    void InitMusicSprite() {
        music.sprite = C_Data.instance.Music ? onSprite : offSprite;
    }
    #endregion

    #region SPAWN
    /// <summary>
    /// Picks a random hit sprite and tints it pure red. It keeps only the x and y parts of a random
    /// rotation, setting z and w to 0, before showing holeAni.
    /// </summary>
    public void InitHoleAnimation() {
        SpriteRenderer sr = holeAni.GetComponent<SpriteRenderer>();

        sr.color = new Color32(255, 0, 0, 255);
        sr.sprite = attackedSprite[Random.Range(0, attackedSprite.Length)];
        holeAni.transform.rotation = Random.rotation;
        holeAni.transform.rotation = new Quaternion(holeAni.transform.rotation.x, holeAni.transform.rotation.y, 0f, 0f);

        holeAni.SetActive(true);
    }

    /// <summary>
    /// Same steps as InitHoleAnimation, with the sprite and colour set in the other order.
    /// </summary>
    public void InitEnemyColliderUnit() {
        SpriteRenderer sr = holeAni.GetComponent<SpriteRenderer>();

        sr.sprite = attackedSprite[Random.Range(0, attackedSprite.Length)];
        sr.color = new Color32(255, 0, 0, 255);
        holeAni.transform.rotation = Random.rotation;
        holeAni.transform.rotation = new Quaternion(holeAni.transform.rotation.x, holeAni.transform.rotation.y, 0f, 0f);

        holeAni.SetActive(true);
    }
    #endregion

    #region GAMEOVER
    /// <summary>
    /// Fills the game-over texts from the run's score, the saved best and the coins gathered.
    /// BestCount must already hold any new record for it to show here.
    /// </summary>
    public void InitGameOver() {
        gameOverScore.text = C_Game.instance.Count.ToString();
        gameOverBestScore.text = C_Data.instance.BestCount.ToString();
        gameOverCoin.text = C_Game.instance.inGameCoinCount.ToString();

    }
    #endregion

    #region TUTORIAL_
    /// <summary>
    /// This pair and the second pair below show or hide the three objects of each tutorial overlay
    /// together.
    /// </summary>
    public void TutorialObjectDeActive() {
        tutorialCircle.SetActive(false);
        tutorialLine.SetActive(false);
        tutorialText.SetActive(false);
    }

    public void TutorialObjectActive() {
        tutorialCircle.SetActive(true);
        tutorialLine.SetActive(true);
        tutorialText.SetActive(true);
    }

    public void TutorialObjectActive2() {
        tutorialCircle2.SetActive(true);
        tutorialLine2.SetActive(true);
        tutorialText2.SetActive(true);
    }

    public void TutorialObjectDeActive2() {
        tutorialCircle2.SetActive(false);
        tutorialLine2.SetActive(false);
        tutorialText2.SetActive(false);
    }
    #endregion
    #region TUTORIAL_BUTTON

    /// <summary>
    /// Read every frame by the single RotateUnit coroutine. Pressing the other button reverses
    /// direction without starting a second coroutine.
    /// </summary>
    bool right = false;

    public void B_LEFT() {
        right = false;
        if (rotateUnit == null) {
            rotateUnit = StartCoroutine(RotateUnit());
        }
    }

    /// <summary>
    /// Null until the first left or right press. Nothing here stops or clears it, so rotation
    /// continues from then on.
    /// </summary>
    Coroutine rotateUnit;

    /// <summary>
    /// Turns the centre object at 50 degrees per second of scaled time: positive z for left,
    /// negative z for right.
    /// </summary>
    IEnumerator RotateUnit() {
        while (true) {
            if (right) {
                C_Game.instance.centerObject.transform.Rotate(Vector3.forward * Time.deltaTime * 0.5f * -100f);
            }
            else {
                C_Game.instance.centerObject.transform.Rotate(Vector3.forward * Time.deltaTime * 0.5f * 100f);
            }
            yield return null;
        }
    }

    public void B_RIGHT() {
        right = true;
        if (rotateUnit == null) {
            rotateUnit = StartCoroutine(RotateUnit());
        }
    }
    #endregion
}
