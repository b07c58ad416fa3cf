// Stand-in for Prime31's GoKit tween library. A tween moves its target's properties (scale, position, or a named
// float/Color property) from their start to their end values over its duration, on frames, then calls its
// completion handler once. A chain plays its tweens one after the other.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Go
{
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		tween.play();
		return tween;
	}
}

public class GoTweenConfig
{
	internal readonly List<(string property, object end)> properties = new List<(string, object)>();
	internal Action<AbstractGoTween> completeHandler, updateHandler;

	/// <summary>The scripts tween to absolute values only (isRelative is always false).</summary>
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) => Add("localScale", endValue);

	public GoTweenConfig position(Vector3 endValue) => Add("position", endValue);

	public GoTweenConfig floatProp(string propertyName, float endValue) => Add(propertyName, endValue);

	/// <summary>
	/// isRelative is ignored here, so the end colour is always absolute; in GoKit a relative
	/// property tween adds the end value to the starting one.
	/// </summary>
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative) => Add(propertyName, endValue);

	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		completeHandler = onComplete;
		return this;
	}

	public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
	{
		updateHandler = onUpdate;
		return this;
	}

	GoTweenConfig Add(string property, object end)
	{
		properties.Add((property, end));
		return this;
	}
}

public abstract class AbstractGoTween
{
	protected Action<AbstractGoTween> completeHandler;

	/// <summary>
	/// Stored but never read in this stub; in GoKit this flag decides whether a finished tween is
	/// removed from Go's list of running tweens.
	/// </summary>
	public bool autoRemoveOnComplete { get; set; } = true;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) => completeHandler = onComplete;

	public void play() => Run.Runner.Instance.StartCoroutine(Play());

	/// <summary>Runs the tween to its end, then calls the completion handler.</summary>
	internal abstract IEnumerator Play();
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly float duration;
	readonly GoTweenConfig config;

	public GoTween(object target, float duration, GoTweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		completeHandler = config.completeHandler;
	}

	internal override IEnumerator Play()
	{
		var props = new List<(MemberInfo member, object from, object to)>();
		foreach (var (name, end) in config.properties)
		{
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var member = (MemberInfo)target.GetType().GetProperty(name, flags) ?? target.GetType().GetField(name, flags);
			props.Add((member, Get(member), end));
		}
		for (float elapsed = 0; ;)
		{
			float t = duration > 0 ? Math.Min(1, elapsed / duration) : 1;
			foreach (var (member, from, to) in props)
				Set(member, Lerp(from, to, t));
			config.updateHandler?.Invoke(this);
			if (t >= 1)
				break;
			yield return null;
			elapsed += Time.deltaTime;
		}
		completeHandler?.Invoke(this);
	}

	object Get(MemberInfo member) => member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target);

	void Set(MemberInfo member, object value)
	{
		if (member is PropertyInfo p)
			p.SetValue(target, value);
		else
			((FieldInfo)member).SetValue(target, value);
	}

	/// <summary>Interpolates floats, Vector3s and Colors.</summary>
	static object Lerp(object from, object to, float t)
	{
		float L(float a, float b) => a + (b - a) * t;
		switch (from)
		{
			case Vector3 a when to is Vector3 b:
				return new Vector3(L(a.x, b.x), L(a.y, b.y), L(a.z, b.z));
			case Color a when to is Color b:
				return new Color(L(a.r, b.r), L(a.g, b.g), L(a.b, b.b), L(a.a, b.a));
			default:
				return L(Convert.ToSingle(from), Convert.ToSingle(to));
		}
	}
}

public class GoTweenChain : AbstractGoTween
{
	readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	public GoTweenChain append(AbstractGoTween tween)
	{
		tweens.Add(tween);
		return this;
	}

	internal override IEnumerator Play()
	{
		foreach (var tween in tweens)
			for (var play = tween.Play(); play.MoveNext();)
				yield return play.Current;
		completeHandler?.Invoke(this);
	}
}
