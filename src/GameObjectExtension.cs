/*
 * Small HOTween animations on a GameObject. Each returns its tween, which Bounce and ShakeRot callers
 * put into a Sequence. The fades work on every renderer below the object: a 2D Toolkit sprite's
 * colour, otherwise the material colour.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public static class GameObjectExtension
{
	/// <summary>
	/// Scales up by amount and back, count times, duration each.
	/// </summary>
	public static IHOTweenComponent Bounce(this GameObject go, float duration, int count, float amount = 0.2f)
	{
		return HOTween.To(go.transform, duration * 0.5f, new TweenParms().Prop("localScale", go.transform.localScale * (1f + amount)).Loops(count * 2, LoopType.Yoyo));
	}

	/// <summary>
	/// Swings about z by angle to each side and back to where it was, over duration.
	/// </summary>
	public static IHOTweenComponent ShakeRot(this GameObject go, float duration, float angle = 7f)
	{
		float[] swings = { angle, -2f * angle, 2f * angle, -angle };
		var seq = new Sequence();
		foreach (var swing in swings)
			seq.Append(HOTween.To(go.transform, duration / swings.Length, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, swing), EaseType.Linear, true).Beyond360())));
		return seq;
	}

	/// <summary>
	/// Pops the object up to full size.
	/// </summary>
	public static IHOTweenComponent Popup(this GameObject go, float duration)
	{
		return HOTween.To(go.transform, duration, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// Turns the object about z turns times over duration (a loading spinner).
	/// </summary>
	public static IHOTweenComponent Round(this GameObject go, int turns, float duration, bool clockwise)
	{
		return HOTween.To(go.transform, duration, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, (clockwise ? -360f : 360f) * turns), EaseType.Linear, true).Beyond360()));
	}

	/// <summary>
	/// Fades from clear up to alpha target.
	/// </summary>
	public static IHOTweenComponent FadeIn(this GameObject go, float duration, float target)
	{
		return Fade(go, duration, 0f, target, null);
	}

	/// <summary>
	/// Fades to clear, then destroys the object if asked and calls onComplete.
	/// </summary>
	public static IHOTweenComponent FadeOut(this GameObject go, float duration, bool destroy = false, Action onComplete = null)
	{
		return Fade(go, duration, -1f, 0f, () =>
		{
			if (destroy)
				UnityEngine.Object.Destroy(go);
			if (onComplete != null)
				onComplete();
		});
	}

	// from < 0 starts from the current alpha.
	static IHOTweenComponent Fade(GameObject go, float duration, float from, float to, Action onComplete)
	{
		var seq = new Sequence(new SequenceParms().OnComplete(() => { if (onComplete != null) onComplete(); }));
		foreach (var renderer in go.GetComponentsInChildren<Renderer>())
		{
			var sprite = renderer.GetComponent<tk2dBaseSprite>();
			Color color = sprite != null ? sprite.color : renderer.material.color;
			if (from >= 0f)
			{
				color.a = from;
				if (sprite != null) sprite.color = color; else renderer.material.color = color;
			}
			color.a = to;
			seq.Insert(0f, HOTween.To(sprite != null ? (object)sprite : renderer.material, duration, "color", color));
		}
		seq.Play();
		return seq;
	}
}
