/*
 * Puts a TextMesh on a chosen sorting layer and order, "ui" by default, and gives setters for its
 * text and colour.
 */
using UnityEngine;

public class TextMeshScript : MonoBehaviour
{
    public int SortingOrder;
    public string SortingLayerName = "ui";
    public TextMesh myTextMesh;

    void Start()
    {
        MeshRenderer mesh_Renderer = GetComponent<MeshRenderer>();

        // Applied once in Start, so later changes to these fields have no effect.
        mesh_Renderer.sortingLayerName = SortingLayerName;
        mesh_Renderer.sortingOrder = SortingOrder;
    }

    public void SetText(string s)
    {
        myTextMesh.text = s;
    }

    public void SetColor(Color c)
    {
        myTextMesh.color = c;
    }
}
