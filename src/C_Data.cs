/*
 * Holds the player's saved settings and statistics in a single instance for the scene. Awake
 * publishes that instance and loads each value from ObscuredPrefs with a default. It then builds
 * the upgrade, store and sub-unit data objects. Property setters write each change back under the
 * same key that InitData reads, so the two key strings must stay identical. Several setters also
 * reach other singletons: they refresh the coin labels, stop music, and report achievements and
 * leaderboard scores. On quit, the clearData flag can wipe all saved prefs.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class C_Data : MonoBehaviour {
    #region FIELD
    /// <summary>
    /// Set in Awake. Other scripts reach the saved data through this reference, so it stays null
    /// until this component has awoken.
    /// </summary>
    public static C_Data instance;

	/// <summary>
	/// Inspector flag. When true, OnApplicationQuit deletes every saved pref, and the next launch
	/// starts from the defaults in InitData.
	/// </summary>
	public bool clearData;

    /// <summary>
    /// Searched by GameObject name in ReturnSubUnit.
    /// </summary>
    public Transform[] subUnits;

    public D_Upgrade upgrade;
    public D_Store store;
    public D_SubUnit subUnit;

    /// <summary>
    /// Backing values for the properties below. The obscured types keep them encoded in memory, and
    /// only assignments through the properties write them to prefs.
    /// </summary>
    ObscuredInt coin;
    ObscuredBool sound;
    ObscuredBool music;
    ObscuredBool noAds;
    ObscuredBool coinDouble;

    ObscuredInt enemyCount;
    ObscuredInt bestEnemyCount;
    ObscuredInt totalEnemyCount;
    ObscuredInt countRate;
    /// <summary>
    /// A plain int, unlike its neighbours, but the BestCount setter still saves it through
    /// ObscuredPrefs.
    /// </summary>
    int bestCount;

    /// <summary>
    /// Loaded in InitData from keys prefixed with whiteHole_. This class never writes them back to
    /// prefs.
    /// </summary>
    public bool score1000;
    public bool score2000;
    public bool score3000;

    public bool whiteHole_Normal;
    public bool whiteHole_BlackHole;
    public bool whiteHole_Splash;
    public bool whiteHole_KnockBack;
    public bool whiteHole_Guide;

    // Tutorial
    ObscuredBool tutorial;

    // RateUs
    ObscuredBool rateUs;
    #endregion

    #region PROPERTY
    /// <summary>
    /// Saves on every assignment, then refreshes the coin label of whichever scene is running. Each
    /// UI call is gated on its controller singleton being non-null, so the setter can be used from
    /// the game scene or the select scene.
    /// </summary>
    public ObscuredInt Coin {
        get { return coin; }
        set {
            coin = value;

            ObscuredPrefs.SetInt("Coin", coin);

            if (C_Game.instance != null)
                UI_Game.instance.UpdateCoinText();


            if (C_Select.instance != null)
                UI_Select.instance.UpdateCoinText();
        }
    }
    public ObscuredBool Sound {
        get { return sound; }
        set {
            sound = value;

            ObscuredPrefs.SetBool("Sound", sound);
        }
    }
    /// <summary>
    /// Turning music off stops it at once. Turning it on only saves the flag, and nothing here
    /// restarts playback.
    /// </summary>
    public ObscuredBool Music {
        get { return music; }
        set {
            music = value;

            ObscuredPrefs.SetBool("Music", music);

            if (!music)
                C_Sound.instance.StopMusic();
            else {
            }
        }
    }
    public ObscuredBool NoAds {
        get { return noAds; }
        set {
            noAds = value;

            ObscuredPrefs.SetBool("NoAds", noAds);
        }
    }
    public ObscuredBool CoinDouble {
        get { return coinDouble; }
        set {
            coinDouble = true;

            ObscuredPrefs.SetBool("CoinDouble", coinDouble);
        }
    }
    /// <summary>
    /// The current count itself is not written to prefs. Any nonzero assignment adds one to the
    /// lifetime total, whatever the size of the step. A new high goes through BestEnemyCount so
    /// that it is saved. Achievements fire only on the exact values 100 and 1000. Example:
    /// assigning 99 and then 100 raises the total by 2 and reports the 100 achievement; jumping
    /// from 99 to 101 reports nothing.
    /// </summary>
    public ObscuredInt EnemyCount {
        get { return enemyCount; }
        set {
            enemyCount = value;

            // Assigning 0, which is a reset, leaves the total untouched.
            if (value != 0)
                totalEnemyCount++;

            if (bestEnemyCount < EnemyCount)
                BestEnemyCount = enemyCount;

            if (enemyCount == 100) {
                C_GPGS.instance.UpdateAchievement("whiteHole_enemy100");
            }
            else if (enemyCount == 1000) {
                C_GPGS.instance.UpdateAchievement("whiteHole_enemy1000");
            }
        }
    }
    public ObscuredInt BestEnemyCount {
        get { return bestEnemyCount; }
        set {
            bestEnemyCount = value;

            ObscuredPrefs.SetInt("BestEnemyCount", bestEnemyCount);
        }
    }
    public ObscuredInt TotalEnemyCount {
        get { return totalEnemyCount; }
        set {

            totalEnemyCount = value;

            ObscuredPrefs.SetInt("TotalEnemyCount", totalEnemyCount);


        }
    }
    public ObscuredInt CountRate {
        get { return countRate; }
        set {
            countRate = value;

            ObscuredPrefs.SetInt("CountRate", countRate);
        }
    }
    /// <summary>
    /// Reports the value to the leaderboard and then saves it. No comparison with the old best
    /// happens here, so callers decide whether the value is a record.
    /// </summary>
    public int BestCount {
        get { return bestCount; }
        set {
            bestCount = value;

            C_GPGS.instance.UpdateLeaderBoard(Value.LEADERBOARD_ID, bestCount);

            ObscuredPrefs.SetInt("BestCount", bestCount);
        }
    }
    /// <summary>
    /// Uses the same key string that InitData reads. Changing one without the other loses the saved
    /// tutorial state.
    /// </summary>
    public ObscuredBool Tutorial {
        get { return tutorial; }
        set {
            tutorial = value;

            ObscuredPrefs.SetBool("教程", tutorial);
        }
    }
    public ObscuredBool Rateus {
        get { return rateUs; }
        set {
            rateUs = value;

            ObscuredPrefs.SetBool("Rateus", rateUs);
        }
    }
    #endregion

    #region UNITY_FUNC
    /// <summary>
    /// Sets instance before the init calls, so the data objects built afterwards can already reach
    /// C_Data.instance.
    /// </summary>
    void Awake() {
        instance = this;

        InitData();
        InitUpgradeData();
        InitStoreData();
        InitSubUnit();
    }
    #endregion

    /// <summary>
    /// Reads straight into the fields and bypasses the setters. Loading therefore neither re-saves
    /// nor triggers UI, leaderboard or achievement calls. Defaults on a first launch: 100 coins;
    /// tutorial, music and sound on; everything else false or zero.
    /// </summary>
    void InitData() {
        tutorial = ObscuredPrefs.GetBool("教程", true);
        coin = ObscuredPrefs.GetInt("Coin", 100);
        music = ObscuredPrefs.GetBool("Music", true);
        sound = ObscuredPrefs.GetBool("Sound", true);
        noAds = ObscuredPrefs.GetBool("NoAds", false);
        rateUs = ObscuredPrefs.GetBool("Rateus", false);
        coinDouble = ObscuredPrefs.GetBool("CoinDouble", false);

        bestEnemyCount = ObscuredPrefs.GetInt("BestEnemyCount", 0);
        totalEnemyCount = ObscuredPrefs.GetInt("TotalEnemyCount", 0);
        countRate = ObscuredPrefs.GetInt("CountRate", 0);
        bestCount = ObscuredPrefs.GetInt("BestCount", 0);


        score1000 = ObscuredPrefs.GetBool("whiteHole_score1000", false);
        score2000 = ObscuredPrefs.GetBool("whiteHole_score2000", false);
        score3000 = ObscuredPrefs.GetBool("whiteHole_score3000", false);

        whiteHole_Normal = ObscuredPrefs.GetBool("whiteHole_Normal", false);
        whiteHole_BlackHole = ObscuredPrefs.GetBool("whiteHole_BlackHole", false);
        whiteHole_Splash = ObscuredPrefs.GetBool("whiteHole_Splash", false);
        whiteHole_KnockBack = ObscuredPrefs.GetBool("whiteHole_KnockBack", false);
        whiteHole_Guide = ObscuredPrefs.GetBool("whiteHole_Guide", false);

    }

    void InitUpgradeData() {
        upgrade = new D_Upgrade();
    }

    void InitSubUnit() {
        subUnit = new D_SubUnit();
    }

    void InitStoreData() {
        store = new D_Store();
    }

    /// <summary>
    /// Linear search that returns the first Transform whose name equals s, or null when none
    /// matches.
    /// </summary>
    public Transform ReturnSubUnit(string s) {
        foreach (Transform t in subUnits) {
            if (t.name == s) {
                return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Runs only at application quit. With clearData off nothing is deleted, since the setters have
    /// already saved each change.
    /// </summary>
    void OnApplicationQuit() {
		if (clearData)
			ObscuredPrefs.DeleteAll();
    }
}
