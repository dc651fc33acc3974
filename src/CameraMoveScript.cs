/*
 * Each frame, the camera copies the followed unit's position. It then divides x by 5/WORLD_SCALE
 * and y by 10/WORLD_SCALE, and fixes z at -10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraMoveScript : MonoBehaviour
{
    public Transform unit;

    void Start()
    {
        StartCoroutine(Updates());
    }
    IEnumerator Updates()
    {
        while (true)
        {
            transform.position = unit.position;
            transform.position = new Vector3(transform.position.x/(5f/Value.WORLD_SCALE),
                transform.position.y / (10f / Value.WORLD_SCALE), -10);
            yield return null;
        }
    }
}
