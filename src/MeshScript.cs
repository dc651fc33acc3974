/*
 * On Start, puts myMesh on the sorting layer and order set here, which default to particle and 10.
 */
using UnityEngine;

public class MeshScript : MonoBehaviour
{
    public MeshRenderer myMesh;

    public string SortingLayerName = "particle";
    public int SortingOrder = 10;
    void Start()
    {
            myMesh.sortingLayerName = SortingLayerName;
            myMesh.sortingOrder = SortingOrder;
    }
}
