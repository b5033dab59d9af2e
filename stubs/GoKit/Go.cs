// A small working replacement of GoKit, written from its callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Runs tweens from a driver object made on the first Go.to, setting each property by reflection
/// every frame until it reaches its end value.
/// </summary>
public enum EaseType
{
	/// <summary>
	/// Only these two curves exist here, where GoKit offers many more.
	/// </summary>
	Linear,
	ElasticOut
}

public class TweenConfig
{
	internal List<string> names = new List<string>();
	internal List<float> ends = new List<float>();
	internal EaseType easeType;
	internal Action<AbstractTween> completeHandler;

	/// <summary>
	/// Takes no relative flag here, so each end value is absolute.
	/// </summary>
	public TweenConfig floatProp(string name, float end)
	{
		names.Add(name);
		ends.Add(end);
		return this;
	}

	public TweenConfig setEaseType(EaseType easeType)
	{
		this.easeType = easeType;
		return this;
	}

	public TweenConfig onComplete(Action<AbstractTween> handler)
	{
		completeHandler = handler;
		return this;
	}
}

public class AbstractTween
{
	object target;
	float duration;
	float elapsed;
	TweenConfig config;
	float[] starts;

	internal AbstractTween(object target, float duration, TweenConfig config)
	{
		this.target = target;
		this.duration = duration;
		this.config = config;
		starts = new float[config.names.Count];
		for (int i = 0; i < starts.Length; i++) starts[i] = Get(config.names[i]);
	}

	// A float property or field, found by name.
	float Get(string name)
	{
		PropertyInfo property = target.GetType().GetProperty(name);
		if (property != null) return (float)property.GetValue(target);
		FieldInfo field = target.GetType().GetField(name);
		if (field == null) throw new Exception("GoKit: no float property named " + name + " on " + target.GetType().Name);
		return (float)field.GetValue(target);
	}

	void Set(string name, float value)
	{
		PropertyInfo property = target.GetType().GetProperty(name);
		if (property != null) property.SetValue(target, value);
		else target.GetType().GetField(name).SetValue(target, value);
	}

	static float Ease(EaseType easeType, float t)
	{
		if (easeType != EaseType.ElasticOut || t <= 0 || t >= 1) return t;
		return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
	}

	// Returns true once the tween is done.
	internal bool Step(float deltaTime)
	{
		elapsed += deltaTime;
		float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
		for (int i = 0; i < starts.Length; i++)
		{
			float end = config.ends[i];
			Set(config.names[i], t >= 1 ? end : starts[i] + (end - starts[i]) * Ease(config.easeType, t));
		}
		if (t < 1) return false;
		if (config.completeHandler != null) config.completeHandler(this);
		return true;
	}
}

public static class Go
{
	static List<AbstractTween> tweens = new List<AbstractTween>();
	static GoDriver driver;

	public static AbstractTween to(object target, float duration, TweenConfig config)
	{
		if (driver == null)
		{
			GameObject driverObject = new GameObject("GoKit");
			UnityEngine.Object.DontDestroyOnLoad(driverObject);
			driver = driverObject.AddComponent<GoDriver>();
		}
		AbstractTween tween = new AbstractTween(target, duration, config);
		tweens.Add(tween);
		return tween;
	}

	internal static void Update(float deltaTime)
	{
		foreach (AbstractTween tween in tweens.ToArray())
		{
			if (tween.Step(deltaTime)) tweens.Remove(tween);
		}
	}
}

class GoDriver : MonoBehaviour
{
	void Update()
	{
		Go.Update(Time.deltaTime);
	}
}
