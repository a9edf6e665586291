using UnityEngine;
using Spine.Unity;

/// <summary>
/// Plays "tap" on any mouse or touch press anywhere, not only on the hero.
/// </summary>
public class HeroAnimationControl : MonoBehaviour {
    SkeletonAnimation skeletonAnimation;

    void Awake()
    {

    }

    void Start () {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    void OnMouseDown()
    {

    }

    // Update is called once per frame
    void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            SetAnimationName("tap", false);
        }
    }

    /// <summary>
    /// The current animation is not restarted until it has played to its end, so a tap during
    /// "tap" is ignored.
    /// </summary>
    void SetAnimationName(string name,bool loop)
    {
        if (name == skeletonAnimation.AnimationName && !skeletonAnimation.state.GetCurrent(0).IsComplete)
        {
            return;
        }
        skeletonAnimation.state.SetAnimation(0, name, loop);
    }
}
