/*
 * Covers the select screen: upgrade rows built from saved levels, buying upgrades with coins, the
 * preview unit for each weapon shooting the select enemies, and the store list. Row gives an
 * upgrade row, and Attack reads the attack of a pool's first bullet. Tests reach the screen from
 * the lobby start button and check C_Data, C_Select and the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SelectTests : GameTest
{
    static Upgrade Row(int i) => C_Data.instance.upgrade.upgradeList[i];
    /// <summary>
    /// Reads only the first pooled bullet, taking it to stand for the whole pool.
    /// </summary>
    static float Attack(EZObjectPools.EZObjectPool pool) => pool.transform.GetChild(0).GetComponent<Bullet>().attack;

    [Fact]
    public void TheUpgradeListShowsSavedLevelsAndCosts()
    {
        // Saved levels Normal 3 and Chain 1. The rest stay at 0 and coins at the first-run 100.
        Start("Normal=3", "Chain=1");
        Do("tap UI_Lobby.B_GameStart", "wait 0.2");

        Assert.Equal(5, C_Select.instance.content.childCount);
        Assert.Equal("Normal", Row(0).T_NAME.text);
        Assert.StartsWith("Lv.3", Row(0).T_LV.text);
        Assert.EndsWith(":2", Row(0).T_LV.text);
        // Level 3 of Normal costs 650, shown at alpha 0.2, while Chain at level 1 costs 200.
        Assert.Equal("650", Row(0).T_COST.text);
        Assert.Equal(0.2f, Row(0).T_COST.color.a, 2);
        Assert.Equal("200", Row(1).T_COST.text);
        Assert.Equal(0f, Row(4).I_LINE.color.a);
        // Normal attack is 2 at level 3 and 1 at level 1, as the next test shows. Chain at level 1
        // and Knockback at level 0 are both 1.
        Assert.Equal(2f, Attack(BulletPools.instance.normalPool));
        Assert.Equal(1f, Attack(BulletPools.instance.chainPool));
        Assert.Equal(1f, Attack(BulletPools.instance.knockbackPool));
    }

    [Fact]
    public void BuyingAnUpgradeTakesItsCostAndSavesTheLevel()
    {
        Start();
        // The first Normal upgrade costs 50, so the coins go from 100 to 50.
        Do("tap UI_Lobby.B_GameStart", "wait 0.2", "tap Upgrade.B_Upgrade 0");
        Assert.Equal(50, (int)C_Data.instance.Coin);
        Assert.Equal("50", UI_Select.instance.coinText.text);
        Assert.Equal(1, Row(0).lv);
        Assert.Equal(1f, Attack(BulletPools.instance.normalPool));

        // Without enough coins nothing is taken and nothing rises; the weapon is shown anyway.
        Do("tap Upgrade.B_Upgrade 1");
        Assert.Equal(50, (int)C_Data.instance.Coin);
        Assert.Equal(0, Row(1).lv);
        Assert.Equal("CHAIN(Clone)", C_Select.instance.currentShowUnit.name);

        // After a restart the bought level is read back from the saved values.
        Start();
        Do("tap UI_Lobby.B_GameStart", "wait 0.2");
        Assert.Equal(1, Row(0).lv);
    }

    [Fact]
    public void LevelFiveUnlocksItsAchievementOnce()
    {
        // Two upgrades from level 4 pass level 5 and reach 6, yet the achievement is logged
        // exactly once.
        Start("Normal=4", "Coin=100000");
        Do("tap UI_Lobby.B_GameStart", "wait 0.2", "tap Upgrade.B_Upgrade 0", "tap Upgrade.B_Upgrade 0");
        Assert.Equal(6, Row(0).lv);
        Assert.Single(Runtime.log, l => l.Contains("achievement unlocked whiteHole_Normal"));
    }

    [Theory]
    [InlineData(0, "Select_Unit")]
    [InlineData(1, "CHAIN(Clone)")]
    [InlineData(2, "SPLASH(Clone)")]
    [InlineData(3, "GUIDE(Clone)")]
    [InlineData(4, "NOCKBACK(Clone)")]
    public void ThePreviewShootsTheSelectEnemies(int row, string shown)
    {
        Start();
        Do("tap UI_Lobby.B_GameStart", "wait 0.2", $"tap Upgrade.B_INSTALL {row}");
        Assert.Equal(shown, C_Select.instance.currentShowUnit.name);

        var effects = BulletParticlePools.instance;
        // Runs 720 frames. killed notes an enemy deactivated while still above y = -4, so an enemy
        // leaving at the bottom does not count. kindWorked needs proof of that weapon's effect.
        bool kindWorked = false, killed = false;
        var last = C_Select.instance.enemyList.ToDictionary(e => e, e => e.transform.position.y);
        for (int i = 0; i < 12 * 60; i++)
        {
            Runtime.Step();
            foreach (var e in last.Keys.ToList())
            {
                if (!e.activeSelf && last[e] > -4) killed = true;
                // Knockback counts when an active enemy moves down more than 0.1 in a single
                // frame.
                if (row == 4 && e.activeSelf && e.transform.position.y < last[e] - 0.1f) kindWorked = true;
            }
            last = C_Select.instance.enemyList.ToDictionary(e => e, e => e.transform.position.y);
            if (row == 0) kindWorked = true;
            if (row == 1 && effects.chainPools.transform.Cast<Transform>().Any(t => t.gameObject.activeSelf)) kindWorked = true;
            if (row == 2 && effects.splashPools.transform.Cast<Transform>().Any(t => t.gameObject.activeSelf)) kindWorked = true;
            // A guided bullet counts once it is more than 0.5 off the vertical centre line, which
            // shows that it turned.
            if (row == 3 && BulletPools.instance.guidPool.transform.Cast<Transform>().Any(t => t.gameObject.activeSelf && System.Math.Abs(t.position.x) > 0.5f)) kindWorked = true;
        }
        Assert.True(killed);
        Assert.True(kindWorked);
    }

    [Fact]
    public void EnemiesThatLeaveBeforeAnyGameArePutAway()
    {
        Start();
        Do("tap UI_Lobby.B_GameStart", "wait 0.2");
        var enemy = C_Select.instance.enemyList[0];
        // No game has run: C_Game.instance is null here.
        Assert.True(C_Game.instance == null);
        // With no game yet, an enemy at y = -8 is deactivated and dropped from enemyList.
        enemy.transform.position = new Vector3(0, -8, 0);
        Runtime.Step();
        Assert.False(enemy.activeSelf);
        Assert.DoesNotContain(enemy, C_Select.instance.enemyList);
    }

    [Fact]
    public void TheStoreListsProductsAndBuyingGoesToBilling()
    {
        Start();
        Do("tap UI_Lobby.B_GameStart", "wait 0.2");
        var rows = C_Select.instance.storeViewContent.Cast<Transform>().Select(t => t.GetComponent<Store>()).ToList();
        // Seven products are listed. The first uses the big image, the second hides its content,
        // and the last hides its line.
        Assert.Equal(7, rows.Count);
        Assert.Equal("All Upgrade", rows[0].T_NAME.text);
        Assert.True(rows[0].bigImage.activeSelf);
        Assert.False(rows[1].content.activeSelf);
        Assert.Equal("Knockback +5", rows[6].T_NAME.text);
        Assert.Equal(0f, rows[6].I_LINE.color.a);

        // An unpaid purchase is only logged and leaves every upgrade level at 0.
        Do("tap Store.B_Buy 0");
        Assert.True(Logged("[billing] purchase whitehole_allupgrade: not paid"));
        Assert.Equal(0, Row(0).lv);
    }

    [Fact]
    public void TheStartButtonOpensTheGame()
    {
        Start();
        Do("tap UI_Lobby.B_GameStart", "wait 0.2", "tap UI_Select.B_START", "wait 0.2");
        Assert.Equal(Enum.SCENE.GAME, C_Scene.instance.scene);
        Assert.True(C_Game.instance != null);
    }
}
