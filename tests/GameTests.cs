/*
 * Plays whole runs of the game scene through the GameTest harness. Each test starts the program
 * with saved values, opens the game through the lobby and select screens, then steps frames and
 * moves pooled objects by hand to force pickups, kills and escapes from the hole. The helpers find
 * the first object that has been sent out from the centre, wait for the shooting phase, or keep
 * dragging the unit toward the outermost enemy. Assertions read the shared singletons (C_Game,
 * UI_Game, C_Data, C_Sound) and the runtime log, so the tests run one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    static C_Game G => C_Game.instance;
    static UI_Game UI => UI_Game.instance;

    /// <summary>
    /// Adds "教程=0" to the saved pairs, which skips the tutorial; only TheTutorialLeadsTheFirstRun
    /// calls Start and OpenGame directly so that the tutorial runs.
    /// </summary>
    void StartRun(params string[] saved)
    {
        Start(saved.Append("教程=0").ToArray());
        OpenGame();
    }

    /// <summary>
    /// Returns the first active object more than 0.5 from the origin. Pooled objects are sent out
    /// from the centre, so one still sitting there is treated as not yet in play.
    /// </summary>
    static GameObject Active(System.Collections.Generic.List<GameObject> list) => list.FirstOrDefault(g => g.activeSelf && g.transform.position.magnitude > 0.5f);

    // An item touching the unit becomes a sub-unit.
    static void PickUpItems(int n)
    {
        // Each pass waits up to 2 s (120 frames) for an item, puts it on the unit, then steps one
        // frame so that the contact is handled before the next item is taken.
        for (int i = 0; i < n; i++)
        {
            Assert.True(Until(() => Active(G.itemList) != null, 2));
            var item = Active(G.itemList);
            item.transform.position = G.unit.transform.position;
            Runtime.Step();
        }
    }

    /// <summary>
    /// Allows 660 frames, more than the avoid countdown, which starts near 10 s.
    /// </summary>
    static void ToShooting() => Assert.True(Until(() => G.gameEnum == Enum.GAME.SHOOTING, 11));

    // Turns the unit to the enemy farthest out, as a player would, until the condition holds.
    static bool AimUntil(System.Func<bool> condition, float seconds)
    {
        // Runs for at most seconds × 60 frames. Each frame it takes the active enemy with the
        // largest distance from the origin (ascending order, then the last one) and drags toward
        // it. The invariant format keeps a dot as the decimal mark whatever the culture is.
        for (int i = 0; i < seconds * 60 && !condition(); i++)
        {
            var enemy = G.enemyList.Where(e => e.activeSelf).OrderBy(e => e.transform.position.magnitude).LastOrDefault();
            if (enemy != null) Do(System.FormattableString.Invariant($"drag {enemy.transform.position.x} {enemy.transform.position.y}"));
            Runtime.Step();
        }
        return condition();
    }

    static void EnemyLeavesTheHole(float scale = 0)
    {
        // Does nothing when no enemy comes out within 5 s, so a caller checks the effect instead
        // of this call.
        if (!Until(() => Active(G.enemyList) != null, 5)) return;
        var enemy = Active(G.enemyList);
        // A positive scale makes the enemy bigger before it escapes. Scale 3 breaks three
        // sub-units, against one at normal size.
        if (scale > 0) enemy.transform.localScale = new Vector3(scale, scale, 1);
        // y = -9 is well beyond the orbit radius of 5.4.
        enemy.transform.position = new Vector3(0, -9, 0);
        Runtime.Step();
    }

    static void ToGameOver()
    {
        // With no sub-units picked up, a single escape ends the game.
        ToShooting();
        EnemyLeavesTheHole();
        Assert.True(Until(() => UI.gameOverPopup.activeSelf, 2));
    }

    [Fact]
    public void TheAvoidPhaseCountsDownWhileRedEnemiesComeOut()
    {
        StartRun();
        Assert.Equal(Enum.GAME.AVOID, G.gameEnum);
        Assert.True(Logged("[ad] banner shown"));
        Do("wait 1");
        // Time starts near 10 and counts down, so it is about 9 after one second. The HP bar shows
        // Time / 10, which gives 0.9.
        Assert.InRange(G.Time, 8.9f, 9.1f);
        Assert.Equal(0.9f, UI.hpbar.fillAmount, 1);
        var enemy = Active(G.enemyList);
        Assert.Equal("red", enemy.GetComponent<NormalEnemy>().body.GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(Active(G.itemList));

        Do("drag 1 0");
        // "drag 1 0" puts the unit at angle 0 on the orbit, which is (5.4, 0, 0).
        Assert.Equal(Orbit(0), G.unit.transform.position);

        float time = G.Time;
        enemy.transform.position = G.unit.transform.position;
        Runtime.Step();
        Assert.True(PutAway(enemy));
        // Touching a red enemy costs 0.8 s on top of one frame of normal countdown. For example,
        // 9.0 becomes 9.0 - 0.8 - FrameTime.
        Assert.Equal(time - 0.8f - Runtime.FrameTime, G.Time, 3);

        var other = Active(G.enemyList);
        // y = -6.8 lies past the orbit, so the enemy is put away there as well.
        other.transform.position = new Vector3(0, -6.8f, 0);
        Runtime.Step();
        Assert.True(PutAway(other));
    }

    // Put away, or already sent out again from the centre by its pool.
    static bool PutAway(GameObject g) => !g.activeSelf || g.transform.position.magnitude < 1;

    /// <summary>
    /// Rotates (0, 5.4) by degrees - 90 about z. For example, 0 gives (5.4, 0) and 90 gives (0,
    /// 5.4).
    /// </summary>
    static Vector3 Orbit(float degrees) => Quaternion.Euler(0, 0, degrees - 90) * new Vector3(0, 5.4f, 0);

    [Fact]
    public void ItemsBecomeSubUnitsOrBurstAtTheHolesEdge()
    {
        StartRun();
        PickUpItems(1);
        // Strips "(Clone)" from the name and finds the HUD counter for that kind. NOCKBACK is
        // counted on the canon text.
        var kind = G.equipItemList[0].name.Replace("(Clone)", "");
        var counter = new[] { UI.chain, UI.splash, UI.guide, UI.canon }[new[] { "CHAIN", "SPLASH", "GUIDE", "NOCKBACK" }.ToList().IndexOf(kind)];
        Assert.Equal("x1", counter.text);
        // The sub-unit's first child sits on the orbit, 5.4 from the centre.
        Assert.Equal(5.4f, ((Vector2)G.equipItemList[0].transform.GetChild(0).position).magnitude, 2);

        Assert.True(Until(() => Active(G.itemList) != null, 2));
        var item = Active(G.itemList);
        // An item pushed to y = -7, outside the orbit, bursts. It is deactivated and shows a
        // particle, and it does not join the equipped list.
        item.transform.position = new Vector3(0, -7, 0);
        Runtime.Step();
        Assert.False(item.activeSelf);
        Assert.Contains(C_Particle.instance.itemParticlePool.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Assert.Single(G.equipItemList);
    }

    [Fact]
    public void TheShootingPhaseKillsBlueEnemiesForCoinsAndTime()
    {
        StartRun();
        PickUpItems(3);
        ToShooting();
        Assert.Equal(1, G.Stage);
        Do("wait 2");
        Assert.Contains(BulletPools.instance.normalPool.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        var sub = G.equipItemList[0].name.StartsWith("CHAIN") ? BulletPools.instance.chainPool : G.equipItemList[0].name.StartsWith("SPLASH") ? BulletPools.instance.splashPool
            : G.equipItemList[0].name.StartsWith("GUIDE") ? BulletPools.instance.guidPool : BulletPools.instance.knockbackPool;
        Assert.Contains(sub.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
        Assert.Equal("blue", Active(G.enemyList).GetComponent<NormalEnemy>().body.GetComponent<SpriteRenderer>().sprite.name);

        // Starting from 99, the next kill makes 100 and unlocks the enemy100 achievement.
        C_Data.instance.EnemyCount = 99;
        Assert.True(AimUntil(() => C_Data.instance.Coin > 100, 10));
        // A first run starts with 100 coins, and a stage-1 kill of normal size pays 3, which gives
        // 103.
        Assert.Equal(103, (int)C_Data.instance.Coin);
        Assert.Equal("+3", UI.plusCoin.text);
        Assert.Equal(100, (int)C_Data.instance.EnemyCount);
        Assert.True(Logged("achievement unlocked whiteHole_enemy100"));
        // A kill sets Time to killEnemyUpTime. After kills no inactive enemy is left in enemyList.
        Assert.Equal(G.killEnemyUpTime, G.Time, 3);
        Assert.DoesNotContain(G.enemyList, e => !e.activeSelf);

        // Setting Time to 10 ends the shooting phase within a second and takes back every normal
        // bullet.
        G.Time = 10;
        Do("wait 1");
        Assert.Equal(Enum.GAME.AVOID, G.gameEnum);
        Assert.DoesNotContain(BulletPools.instance.normalPool.transform.Cast<Transform>(), t => t.gameObject.activeSelf);
    }

    /// <summary>
    /// Pay per stage is 3 at size 1 and 13 at size 3, doubled with CoinDouble. For example, on
    /// stage 2 with CoinDouble at size 3, the coins are 100 + 2 × 26 = 152, while inGameCoinCount
    /// holds only the 52 earned.
    /// </summary>
    [Theory]
    [InlineData(false, 1, 3)]
    [InlineData(false, 3, 13)]
    [InlineData(true, 1, 6)]
    [InlineData(true, 3, 26)]
    public void AKillPaysByStageSizeAndDoubleCoins(bool coinDouble, float size, int perStage)
    {
        StartRun("CoinDouble=" + (coinDouble ? 1 : 0));
        ToShooting();
        G.Stage = 2;
        Assert.True(Until(() => Active(G.enemyList) != null, 5));
        var enemy = Active(G.enemyList);
        enemy.transform.localScale = new Vector3(size, size, 1);
        // 1000 damage is sent straight to the enemy, without bullets, so the payout is the only
        // change to the coins.
        enemy.GetComponent<IEnemy>().OnCollisionBullet(1000);
        Assert.Equal(100 + 2 * perStage, (int)C_Data.instance.Coin);
        Assert.Equal(2 * perStage, G.inGameCoinCount);
    }

    [Fact]
    public void HitsOnTheTargetScoreAndChangeThePattern()
    {
        StartRun();
        PickUpItems(3);
        ToShooting();
        // Count is the score, and the HUD time text shows it.
        Assert.True(Until(() => G.Count > 0, 3));
        Assert.Equal(G.Count.ToString(), UI.timeText.myTextMesh.text);

        // Once a hit pushes Count past 250, pattern time begins. The mark shows, the music pauses
        // and the time text is hidden.
        G.Count = 250;
        Assert.True(Until(() => G.Count > 250, 2));
        Assert.True(G.patternTime && UI.mark.activeSelf);
        Assert.True(C_Sound.instance.musicSource.isPaused);
        Assert.False(UI.timeText.gameObject.activeSelf);

        // Crossing 1000 unlocks the score1000 achievement.
        G.Count = 1000;
        Assert.True(Until(() => G.Count > 1000, 2));
        Assert.True(Logged("achievement unlocked whiteHole_score1000"));
    }

    [Fact]
    public void EnemiesLeavingTheHoleBreakSubUnitsThenEndTheGame()
    {
        // BestCount=0 makes sure this run's Count becomes the new best.
        StartRun("BestCount=0");
        PickUpItems(4);
        ToShooting();
        int equipped = G.equipItemList.Count;
        EnemyLeavesTheHole(3);
        Do("wait 0.4");
        Assert.Equal(equipped - 3, G.equipItemList.Count);
        equipped = G.equipItemList.Count;
        EnemyLeavesTheHole();
        Do("wait 0.4");
        Assert.Equal(equipped - 1, G.equipItemList.Count);
        // Keeps sending enemies out, up to 20 more times, until the game-over popup appears.
        for (int i = 0; i < 20 && !UI.gameOverPopup.activeSelf; i++) { EnemyLeavesTheHole(); Do("wait 0.4"); }
        Assert.True(UI.gameOverPopup.activeSelf);
        Assert.Empty(G.equipItemList);
        Assert.Equal("x0", UI.chain.text);
        Assert.Equal("x0", UI.canon.text);
        Assert.Equal("x0", UI.guide.text);
        Assert.Equal("x0", UI.splash.text);

        Assert.True(G.Count > 0);
        // The new best is kept in C_Data and saved under PlayerPrefs "BestCount".
        Assert.Equal(G.Count, C_Data.instance.BestCount);
        Assert.Equal(G.Count, UnityEngine.PlayerPrefs.GetInt("BestCount"));
        Assert.True(Logged($"[games] score {G.Count} submitted to topScore") && Logged("[ad] banner hidden") && Logged("[ad] interstitial shown"));
        Assert.Equal(G.Count.ToString(), UI.gameOverScore.text);
        Assert.Equal(G.Count.ToString(), UI.gameOverBestScore.text);
    }

    [Fact]
    public void AnEnemyThatLeftTheOrbitComesBackWhole()
    {
        StartRun();
        Assert.True(Until(() => Active(G.enemyList) != null, 5));
        var enemy = Active(G.enemyList);
        // In the avoid phase an escaping enemy is deactivated, comes back within 15 frames, and
        // then stays fully opaque for the next 0.4 s. That is why Until is expected to time out
        // there.
        enemy.transform.position = new Vector3(0, -9, 0);
        Runtime.Step();
        Assert.False(enemy.activeSelf);
        Assert.True(Until(() => enemy.activeSelf, 0.25f));
        var body = enemy.GetComponent<NormalEnemy>().body.GetComponent<SpriteRenderer>();
        Assert.False(Until(() => !enemy.activeSelf || body.color.a < 1, 0.4f));
    }

    // Without a free enemy the spawner waits a frame, in the avoid and the shooting phase.
    [Fact]
    public async System.Threading.Tasks.Task TheSpawnerWaitsWhileEveryPooledEnemyIsOut()
    {
        // Turns off auto-resize and activates every pooled enemy, so the spawner finds no free
        // one.
        static void UseUpThePools()
        {
            foreach (var pool in EnemyPool.instance.enemyPool)
            {
                pool.autoResize = false;
                foreach (Transform t in pool.transform) t.gameObject.SetActive(true);
            }
        }
        StartRun();
        UseUpThePools();
        // Runs on a worker task so that a spawner stuck in a loop shows up as the 30 s delay
        // winning WhenAny. Awaiting run afterwards also rethrows any assertion that failed inside
        // it.
        var run = System.Threading.Tasks.Task.Run(() => { ToShooting(); UseUpThePools(); Do("wait 2"); });
        Assert.Same(run, await System.Threading.Tasks.Task.WhenAny(run, System.Threading.Tasks.Task.Delay(30000)));
        await run;
        Assert.Equal(Enum.GAME.SHOOTING, G.gameEnum);
    }

    [Theory]
    [InlineData(false, 12)]
    [InlineData(true, 0)]
    public void TheRewardedVideoCreditsTheRunsCoinsAgain(bool closedEarly, int credited)
    {
        StartRun();
        ToGameOver();
        // 12 coins are set as this run's earnings. A watched video credits them again, and a video
        // closed early credits nothing; either way the ad button is hidden.
        G.inGameCoinCount = 12;
        int coins = C_Data.instance.Coin;
        IronSource.Agent.closesVideoEarly = closedEarly;
        Do("tap UI_Game.B_AD", "wait 1");
        Assert.True(Logged(closedEarly ? "[ad] rewarded video closed early" : "[ad] rewarded video watched"));
        Assert.Equal(coins + credited, (int)C_Data.instance.Coin);
        Assert.False(UI.ShowAdButton.activeSelf);
    }

    [Theory]
    [InlineData("tap UI_Game.B_HOME", Enum.SCENE.LOBBY)]
    [InlineData("tap UI_Game.B_RETRY", Enum.SCENE.SELECT)]
    [InlineData("key escape", Enum.SCENE.LOBBY)]
    public void AfterTheGameThePlayerLeaves(string command, Enum.SCENE scene)
    {
        StartRun();
        ToGameOver();
        Do(command, "wait 0.3");
        Assert.Equal(scene, C_Scene.instance.scene);
        // Leaving the game scene clears C_Game.instance.
        Assert.True(C_Game.instance == null);
    }

    [Fact]
    public void PauseAndTheHudButtons()
    {
        StartRun();
        Do("tap UI_Game.B_PAUSE");
        // Pausing sets the time scale to 0, so Time does not move during the following second.
        Assert.Equal(0, Time.timeScale);
        Assert.True(UI.pausePopup.activeSelf);
        float time = G.Time;
        Do("wait 1");
        Assert.Equal(time, G.Time);
        Do("key escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(UI.pausePopup.activeSelf);
        // Escape opens the pause and B_RESUME closes it, which puts the time scale back to 1.
        Do("wait 0.2", "key escape", "tap UI_Game.B_RESUME");
        Assert.Equal(1, Time.timeScale);
        // Escape closes the pause that it opened, while the time scale is 0.
        Do("wait 0.2", "key escape", "wait 0.2", "key escape");
        Assert.False(UI.pausePopup.activeSelf);
        Assert.Equal(1, Time.timeScale);

        Do("tap UI_Game.B_SOUND", "tap UI_Game.B_MUSIC");
        // The sound and music buttons turn both off, and the music source stops playing.
        Assert.Equal("offSprite", UI.sound.sprite.name);
        Assert.False(C_Data.instance.Music || C_Sound.instance.musicSource.isPlaying);
        Do("tap UI_Game.B_CREDIT");
        Assert.True(UI.creditPopup.activeSelf);
        // A held Escape closes the credit and does not go on to open the pause.
        Do("wait 0.2", "key escape 0.15");
        Assert.False(UI.creditPopup.activeSelf || UI.pausePopup.activeSelf);
        // The rate, leaderboard and achievement buttons only write log lines, which are checked
        // below.
        Do("tap UI_Game.B_CREDIT", "tap UI_Game.B_CREDIT_CLOSE", "tap UI_Game.B_RATEUS", "tap UI_Game.B_LEADERBOARD", "tap UI_Game.B_ACHIVEMENT");
        Assert.False(UI.creditPopup.activeSelf);
        Assert.True(Logged("[open] market://details?id=") && Logged("[games] leaderboards") && Logged("[games] achievements"));
    }

    [Fact]
    public void TheTutorialLeadsTheFirstRun()
    {
        // Start with no pairs keeps the tutorial flag at its first-run value, which is on.
        Start();
        OpenGame();
        Assert.True(UI.tutorialPopup.activeSelf && UI.tutorialCircle.activeSelf);
        Assert.Equal(new Vector3(0, -8.97f, 0), UI.tutorialCircle.transform.position);

        // A touch followed by 1.1 s moves on from the popup to the two marked circles and their
        // texts.
        Do("touch 0 1", "wait 1.1");
        Assert.False(UI.tutorialPopup.activeSelf);
        Assert.True(UI.tutorialCircle.activeSelf && UI.tutorialCircle2.activeSelf);
        Assert.Equal("避开\n红色敌人", UI.tutorialTextMesh.text);
        Assert.Equal("获得\n道具", UI.tutorialTextMesh2.text);

        var item = Active(G.itemList) ?? G.itemList[0];
        Do("touch 0 1");
        // Rotates the centre by the item's angle minus 90, matching Orbit, so that the unit turns
        // to face the item.
        G.centerObject.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(item.transform.position.y, item.transform.position.x) * Mathf.Rad2Deg - 90);
        Assert.True(Until(() => G.tutorialCount == 2, 4));
        Assert.Single(G.equipItemList);

        ToShooting();
        Assert.True(Until(() => G.tutorialCount == 3, 2));
        Assert.True(UI.tutorialCircle.activeSelf && UI.tutorialCircle2.activeSelf);
        Assert.Equal("击杀\n蓝色敌人", UI.tutorialTextMesh.text);
        var marked = UI.tutorialCircle.transform.parent.gameObject;
        // The enemy marked by tutorialCircle is its parent, and killing it advances tutorialCount
        // to 4.
        marked.GetComponent<IEnemy>().OnCollisionBullet(1000);
        Assert.Equal(4, G.tutorialCount);
        Assert.False(UI.tutorialCircle.activeSelf);

        // Ending the shooting phase finishes the tutorial, which clears the flag and its saved
        // value.
        G.Time = 10;
        Do("wait 1");
        Assert.False(C_Data.instance.Tutorial);
        Assert.False(UnityEngine.PlayerPrefs.GetInt("教程") == 1);

        float z = G.centerObject.transform.eulerAngles.z;
        Do("tap UI_Game.B_RIGHT", "wait 1");
        // Normalises the change in z into 0 to 360. A result of about 310 means one second of
        // B_RIGHT turned the centre about 50 degrees clockwise.
        Assert.InRange(((G.centerObject.transform.eulerAngles.z - z) % 360 + 360) % 360, 309, 311);
    }
}
