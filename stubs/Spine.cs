// Stand-in for the Spine runtime (spine-csharp, namespace Spine) and spine-unity (SkeletonRenderer, SkeletonAnimation,
// [SpineAnimation]): no skeleton data is loaded; the animation set on each track is remembered. The scripts name
// SkeletonAnimation, SkeletonRenderer and [SpineAnimation] with or without `using Spine.Unity`, so those are in the
// global namespace, and Spine.Unity holds the attribute that DevScripts names in full.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string Name { get; private set; }

		public Animation(string name) { Name = name; }

		public void Apply(Skeleton skeleton, float lastTime, float time, bool loop, object events) { }
	}

	public class TrackEntry
	{
		public Animation Animation;
		public float TrackTime;
		/// <summary>Without skeleton data an animation has no length: it is complete once its track has been updated.</summary>
		public bool IsComplete { get { return TrackTime > 0; } }
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = new TrackEntry { Animation = new Animation(animationName) };
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			tracks.TryGetValue(trackIndex, out entry);
			return entry;
		}

		/// <summary>Advances every track's time.</summary>
		public void Update(float delta)
		{
			foreach (var entry in tracks.Values) entry.TrackTime += delta;
		}
	}

	public class SkeletonData
	{
		public List<Animation> Animations = new List<Animation>();

		public Animation FindAnimation(string animationName) { return Animations.Find(a => a.Name == animationName); }
	}

	public class Skeleton
	{
		public SkeletonData Data;

		public void Update(float delta) { }

		public void UpdateWorldTransform() { }
	}
}

namespace Spine.Unity
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAnimation : Attribute { }
}

[AttributeUsage(AttributeTargets.Field)]
public class SpineAnimation : Attribute { }

/// <summary>Without a skeleton data asset, skeleton stays null.</summary>
public class SkeletonRenderer : MonoBehaviour
{
	public Spine.Skeleton skeleton { get; private set; }
}

public class SkeletonAnimation : SkeletonRenderer
{
	public bool loop;
	public Spine.AnimationState state { get; private set; }
	string animationName;

	public SkeletonAnimation() { state = new Spine.AnimationState(); }

	void Update() { state.Update(Time.deltaTime); }

	/// <summary>The animation on track 0; setting a new name starts it there with the current loop.</summary>
	public string AnimationName
	{
		get
		{
			var entry = state.GetCurrent(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set
		{
			if (animationName == value) return;
			animationName = value;
			state.SetAnimation(0, value, loop);
		}
	}

	/// <summary>Starts the last set animation again from its beginning.</summary>
	public void Reset()
	{
		state = new Spine.AnimationState();
		if (!string.IsNullOrEmpty(animationName)) state.SetAnimation(0, animationName, loop);
	}
}
