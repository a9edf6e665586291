/*
 * Tap effect that deactivates itself TimeLife seconds after each enable, so pooled copies can be
 * reused.
 */
using UnityEngine;
using System.Collections;

public class EffectTapScripts : MonoBehaviour
{
    public float TimeLife = 0.5f;
    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        StartCoroutine(OffEffect());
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
}
