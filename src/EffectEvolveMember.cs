/*
 * Singleton Spine effect for a member's level-up or hire. Start registers the instance and hides
 * it. Show picks the animation by id and replays it.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class EffectEvolveMember : MonoBehaviour
{
    public static EffectEvolveMember instance;
    public SkeletonAnimation ani;
    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {
        instance = this;
        gameObject.SetActive(false);
        ani = gameObject.GetComponent<SkeletonAnimation>();
    }

    public void Show(int id, bool hire)
    {
        string temp = "lvup-";
        if (hire)
        {
            temp = "new-";
        }
        // Pads the id to three digits: id 7 with hire false gives "lvup-007".
        temp += string.Format("{0:000}", id);
        gameObject.SetActive(true);
        ani.AnimationName = temp;
        ani.Reset();
    }
}
