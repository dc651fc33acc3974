using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene's start: it sets up ads and game services once, then opens the lobby.
/// </summary>
public class C_Loading : MonoBehaviour
{
    void Start()
    {
        C_AD.instance.InitAD();
        C_GPGS.instance.InitGameService();
        SceneManager.LoadScene("02. Lobby");
    }
}
