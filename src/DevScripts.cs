/*
 * Plays a two-step reveal. ShowDev shows a looping tap animation, normal or paid. The first mouse
 * press then switches to a one-shot crack animation with a sound. After 1.5 s the overlay hides
 * and ArtifactManager.DevNormal receives the same normal/paid flag.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;

public class DevScripts : MonoBehaviour
{
    public GameObject goUI;
    public SkeletonAnimation devAnimation;
    bool _isTap = false;
    [Spine.Unity.SpineAnimation]
    public string normalTap;
    [Spine.Unity.SpineAnimation]
    public string paidTap;
    [Spine.Unity.SpineAnimation]
    public string normalCrack;
    [Spine.Unity.SpineAnimation]
    public string paidCrack;

    public SpriteRenderer spriteDev;
    public Sprite dev1;
    public Sprite dev2;

    /// <summary>
    /// Remembered from ShowDev so the press in Update and the completion callback use the same
    /// kind.
    /// </summary>
    bool _isnormal;
    // Use this for initialization
    void Start()
    {

    }

    public void ShowDev(bool isNormal)
    {
        gameObject.SetActive(true);        
        _isnormal = isNormal;
        goUI.SetActive(true);
        if (isNormal)
        {
            spriteDev.sprite = dev1;
            devAnimation.loop = true;
            devAnimation.AnimationName = normalTap;
            devAnimation.Reset();
        }
        else
        {
            spriteDev.sprite = dev2;
            devAnimation.loop = true;
            devAnimation.AnimationName = paidTap;
            devAnimation.Reset();
        }
        _isTap = true;
    }

    void StartDev(bool isNormal)
    {
        SoundScripts.Sound.PlaySoundDev();
        if (isNormal)
        {
            devAnimation.loop = false;
            devAnimation.AnimationName = normalCrack;
            devAnimation.Reset();
        }
        else
        {
            devAnimation.loop = false;
            devAnimation.AnimationName = paidCrack;
            devAnimation.Reset();
        }
        StartCoroutine(DevComplete());
    }

    void HideDev()
    {
        gameObject.SetActive(false);
        goUI.SetActive(false);
    }

    void Update()
    {
        // _isTap is cleared before starting so only one press per ShowDev triggers the crack.
        if (Input.GetMouseButtonDown(0) && _isTap)
        {
            _isTap = false;
            StartDev(_isnormal);
        }
    }

    IEnumerator DevComplete()
    {
        // Fixed wait for the crack animation before hiding and reporting.
        yield return new WaitForSeconds(1.5f);
        HideDev();
        ArtifactManager.staticScripts.DevNormal(_isnormal);
    }
}
