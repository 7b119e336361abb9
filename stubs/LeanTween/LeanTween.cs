// Stand-in for the LeanTween tween library: LeanTween starts tweens of position, scale, colour and size
// and delayed calls, run from the frame loop; LTDescr sets a tween's ease, loop, delay, start and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	static Runner s_Runner;

	static Runner Host
	{
		get
		{
			if (s_Runner == null)
			{
				var go = new GameObject("[LeanTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<Runner>();
			}
			return s_Runner;
		}
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, d => Between(d.m_From ?? t.position, to, v => t.position = v));
	}

	public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
	{
		return Add(rectTransform.gameObject, time, d => Between(d.m_From ?? rectTransform.anchoredPosition3D, to, v => rectTransform.anchoredPosition3D = v));
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, d => Between(d.m_From ?? t.localPosition, to, v => t.localPosition = v));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, time, d => Between(d.m_From ?? t.localScale, to, v => t.localScale = v));
	}

	public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
	{
		return scale(rectTransform.gameObject, to, time);
	}

	public static LTDescr size(RectTransform rectTransform, Vector2 to, float time)
	{
		return Add(rectTransform.gameObject, time, d =>
		{
			Vector2 from = rectTransform.sizeDelta;
			return p => rectTransform.sizeDelta = p == 1 ? to : from + (to - from) * p;
		});
	}

	/// <summary>
	/// The colour of the object's SpriteRenderer, else of its UI Graphic.
	/// </summary>
	public static LTDescr color(GameObject gameObject, Color to, float time)
	{
		var sprite = gameObject.GetComponent<SpriteRenderer>();
		if (sprite != null) return Tint(gameObject, () => sprite.color, c => sprite.color = c, to, time);
		return Tint(gameObject, gameObject.GetComponent<Graphic>(), to, time);
	}

	public static LTDescr color(RectTransform rectTransform, Color to, float time)
	{
		return Tint(rectTransform.gameObject, rectTransform.GetComponent<Graphic>(), to, time);
	}

	public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
	{
		return Tint(rectTransform.gameObject, rectTransform.GetComponent<Text>(), to, time);
	}

	public static LTDescr delayedCall(float delay, Action callback)
	{
		return delayedCall(null, delay, callback);
	}

	/// <summary>
	/// Calls back after the delay, unless the object is destroyed or its tweens cancelled before.
	/// </summary>
	public static LTDescr delayedCall(GameObject gameObject, float delay, Action callback)
	{
		return Add(gameObject, 0, null).setDelay(delay).setOnComplete(callback);
	}

	/// <summary>
	/// Stops the object's tweens where they are, without their completion calls.
	/// </summary>
	public static void cancel(GameObject gameObject)
	{
		if (s_Runner == null) return;
		foreach (LTDescr d in s_Runner.Tweens)
			if (ReferenceEquals(d.m_Target, gameObject)) d.m_Done = true;
	}

	public static void cancel(RectTransform rectTransform)
	{
		cancel(rectTransform.gameObject);
	}

	public static void cancelAll()
	{
		if (s_Runner == null) return;
		foreach (LTDescr d in s_Runner.Tweens) d.m_Done = true;
	}

	static LTDescr Tint(GameObject gameObject, Graphic graphic, Color to, float time)
	{
		// With no Graphic to colour the tween only keeps its time and callbacks.
		if (graphic == null) return Add(gameObject, time, null);
		return Tint(gameObject, () => graphic.color, c => graphic.color = c, to, time);
	}

	static LTDescr Tint(GameObject gameObject, Func<Color> get, Action<Color> set, Color to, float time)
	{
		return Add(gameObject, time, d =>
		{
			Color from = d.m_FromColor ?? get();
			return p => set(p == 1 ? to : from + (to - from) * p);
		});
	}

	static Action<float> Between(Vector3 from, Vector3 to, Action<Vector3> set)
	{
		return p => set(p == 1 ? to : from + (to - from) * p);
	}

	static LTDescr Add(GameObject target, float time, Func<LTDescr, Action<float>> begin)
	{
		var d = new LTDescr { m_Target = target, m_Time = time, m_Begin = begin, m_Frame = Time.frameCount };
		Host.Tweens.Add(d);
		return d;
	}

	sealed class Runner : MonoBehaviour
	{
		public readonly List<LTDescr> Tweens = new List<LTDescr>();

		void Update()
		{
			// Callbacks may add tweens (they wait for the next frame) and cancel some (marked done).
			for (int i = 0; i < Tweens.Count; i++)
			{
				LTDescr d = Tweens[i];
				if (d.m_Done || d.m_Frame == Time.frameCount) continue;
				d.Step(Time.deltaTime);
			}
			Tweens.RemoveAll(d => d.m_Done);
		}
	}
}

