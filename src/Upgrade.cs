/*
 * Drives one upgrade row: SettingInfo loads the saved level and fills the labels, and B_Upgrade
 * spends coins to raise the level, saves it, unlocks a one-time achievement at level 5 or above
 * and pushes the new attack value into every bullet of the matching pool. The price at level lv is
 * (first_cost + 100·lv·(lv−1))·grade, recomputed wherever it is used, so the formula must stay
 * identical in SettingInfo, B_Upgrade and SetUpgradeActive. SettingInfo must run before the
 * buttons are used, because it sets enum_name and lv.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Upgrade : MonoBehaviour
{
    public string upgrade_name;
    public string enum_name;
    public int lv;
    public int first_cost;
    public int grade;
    public Sprite portrait;
    public Text T_NAME;
    public Text T_LV;
    public Text T_COST;
    public Text T_UPGRADE;
    public Image I_Portrait;
    public Image upgrade;
    public GameObject big_upgrade;
    public Image coin;
    public Image I_LINE;
    /// <summary>
    /// Set to Touch while B_Upgrade runs and back to NotTouch at its end; a press that arrives
    /// while it is Touch is ignored.
    /// </summary>
    Enum.BUTTON buttonState = Enum.BUTTON.NotTouch;

    /// <summary>
    /// The lv argument is only a fallback: the level saved under upgrade_name wins, so a row whose
    /// name is already stored resumes at that level, and two rows with the same name share one
    /// saved level.
    /// </summary>
    public void SettingInfo(string name, string enum_name, int lv, int first_cost, int grade, Sprite portrait, bool last = false)
    {
        upgrade_name = name;
        this.enum_name = enum_name;
        this.lv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(upgrade_name, lv);
        this.first_cost = first_cost;
        this.grade = grade;
        this.portrait = portrait;

        T_NAME.text = upgrade_name;
        I_Portrait.sprite = this.portrait;
        // Example: first_cost 50, grade 2 and a saved lv of 3 give (50 + 100·3·2)·2 = 1300; at lv
        // 1 the price is just first_cost·grade.
        T_COST.text = ((first_cost + (100 * (this.lv * (this.lv - 1)))) * grade).ToString();
        big_upgrade.SetActive(true);
        // UpdateContextText fills T_LV from enum_name, so enum_name must already be assigned;
        // SetUpgradeActive then dims or restores the buy controls against the current coins.
        UpdateContextText();
        SetUpgradeActive();

        // The last row hides its divider by setting the line's alpha to 0 while keeping its
        // colour.
        if (last) {
            I_LINE.color = new Color(I_LINE.color.r, I_LINE.color.g, I_LINE.color.b, 0);
        }
    }

    public void BuyInApp()
    {
        // With enough coins this takes the paid path and adds 5 levels; otherwise the upgradeLv ==
        // 5 branch adds 5 levels without touching coins.
        B_Upgrade(5);
    }

    public void B_Upgrade(int upgradeLv = 1)
    {
        if(buttonState == Enum.BUTTON.NotTouch)
        {
            //버튼 소리 및 현재 Sub에 띄워지는 유닛의 정보를 변경시킴
            C_Sound.instance.PlayButton();
            buttonState = Enum.BUTTON.Touch;
            // The sub view switches to this unit on every press, even when the purchase below does
            // not happen.
            C_Select.instance.InitSubUnit(enum_name);

            // The price uses the level before the increase. Example: first_cost 100, grade 1 and
            // lv 2 cost 100 + 200 = 300; after one level the next price is 100 + 600 = 700. Equal
            // coins are enough, which matches the strict > in SetUpgradeActive.
            if (C_Data.instance.Coin >= (first_cost + (100 * (lv * (lv - 1)))) * grade)
            {
                C_Data.instance.Coin -= (first_cost + (100 * (lv * (lv - 1)))) * grade;
                lv += upgradeLv;
                // The new level is saved at once under upgrade_name, the same key SettingInfo
                // reads.
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(upgrade_name, lv);

                //Lv_5라면 누적 업그레이드 해제
                if (lv >= 5)
                {
                    // Each flag is checked first, so the achievement call and the saved bool
                    // happen once per unit; CHAIN maps to the whiteHole_BlackHole flag and key.
                    switch (enum_name)
                    {
                        case "NORMAL": if (!C_Data.instance.whiteHole_Normal) { C_GPGS.instance.UpdateAchievement("whiteHole_Normal"); C_Data.instance.whiteHole_Normal = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_Normal", true); } break;
                        case "CHAIN": if (!C_Data.instance.whiteHole_BlackHole) { C_GPGS.instance.UpdateAchievement("whiteHole_BlackHole"); C_Data.instance.whiteHole_BlackHole = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_BlackHole", true); } break;
                        case "SPLASH": if (!C_Data.instance.whiteHole_Splash) { C_GPGS.instance.UpdateAchievement("whiteHole_Splash"); C_Data.instance.whiteHole_Splash = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_Splash", true); } break;
                        case "NOCKBACK": if (!C_Data.instance.whiteHole_KnockBack) { C_GPGS.instance.UpdateAchievement("whiteHole_KnockBack");C_Data.instance.whiteHole_KnockBack = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_KnockBack", true); } break;
                        case "GUIDE": if (!C_Data.instance.whiteHole_Guide) { C_GPGS.instance.UpdateAchievement("whiteHole_Guide");C_Data.instance.whiteHole_Guide = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_Guide", true); } break;
                    }
                }

                //정해진 객체들의 능력치 강화
                if (enum_name == "NORMAL")
                {
                    // Enumerating the pool transform visits every child, inactive ones included,
                    // so bullets drawn from the pool later already carry the new attack.
                    foreach (Transform t in BulletPools.instance.normalPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("NORMAL"));
                }
                else if (enum_name == "SPLASH")
                {
                    foreach (Transform t in BulletPools.instance.splashPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("SPLASH"));
                }
                else if (enum_name == "GUIDE")
                {
                    foreach (Transform t in BulletPools.instance.guidPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("GUIDE"));
                }
                else if (enum_name == "NOCKBACK")
                {
                    foreach (Transform t in BulletPools.instance.knockbackPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("NOCKBACK"));
                }
                else if (enum_name == "CHAIN")
                {
                    foreach (Transform t in BulletPools.instance.chainPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("CHAIN"));
                }

                T_LV.text = "Lv." + lv;
                UpdateContextText();
                // Shows the price of the next level, computed from the raised lv.
                T_COST.text = ((first_cost + (100 * (lv * (lv - 1)))) * grade).ToString();
            }
            else if(upgradeLv == 5)
            {
                // Reached only when coins fall short and upgradeLv is 5: levels are added with no
                // coin check or charge. With upgradeLv 1 and too few coins, only the sound, the
                // sub view and CheckUpgrade happen.
                lv += upgradeLv;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(upgrade_name, lv);

                //Lv_5라면 누적 업그레이드 해제
                if (lv >= 5)
                {
                    switch (enum_name)
                    {
                        case "NORMAL": if (!C_Data.instance.whiteHole_Normal) { C_GPGS.instance.UpdateAchievement("whiteHole_Normal"); C_Data.instance.whiteHole_Normal = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_Normal", true); } break;
                        case "CHAIN": if (!C_Data.instance.whiteHole_BlackHole) { C_GPGS.instance.UpdateAchievement("whiteHole_BlackHole"); C_Data.instance.whiteHole_BlackHole = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_BlackHole", true); } break;
                        case "SPLASH": if (!C_Data.instance.whiteHole_Splash) { C_GPGS.instance.UpdateAchievement("whiteHole_Splash"); C_Data.instance.whiteHole_Splash = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_Splash", true); } break;
                        case "NOCKBACK": if (!C_Data.instance.whiteHole_KnockBack) { C_GPGS.instance.UpdateAchievement("whiteHole_KnockBack");C_Data.instance.whiteHole_KnockBack = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_KnockBack", true); } break;
                        case "GUIDE": if (!C_Data.instance.whiteHole_Guide) { C_GPGS.instance.UpdateAchievement("whiteHole_Guide");C_Data.instance.whiteHole_Guide = true; CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("whiteHole_Guide", true); } break;
                    }
                }

                //정해진 객체들의 능력치 강화
                if (enum_name == "NORMAL")
                {
                    foreach (Transform t in BulletPools.instance.normalPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("NORMAL"));
                }
                else if (enum_name == "SPLASH")
                {
                    foreach (Transform t in BulletPools.instance.splashPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("SPLASH"));
                }
                else if (enum_name == "GUIDE")
                {
                    foreach (Transform t in BulletPools.instance.guidPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("GUIDE"));
                }
                else if (enum_name == "NOCKBACK")
                {
                    foreach (Transform t in BulletPools.instance.knockbackPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("NOCKBACK"));
                }
                else if (enum_name == "CHAIN")
                {
                    foreach (Transform t in BulletPools.instance.chainPool.transform)
                        t.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("CHAIN"));
                }

                UpdateContextText();
                T_COST.text = ((first_cost + (100 * (lv * (lv - 1)))) * grade).ToString();
            }

            //능력치를 바꿨으면 Upgrade_Button의 정보들을 새롭게 갱신해줌
            C_Select.instance.CheckUpgrade();
            // Released last, so the next press is accepted.
            buttonState = Enum.BUTTON.NotTouch;
        }
    }

    public void SetUpgradeActive()
    {
        // DOFade with a duration of 0 sets the alpha at once: 0.2 when the price exceeds the
        // coins, 1 otherwise, so a row costing exactly the coin total stays fully visible.
        if((first_cost + (100 * (lv * (lv - 1)))) * grade > C_Data.instance.Coin)
        {
            coin.DOFade(0.2f, 0);
            T_UPGRADE.DOFade(0.2f, 0);
            T_COST.DOFade(0.2f, 0);
            upgrade.DOFade(0.2f, 0);
        }
        else
        {
            coin.DOFade(1f, 0);
            T_UPGRADE.DOFade(1f, 0);
            T_COST.DOFade(1f, 0);
            upgrade.DOFade(1f, 0);
        }

    }

    void UpdateContextText()
    {
        // Enum.Parse throws for a name not in Enum.UPGRADE; a name that is in the enum but outside
        // these five cases leaves T_LV as it was.
        switch((Enum.UPGRADE)System.Enum.Parse(typeof(Enum.UPGRADE), enum_name))
        {
            case Enum.UPGRADE.NORMAL: T_LV.text = "Lv." + lv + "\u0003" +"   " + "伤害 :" + C_Data.instance.upgrade.GetUpgradeState(enum_name); break;
            case Enum.UPGRADE.CHAIN: T_LV.text = "Lv." + lv + "\u0003" + "   " + "伤害 :" + C_Data.instance.upgrade.GetUpgradeState(enum_name); break;
            case Enum.UPGRADE.GUIDE: T_LV.text = "Lv." + lv + "\u0003" + "   " + "伤害 :" + C_Data.instance.upgrade.GetUpgradeState(enum_name); break;
            case Enum.UPGRADE.NOCKBACK: T_LV.text = "Lv." + lv + "\u0003" + "   " + "伤害:" + C_Data.instance.upgrade.GetUpgradeState(enum_name); break;
            case Enum.UPGRADE.SPLASH: T_LV.text = "Lv." + lv + "\u0003" + "   " + "伤害 :" + C_Data.instance.upgrade.GetUpgradeState(enum_name); break;
        }
    }

    public void B_INSTALL()
    {
        // Plays the button sound and shows this unit in the sub view without spending coins or
        // changing the level.
        C_Sound.instance.PlayButton();
        C_Select.instance.InitSubUnit(enum_name);
    }
}
