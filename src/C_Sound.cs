/*
 * Plays every sound effect and music track through one effect source and one music source, kept
 * alive across scene loads. The public Play methods each pick a clip and pass it to two gates:
 * effects need the sound setting on and music needs the music setting on, and neither plays during
 * the LOADING scene. Music is also skipped when the requested clip is already assigned, so
 * repeated calls do not restart a track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class C_Sound : MonoBehaviour
{
    public static C_Sound instance;
    [Header("SOUND")]
    public AudioClip button, normalBullet, bomb, time, splash, canon, enemyDie, getItem, chain, guide, stageChange, enemyDieFever, gameOver, coin, pattern;
    [Header("MUSIC")]
    public AudioClip inGame, fever, lobby, fever2, fever3;
    [Header("SOURCE")]
    public AudioSource audioSource;
    public AudioSource musicSource;

    private void Awake()
    {
        instance = this;
        // DontDestroyOnLoad lets sounds keep playing across scene changes.
        DontDestroyOnLoad(this);
    }

    //버튼
    public void PlayButton()
    {
        Play(button);
    }

    //대포
    public void PlayCanonBullet()
    {
        Play(canon);
    }

    //일반 총알 발사
    public void PlayNormalBullet()
    {
        Play(normalBullet);
    }

    //유도탄 총알 발사
    public void PlayGuideBullet()
    {
        Play(guide);
    }

    //광역탄 총알 발사
    public void PlaySplashBullet()
    {
        Play(splash);
    }

    //체인탄 총알 발사
    public void PlayChainSound()
    {
        Play(chain);
    }



    public void PlayEnemyDie()
    {
        Play(enemyDie);
    }

    public void PlayBomb()
    {
        Play(bomb);
    }

    public void PlayTimeSound()
    {
        Play(time);
    }

    public void PlayInGame()
    {
        PlayMusic(inGame, true);
    }

    public void PlayFever()
    {
        // Random.Range with ints excludes 100, so values run 0 to 99: fever gets 33 of them,
        // fever2 gets 33 (33 to 65) and fever3 gets 34 (66 to 99).
        int random = Random.Range(0, 100);

        if(random < 33)
        { PlayMusic(fever, false); }

        else if(random < 66)
        { PlayMusic(fever2, false); }

        else if (random < 100)
        { PlayMusic(fever3, false); }
    }

    public void PlayEnemyDieFever()
    {
        Play(enemyDieFever);
    }

    //메인
    public void PlayLobby()
    {
        PlayMusic(lobby, false);
    }

    public void PlayGetItem()
    {
        Play(getItem);
    }

    public void PlayStageChange()
    {
        Play(stageChange);
    }

    public void PlayGameOver()
    {
        Play(gameOver);
    }

    public void PlayPattern()
    {
        Play(pattern);
    }

    //코인
    public void PlayCoin()
    {
        Play(coin);
    }




    void Play(AudioClip clip)
    {
        if (C_Data.instance.Sound && C_Scene.instance.scene != Enum.SCENE.LOADING)
            audioSource.PlayOneShot(clip);
    }

    void PlayMusic(AudioClip clip, bool delay = false)
    {
        // Comparing with the assigned clip keeps a track from restarting when the same music is
        // asked for twice.
        if (C_Data.instance.Music && C_Scene.instance.scene != Enum.SCENE.LOADING && musicSource.clip != clip)
        {
            musicSource.clip = clip;

            if (delay)
                musicSource.PlayDelayed(1f);
            else
                musicSource.Play();
        }
    }

    /// <summary>
    /// The music resumes on its own 2.5 seconds later. Because it uses WaitForSeconds, that wait
    /// stretches or stops with Time.timeScale.
    /// </summary>
    public void PauseMusic()
    {
        musicSource.Pause();
        StartCoroutine(RestartMusic());
    }

    IEnumerator RestartMusic()
    {
        yield return new WaitForSeconds(2.5f);
        musicSource.UnPause();
    }



    public void StopMusic()
    {
        musicSource.Stop();
    }
}
