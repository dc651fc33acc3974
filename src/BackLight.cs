/*
 * Spins this object about its Z axis at one degree per second, for as long as it lives, from a
 * coroutine started in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackLight : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(UnitRotate());
    }

    IEnumerator UnitRotate()
    {
        while (true)
        {            
            transform.Rotate(Vector3.forward * Time.deltaTime);
            yield return null;
        }
    }
}
