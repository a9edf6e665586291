/*
 * Puts this object's MeshRenderer on the "character" sorting layer at order 2, at Start.
 */
using UnityEngine;

public class mySortingLayer : MonoBehaviour
{
    MeshRenderer render;
    void Start()
    {
        render = gameObject.GetComponent<MeshRenderer>();
        render.sortingLayerName = "character";
        render.sortingOrder = 2;
    }
}
