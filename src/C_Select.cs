/*
 * Drives the unit-select scene. Awake marks the scene as SELECT, builds one upgrade row per
 * upgrade record and one store row per store record, pushes each saved upgrade state into the
 * matching pooled bullets, and registers the four item pools. Start shows the main unit and begins
 * sending decorative enemies in while the scene stays SELECT. InitSubUnit swaps the previewed
 * unit, and currentShowUnit tracks which preview is on screen so the next swap can remove it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class C_Select : MonoBehaviour
{
    public static C_Select instance;
    public Transform upgradeContent, content, storeContent, storeViewContent, subUnitParent;
    public Transform target;
    public Sprite[] portraits, storePortraits;
    public GameObject currentShowUnit;
    public GameObject unitObject;
    public List<GameObject> enemyList = new List<GameObject>();
    /// <summary>
    /// Built once from Value.MAKE_ENEMY_TIME and reused for every spawn gap.
    /// </summary>
    WaitForSeconds makeEnemyTime = new WaitForSeconds(Value.MAKE_ENEMY_TIME);

    private void Awake()
    {
        instance = this;
        // The scene flag is set here first because the enemy loop, the sound player and the
        // shooting units all check it.
        C_Scene.instance.scene = Enum.SCENE.SELECT;
        InitUpgrade();
        InitStore();
        // The pools are registered by the enum names, so these strings must match the pool names
        // ItemPool knows.
        ItemPool.instance.AddActiveItemPools(Enum.UPGRADE.CHAIN.ToString());
        ItemPool.instance.AddActiveItemPools(Enum.UPGRADE.GUIDE.ToString());
        ItemPool.instance.AddActiveItemPools(Enum.UPGRADE.NOCKBACK.ToString());
        ItemPool.instance.AddActiveItemPools(Enum.UPGRADE.SPLASH.ToString());

        // The main unit is the starting preview, which lets CheckUnit tell it apart from spawned
        // sub-units.
        currentShowUnit = unitObject;
    }

    private void Start()
    {
        unitObject.SetActive(true);
        StartCoroutine(MakeEnemy());
    }

    /// <summary>
    /// Sends select enemies in from this object's position while the select scene is up.
    /// </summary>
    IEnumerator MakeEnemy()
    {
        GameObject enemy;
        // The loop ends by itself once the scene flag changes.
        while (C_Scene.instance.scene == Enum.SCENE.SELECT)
        {
            if (EnemyPool.instance.GetSelectPool().TryGetNextObject(transform.position, transform.rotation, out enemy))
            {
                enemyList.Add(enemy);
                enemy.GetComponent<IEnemy>().Move(Enum.PATTERN.SELECT);
            }
            yield return makeEnemyTime;
        }
    }

    void InitUpgrade()
    {
        // portraits needs at least upgradeMaxValue entries, because row i uses portraits[i].
        for (int i = 0; i < C_Data.instance.upgrade.upgradeMaxValue; i++)
        {
            Upgrade upgrade = Instantiate(upgradeContent, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), content).GetComponent<Upgrade>();
            C_Data.instance.upgrade.upgradeList.Add(upgrade);
            UpgradeInfo upgradeInfo = C_Data.instance.upgrade.GetUpgradeInfo(i);
            // The saved level is read from ObscuredPrefs under the upgrade's name, and the
            // record's lv is the default when nothing has been saved yet.
            int lv = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(upgradeInfo.name, upgradeInfo.lv);
            // The final argument is true only for the last row.
            upgrade.SettingInfo(upgradeInfo.name, upgradeInfo.enum_name, lv, upgradeInfo.first_cost, upgradeInfo.grade, portraits[i], i == C_Data.instance.upgrade.upgradeMaxValue - 1);
        }

        // Each bullet pool is paired with the upgrade key of its type, so a bullet taken from a
        // pool already carries the stored attack for that type. Only bullets that are children of
        // the pool at this moment are updated.
        foreach (Transform bulletObject in BulletPools.instance.normalPool.transform)
        {
            bulletObject.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("NORMAL"));
        }

        foreach (Transform bulletObject in BulletPools.instance.splashPool.transform)
        {
            bulletObject.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("SPLASH"));
        }

        foreach (Transform bulletObject in BulletPools.instance.guidPool.transform)
        {
            bulletObject.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("GUIDE"));
        }

        foreach (Transform bulletObject in BulletPools.instance.knockbackPool.transform)
        {
            bulletObject.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("NOCKBACK"));
        }

        foreach (Transform bulletObject in BulletPools.instance.chainPool.transform)
        {
            bulletObject.GetComponent<Bullet>().SetAttack(C_Data.instance.upgrade.GetUpgradeState("CHAIN"));
        }
    }

    void InitStore()
    {
        for (int i = 0; i < C_Data.instance.store.storeMaxValue; i++)
        {
            Store store = Instantiate(storeContent, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), storeViewContent).GetComponent<Store>();
            C_Data.instance.store.storeList.Add(store);
            StoreInfo storeInfo = C_Data.instance.store.GetStoreInfo(i);
            store.SettingInfo(storeInfo.name, storeInfo.cost, storeInfo.id, storePortraits[i], i == C_Data.instance.store.storeMaxValue - 1);

            // Row 0 is set up a second time with the last-row flag forced on and a large image,
            // and an empty placeholder row is added right after it. The placeholder shifts every
            // later row down by one slot in the view.
            if (i == 0) // 기본 총알
            {
                store.SettingInfo(storeInfo.name, storeInfo.cost, storeInfo.id, storePortraits[i], true);
                store.SetBigImage(); // 이것만 업그레이드 오브젝트 스토어에 적용하려고 따로 만들었습니다

                Store emptyStore = Instantiate(storeContent, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), storeViewContent).GetComponent<Store>();
                emptyStore.Empty();
            }
        }
    }

    /// <summary>
    /// Removes the current preview before showing the new one. "NORMAL" brings back the built-in
    /// unit, and any other name instantiates the matching sub-unit prefab above the centre, scaled
    /// to 0.8 and turned 180 degrees so it faces down, with its first child starting to shoot.
    /// </summary>
    public void InitSubUnit(string name)
    {
        CheckUnit();
        if (name == "NORMAL")
        {
            unitObject.SetActive(true);
            currentShowUnit = unitObject;
        }
        else
        {
            var subUnit = Instantiate(C_Data.instance.ReturnSubUnit(name), new Vector3(0, 10.21f, 0), new Quaternion(0, 0, 0, 0), subUnitParent);
            subUnit.localScale = new Vector3(0.8f, 0.8f, 1);
            subUnit.eulerAngles = new Vector3(0, 0, 180f);
            subUnit.GetChild(0).GetComponent<SubUnit>().StartShoot();
            currentShowUnit = subUnit.gameObject;
        }
    }

    public void CheckUpgrade()
    {
        foreach (Upgrade upgrade in C_Data.instance.upgrade.upgradeList)
            upgrade.SetUpgradeActive();
    }

    void CheckUnit()
    {
        // Relies on the scene object being named "Select_Unit". The built-in unit is only hidden
        // so it can be reused, while spawned previews are destroyed.
        if (currentShowUnit.name == "Select_Unit")
            unitObject.SetActive(false);
        else
            Destroy(currentShowUnit);
    }
}
