// Stand-in for the LeanTween tween library: the calls the game makes (move, moveLocal, moveLocalY,
// rotate, rotateZ, scale, cancel and the LTDescr setters), run on the engine's simulated clock.
// Every frame each tween advances by the scaled Time.deltaTime, so Time.timeScale 0 freezes it.
// A tween whose GameObject is destroyed stops without calling back.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
	linear,
	easeInOutQuad,
	pingPong
}

/// <summary>
/// A bezier path: the points of pts are the control points of one curve, from pts[0] to the last.
/// </summary>
public class LTBezierPath
{
	public Vector3[] pts;

	public LTBezierPath(Vector3[] pts)
	{
		this.pts = pts;
	}
}

/// <summary>
/// One running tween. The start value is read when the tween starts (after its delay). A leg is one
/// run from start to end (or back, when ping-ponging); loopCount counts legs, -1 means forever.
/// </summary>
public class LTDescr
{
	internal enum Kind { move, moveLocal, moveLocalY, moveLocalPath, rotate, rotateZ, scale }

	internal GameObject gameObject;
	internal Kind kind;
	internal Vector3 from, to;
	internal Vector3[] path;
	internal float time, delay, passed;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool pingPong, backward, started, removed;
	internal int loopCount = 1;
	internal Action onComplete;

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	/// <summary>Ping-pong forever, unless setLoopCount follows.</summary>
	public LTDescr setLoopPingPong()
	{
		return setLoopType(LeanTweenType.pingPong);
	}

	/// <summary>pingPong runs there and back; any other type restarts from the start. Forever, unless
	/// setLoopCount follows.</summary>
	public LTDescr setLoopType(LeanTweenType loopType)
	{
		pingPong = loopType == LeanTweenType.pingPong;
		loopCount = -1;
		return this;
	}

	public LTDescr setLoopCount(int loopCount)
	{
		this.loopCount = loopCount;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>The game passes false, so the object is never turned.</summary>
	public LTDescr setOrientToPath(bool doesOrient)
	{
		return this;
	}

	/// <summary>Advances by dt; false once the tween is over (finished or its object destroyed).</summary>
	internal bool Update(float dt)
	{
		if (!gameObject)
			return false;
		if (delay > 0) {
			delay -= dt;
			if (delay > 0)
				return true;
			dt = -delay;
			delay = 0;
		}
		if (!started) {
			started = true;
			from = Read();
		}
		passed += dt;
		while (passed >= time) {
			Apply(1);
			if (loopCount > 0)
				loopCount--;
			if (loopCount == 0) {
				if (onComplete != null)
					onComplete();
				return false;
			}
			passed = time > 0 ? passed - time : 0;
			if (pingPong)
				backward = !backward;
			if (time <= 0)
				return true;
		}
		Apply(passed / time);
		return true;
	}

	Vector3 Read()
	{
		Transform t = gameObject.transform;
		switch (kind) {
		case Kind.move: return t.position;
		case Kind.moveLocal: return t.localPosition;
		case Kind.moveLocalY: return new Vector3(0, t.localPosition.y, 0);
		case Kind.rotate: return t.eulerAngles;
		case Kind.rotateZ: return new Vector3(0, 0, t.localEulerAngles.z);
		case Kind.scale: return t.localScale;
		default: return Vector3.zero;
		}
	}

	/// <summary>Sets the value at ratio r of the current leg.</summary>
	void Apply(float r)
	{
		float k = ease == LeanTweenType.easeInOutQuad
			? (r < 0.5f ? 2 * r * r : 1 - (2 - 2 * r) * (2 - 2 * r) / 2)
			: r;
		if (backward)
			k = 1 - k;
		Transform t = gameObject.transform;
		Vector3 v = Vector3.Lerp(from, to, k);
		switch (kind) {
		case Kind.move:
			t.position = v;
			break;
		case Kind.moveLocal:
			t.localPosition = v;
			break;
		case Kind.moveLocalY:
			Vector3 lp = t.localPosition;
			t.localPosition = new Vector3(lp.x, v.y, lp.z);
			break;
		case Kind.moveLocalPath:
			t.localPosition = Bezier(path, k);
			break;
		case Kind.rotate:
			t.eulerAngles = v;
			break;
		case Kind.rotateZ:
			Vector3 e = t.localEulerAngles;
			t.localEulerAngles = new Vector3(e.x, e.y, v.z);
			break;
		case Kind.scale:
			t.localScale = v;
			break;
		}
	}

	static Vector3 Bezier(Vector3[] pts, float k)
	{
		Vector3[] p = (Vector3[])pts.Clone();
		for (int n = p.Length - 1; n > 0; n--)
			for (int i = 0; i < n; i++)
				p[i] = Vector3.Lerp(p[i], p[i + 1], k);
		return p[0];
	}
}

public static class LeanTween
{
	static List<LTDescr> tweens = new List<LTDescr>();

	static LeanTween()
	{
		Time.onFrame += Tick;
	}

	static void Tick()
	{
		float dt = Time.deltaTime;
		// Tweens started by a callback during this pass begin on the next frame.
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.removed)
				continue;
			if (!d.Update(dt)) {
				d.removed = true;
				tweens.Remove(d);
			}
		}
	}

	static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, Vector3 to, float time)
	{
		LTDescr d = new LTDescr();
		d.gameObject = gameObject;
		d.kind = kind;
		d.to = to;
		d.time = time;
		tweens.Add(d);
		return d;
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.move, to, time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.moveLocal, to, time);
	}

	/// <summary>Moves the local position along the bezier whose control points are to (from to[0]).</summary>
	public static LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time)
	{
		LTDescr d = Add(gameObject, LTDescr.Kind.moveLocalPath, Vector3.zero, time);
		d.path = to;
		return d;
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.moveLocalY, new Vector3(0, to, 0), time);
	}

	/// <summary>Turns the euler angles from their value at the start to to.</summary>
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.rotate, to, time);
	}

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.rotateZ, new Vector3(0, 0, to), time);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.scale, to, time);
	}

	/// <summary>Stops every tween on gameObject; their OnComplete is not called.</summary>
	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr d in tweens.ToArray()) {
			if (d.gameObject == gameObject) {
				d.removed = true;
				tweens.Remove(d);
			}
		}
	}
}
