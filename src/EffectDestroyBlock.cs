/*
 * Pooled block-destruction effect: each time it is enabled it restarts both Spine animations and
 * turns itself off after TimeLife seconds. Only the front mesh's sorting order is set, by
 * SetOrderLayer.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;

public class EffectDestroyBlock : MonoBehaviour
{
    public SkeletonAnimation back;
    public SkeletonAnimation front;

    public MeshRenderer meshBack;

    public MeshRenderer meshFront;
    public float TimeLife = 0.5f;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        StartCoroutine(OffEffect());
        back.Reset();
        front.Reset();
    }

    IEnumerator OffEffect()
    {
        yield return new WaitForSeconds(TimeLife);
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        StopCoroutine(OffEffect());
        gameObject.SetActive(false);
    }

    /// <summary>
    /// CreateBox passes the destroyed block's order minus one.
    /// </summary>
    public void SetOrderLayer(int d)
    {
        meshFront.sortingOrder = d;
    }

    
}
