using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif
public class C_Scene : MonoBehaviour {
    public static C_Scene instance;
    /// <summary> 게임의 현재 씬 </summary>
    public Enum.SCENE scene = Enum.SCENE.LOADING;
    #region Awake
    private void Awake() { instance = this; }
    #endregion
    #region 수정 금지
    /// <summary> 로비 씬으로 넘어가기 </summary>
    public void GoToLobbyScene() {
        scene = Enum.SCENE.LOADING;
        InitAllPoolClear();
        C_AD.instance.HideBanner();

        C_Data.instance.CountRate++;

        SceneManager.LoadScene("02. Lobby");
    }
    /// <summary> 선택 씬으로 넘어가기 </summary>
    public void GoToSelectScene() {
        scene = Enum.SCENE.LOADING;
        InitAllPoolClear();
        C_Data.instance.upgrade.upgradeList.Clear();
        C_AD.instance.HideBanner();
        StartCoroutine(WaitForScene("03. Select"));
    }
    IEnumerator WaitForScene(string s) {
        yield return new WaitForSeconds(.1f); // 해상도 잡는 시간 제공
        SceneManager.LoadScene(s);
    }
    /// <summary> 게임 씬으로 넘어가기 </summary>
    public void GoToGameScene() {
        scene = Enum.SCENE.LOADING;
        InitAllPoolClear();
        StartCoroutine(WaitForScene("04. Game"));
    }
    void InitAllPoolClear() {
        BulletPools.instance.Clear();
        BulletParticlePools.instance.Clear();
        EnemyPool.instance.Clear();
        C_Particle.instance.Clear();
        ItemPool.instance.Clear();
        C_Data.instance.EnemyCount = 0;
    }
    #endregion 수정 금지
}
