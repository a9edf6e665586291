/*
 * Makes a Spine skeleton act as a gauge by posing it at a point in a fill animation, in edit mode
 * as well as in play. Update looks up and caches the animation by name and waits while the
 * skeleton or the animation is missing.
 */
using UnityEngine;
using Spine;

[ExecuteInEditMode]
[RequireComponent(typeof(SkeletonRenderer))]
public class SpineGauge : MonoBehaviour {

	[Range(0, 1)]
	public float fill;
	[SpineAnimation]
	public string fillAnimationName;

	Spine.Animation fillAnimation;
	SkeletonRenderer skeletonRenderer;

	void Start () {
		skeletonRenderer = GetComponent<SkeletonRenderer>();
	}


	void Update () {

		var skeleton = skeletonRenderer.skeleton;
		if (skeleton == null) return;

		if (fillAnimation == null) {
			fillAnimation = skeleton.Data.FindAnimation(fillAnimationName);
			if (fillAnimation == null) return;
		}

		// fill is used as the animation time in seconds, so fill 0.5 poses the skeleton 0.5 s into
		// the animation.
		fillAnimation.Apply(skeleton, 0, fill, false, null);
		skeleton.Update(Time.deltaTime);
		skeleton.UpdateWorldTransform();
	}
}