/// <summary>
/// One tween: its settings, and its state as the frames go by.
/// </summary>
public class LTDescr
{
	internal GameObject m_Target;   // null for a delayed call with no object
	internal float m_Time, m_Delay, m_Passed;
	internal int m_Frame;           // frame it was made in: it moves from the next one on
	internal int m_Legs = 1;        // runs to the target and back, one leg each way; 0 = forever
	internal bool m_Started, m_Done, m_DestroyOnComplete;
	internal Func<float, float> m_Ease = Linear;
	internal Func<LTDescr, Action<float>> m_Begin;   // reads the start value, gives the setter by progress
	internal Action<float> m_Apply;
	internal Vector3? m_From;
	internal Color? m_FromColor;
	internal Action m_OnStart, m_OnComplete;

	internal void Step(float deltaTime)
	{
		// A destroyed target (not a missing one) just ends the tween.
		if (!ReferenceEquals(m_Target, null) && m_Target == null)
		{
			m_Done = true;
			return;
		}
		m_Passed += deltaTime;
		if (m_Passed < m_Delay) return;
		if (!m_Started)
		{
			m_Started = true;
			if (m_Begin != null) m_Apply = m_Begin(this);
			m_OnStart?.Invoke();
			if (m_Done) return;
		}
		float t = m_Passed - m_Delay;
		if (m_Legs == 0 || t < m_Time * m_Legs)
		{
			int leg = (int)(t / m_Time);
			float p = t / m_Time - leg;
			m_Apply?.Invoke(m_Ease(leg % 2 == 0 ? p : 1 - p));
			return;
		}
		m_Apply?.Invoke(m_Legs % 2);
		m_Done = true;
		if (m_DestroyOnComplete) UnityEngine.Object.Destroy(m_Target);
		m_OnComplete?.Invoke();
	}

	public LTDescr setDelay(float delay) { m_Delay = delay; return this; }
	public LTDescr setFrom(Vector3 from) { m_From = from; return this; }
	public LTDescr setFromColor(Color from) { m_FromColor = from; return this; }
	public LTDescr setOnStart(Action onStart) { m_OnStart = onStart; return this; }
	public LTDescr setOnComplete(Action onComplete) { m_OnComplete = onComplete; return this; }
	public LTDescr setDestroyOnComplete(bool destroy) { m_DestroyOnComplete = destroy; return this; }

	/// <summary>
	/// To the target and back to the start value, forever.
	/// </summary>
	public LTDescr setLoopPingPong() { m_Legs = 0; return this; }

	/// <summary>
	/// To the target and back, that many times; it then ends on the start value.
	/// </summary>
	public LTDescr setLoopPingPong(int loops) { m_Legs = 2 * loops; return this; }

	public LTDescr setEaseInQuad() { m_Ease = p => p * p; return this; }
	public LTDescr setEaseOutQuad() { m_Ease = p => 1 - (1 - p) * (1 - p); return this; }
	public LTDescr setEaseOutCubic() { m_Ease = p => 1 - Pow(1 - p, 3); return this; }
	public LTDescr setEaseOutQuint() { m_Ease = p => 1 - Pow(1 - p, 5); return this; }
	public LTDescr setEaseInSine() { m_Ease = p => 1 - (float)Math.Cos(p * Math.PI / 2); return this; }
	public LTDescr setEaseOutCirc() { m_Ease = p => (float)Math.Sqrt(1 - (1 - p) * (1 - p)); return this; }
	public LTDescr setEaseInExpo() { m_Ease = p => p == 0 ? 0 : Pow(2, 10 * (p - 1)); return this; }
	public LTDescr setEaseOutExpo() { m_Ease = p => p == 1 ? 1 : 1 - Pow(2, -10 * p); return this; }

	public LTDescr setEaseInOutExpo()
	{
		m_Ease = p => p == 0 || p == 1 ? p : p < 0.5f ? Pow(2, 20 * p - 10) / 2 : 1 - Pow(2, 10 - 20 * p) / 2;
		return this;
	}

	// The Back eases overshoot the ends by about a tenth of the way.
	const float Overshoot = 1.70158f;
	public LTDescr setEaseInBack() { m_Ease = p => p * p * ((Overshoot + 1) * p - Overshoot); return this; }
	public LTDescr setEaseOutBack() { m_Ease = p => 1 + (Overshoot + 1) * Pow(p - 1, 3) + Overshoot * Pow(p - 1, 2); return this; }

	/// <summary>
	/// Swings past the target and settles on it, as on a damped spring.
	/// </summary>
	public LTDescr setEaseSpring() { m_Ease = p => 1 - Pow(1 - p, 3) * (float)Math.Cos(3 * Math.PI * p); return this; }

	static float Linear(float p) { return p; }

	static float Pow(float x, float y) { return (float)Math.Pow(x, y); }
}
