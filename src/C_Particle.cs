/*
 * Spawns particle effects from pooled objects, choosing between the normal and fever pool arrays
 * by scene and game state, and hides all of them again in Clear.
 */
using UnityEngine;
using EZObjectPools;

public class C_Particle : MonoBehaviour {

    public static C_Particle instance;

    public EZObjectPool[] particlePools;
    public EZObjectPool[] feverParticlePools;
    /// <summary>
    /// Cleared with the others, but MakeParticle never spawns from it.
    /// </summary>
    public EZObjectPool itemParticlePool;

    void Awake()
    {
        instance = this;
    }

    public void MakeParticle(int index, Vector3 position)
    {
        // index selects the same slot in either array, so both arrays need an entry at that index;
        // in a scene other than SELECT or GAME nothing is spawned.
        if (C_Scene.instance.scene == Enum.SCENE.SELECT)
            particlePools[index].TryGetNextObject(position, gameObject.transform.rotation);
        else if (C_Scene.instance.scene == Enum.SCENE.GAME)
        {
            if (C_Game.instance.gameEnum == Enum.GAME.FEVER)
                feverParticlePools[index].TryGetNextObject(position, gameObject.transform.rotation);
            else
                particlePools[index].TryGetNextObject(position, gameObject.transform.rotation);
        }
    }

    public void Clear()
    {
        foreach(EZObjectPool pool in particlePools)
        {
            foreach(Transform t in pool.transform)
            {
                if (t.gameObject.activeSelf)
                {
                    // ParticleSystem.Clear removes particles already emitted, so a reused object
                    // starts empty; the item pool further down is only hidden.
                    t.gameObject.GetComponent<ParticleSystem>().Clear();
                    t.gameObject.SetActive(false);
                }
            }
        }

        foreach (EZObjectPool pool in feverParticlePools)
        {
            foreach (Transform t in pool.transform)
            {
                if (t.gameObject.activeSelf)
                {
                    t.gameObject.GetComponent<ParticleSystem>().Clear();
                    t.gameObject.SetActive(false);
                }
            }
        }

        foreach (Transform t in itemParticlePool.transform)
        {
            if (t.gameObject.activeSelf)
            {
                t.gameObject.SetActive(false);
            }
        }
    }
}
