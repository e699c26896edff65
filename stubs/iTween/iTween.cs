// Stand-in for the game's customised iTween: tweens that move, rotate, scale, colour and pass
// values over frames, with delay, easing, loop types, local or world space, onupdate/oncomplete
// by method name on a target object or as an Action, ignore-time-scale, the PARAM_LIST keys
// next to the string keys, and Stop. Each tween is a component on the object it drives.
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutQuad,
		easeOutCubic,
		easeInOutQuad,
		easeInOutQuart,
		easeInOutSine,
		easeOutExpo,
		easeOutBack,
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong,
	}

	/// <summary>Keys that stand beside the string keys of Hash.</summary>
	public enum PARAM_LIST
	{
		X,
		Y,
		TIME,
		DELAY,
		EASE_TYPE,
		LOOP_TYPE,
		IS_LOCAL,
		COLOR,
		FROM,
		TO,
		CALL_UPDATE_METHOD,
		TARGET_UPDATE_METHOD,
		CALL_END_METHOD,
		CALL_END_METHOD_TARGET,
		IGNORE_TIME_SCLAE,
	}

	private enum Kind
	{
		Move,
		Rotate,
		Scale,
		Color,
		Value,
	}

	private static readonly Dictionary<PARAM_LIST, string> KeyNames = new Dictionary<PARAM_LIST, string>
	{
		{ PARAM_LIST.X, "x" },
		{ PARAM_LIST.Y, "y" },
		{ PARAM_LIST.TIME, "time" },
		{ PARAM_LIST.DELAY, "delay" },
		{ PARAM_LIST.EASE_TYPE, "easetype" },
		{ PARAM_LIST.LOOP_TYPE, "looptype" },
		{ PARAM_LIST.IS_LOCAL, "islocal" },
		{ PARAM_LIST.COLOR, "color" },
		{ PARAM_LIST.FROM, "from" },
		{ PARAM_LIST.TO, "to" },
		{ PARAM_LIST.CALL_UPDATE_METHOD, "onupdate" },
		{ PARAM_LIST.TARGET_UPDATE_METHOD, "onupdatetarget" },
		{ PARAM_LIST.CALL_END_METHOD, "oncomplete" },
		{ PARAM_LIST.CALL_END_METHOD_TARGET, "oncompletetarget" },
		{ PARAM_LIST.IGNORE_TIME_SCLAE, "ignoretimescale" },
	};

	private Kind kind;
	private Hashtable args;
	private float time = 1f;
	private float delay;
	private EaseType easeType = EaseType.easeOutExpo;
	private LoopType loopType = LoopType.none;
	private bool isLocal;
	private bool ignoreTimeScale;
	private bool running;
	private bool reverse;
	private float elapsed;
	private Vector3 startVector;
	private Vector3 endVector;
	private Vector3[] path;
	private float startValue;
	private float endValue;
	private readonly Dictionary<object, Color> startColors = new Dictionary<object, Color>();
	private Color endColor;

	#region the calls

	/// <summary>Pairs of keys and values; string keys are case-insensitive, PARAM_LIST keys stand for their names.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// A trailing key without a value is dropped here, unlike iTween, which logs an error for
		// an odd argument count and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string key = args[i] is PARAM_LIST p ? KeyNames[p] : args[i].ToString().ToLowerInvariant();
			table[key] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Kind.Move, Hash("amount", amount, "time", time, "by", true));
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		args = (Hashtable)args.Clone();
		args["by"] = true;
		Launch(target, Kind.Move, args);
	}

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		Launch(target, Kind.Rotate, Hash("rotation", rotation, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.Color, args); }

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	/// <summary>Stops every tween.</summary>
	public static void Stop()
	{
		foreach (GameObject go in EngineLoop.Objects)
		{
			Stop(go);
		}
	}

	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (iTween tween in Tweens(target))
		{
			tween.Dispose();
		}
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (includechildren && target != null)
		{
			foreach (Transform child in target.transform)
			{
				Stop(child.gameObject, true);
			}
		}
	}

	/// <summary>Exponential ease out from start to end at t (0..1).</summary>
	public static float easeOutExpo(float start, float end, float value)
	{
		return (end - start) * (1f - (float)Math.Pow(2f, -10f * value)) + start;
	}

	private static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = Number(args["time"], 1f);
		tween.delay = Number(args["delay"], 0f);
		if (args["easetype"] is EaseType ease) tween.easeType = ease;
		if (args["looptype"] is LoopType loop) tween.loopType = loop;
		tween.isLocal = args["islocal"] is bool local && local;
		tween.ignoreTimeScale = args["ignoretimescale"] is bool ignore && ignore;
		if (tween.delay <= 0f)
		{
			tween.Begin();
		}
	}

	private static List<iTween> Tweens(GameObject go)
	{
		return go.m_Components.FindAll(c => c is iTween).ConvertAll(c => (iTween)c);
	}

	private static float Number(object value, float fallback)
	{
		return value == null ? fallback : Convert.ToSingle(value);
	}

	#endregion

	#region the tween

	private void Begin()
	{
		running = true;
		foreach (iTween other in Tweens(gameObject))
		{
			if (other != this && other.running && other.kind == kind && kind != Kind.Value)
			{
				other.Dispose();
			}
		}
		switch (kind)
		{
			case Kind.Move:
				startVector = isLocal ? transform.localPosition : transform.position;
				if (args["path"] is Vector3[] points && points.Length > 0)
				{
					path = new Vector3[points.Length + 1];
					path[0] = startVector;
					points.CopyTo(path, 1);
					endVector = points[points.Length - 1];
				}
				else if (args.ContainsKey("by"))
				{
					Vector3 amount = args["amount"] is Vector3 a ? a : Axes(Vector3.zero);
					endVector = startVector + (isLocal ? amount : transform.rotation * amount);
				}
				else
				{
					endVector = args["position"] is Vector3 p ? p : Axes(startVector);
				}
				break;
			case Kind.Rotate:
				startVector = isLocal ? transform.localEulerAngles : transform.eulerAngles;
				endVector = args["rotation"] is Vector3 r ? r : Axes(startVector);
				for (int i = 0; i < 3; i++)
				{
					// The shortest way round.
					float d = ((endVector[i] - startVector[i]) % 360f + 540f) % 360f - 180f;
					endVector[i] = startVector[i] + d;
				}
				break;
			case Kind.Scale:
				startVector = transform.localScale;
				endVector = args["scale"] is Vector3 s ? s : Axes(startVector);
				break;
			case Kind.Color:
				endColor = args["color"] is Color c ? c : UnityEngine.Color.white;
				foreach (object part in Colored())
				{
					startColors[part] = GetColor(part);
				}
				break;
			case Kind.Value:
				startValue = Number(args["from"], 0f);
				endValue = Number(args["to"], 0f);
				break;
		}
	}

	private Vector3 Axes(Vector3 from)
	{
		return new Vector3(Number(args["x"], from.x), Number(args["y"], from.y), Number(args["z"], from.z));
	}

	private void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!running)
		{
			delay -= dt;
			if (delay > 0f)
			{
				return;
			}
			Begin();
			dt = -delay;
		}
		elapsed += dt;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float e = Ease(reverse ? 1f - t : t);
		Apply(e);
		CallUpdate(e);
		if (t < 1f)
		{
			return;
		}
		switch (loopType)
		{
			case LoopType.loop:
				elapsed = 0f;
				break;
			case LoopType.pingPong:
				elapsed = 0f;
				reverse = !reverse;
				break;
			default:
				Dispose();
				CallComplete();
				break;
		}
	}

	private float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.linear: return t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeOutCubic: return 1f - (float)Math.Pow(1f - t, 3);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
			case EaseType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 4) / 2f;
			case EaseType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
			case EaseType.easeOutBack: return 1f + 2.70158f * (float)Math.Pow(t - 1f, 3) + 1.70158f * (float)Math.Pow(t - 1f, 2);
			default: return t >= 1f ? 1f : easeOutExpo(0f, 1f, t);
		}
	}

	private void Apply(float e)
	{
		switch (kind)
		{
			case Kind.Move:
				Vector3 position = path != null ? OnPath(e) : Vector3.LerpUnclamped(startVector, endVector, e);
				if (path != null && args["orienttopath"] is bool orient && orient)
				{
					Vector3 ahead = OnPath(Mathf.Min(1f, e + 0.01f));
					Vector3 current = isLocal ? transform.localPosition : transform.position;
					if ((ahead - position).sqrMagnitude > 1e-8f) transform.LookAt(isLocal && transform.parent != null ? transform.parent.TransformPoint(ahead) : ahead);
					else if ((position - current).sqrMagnitude > 1e-8f) transform.LookAt(isLocal && transform.parent != null ? transform.parent.TransformPoint(position) : position);
				}
				else if (args["orienttopath"] is bool look && look)
				{
					Vector3 current = isLocal ? transform.localPosition : transform.position;
					Vector3 dir = position - current;
					if (dir.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(isLocal && transform.parent != null ? transform.parent.rotation * dir : dir, Vector3.up);
				}
				if (isLocal) transform.localPosition = position; else transform.position = position;
				break;
			case Kind.Rotate:
				Vector3 euler = Vector3.LerpUnclamped(startVector, endVector, e);
				if (isLocal) transform.localEulerAngles = euler; else transform.eulerAngles = euler;
				break;
			case Kind.Scale:
				transform.localScale = Vector3.LerpUnclamped(startVector, endVector, e);
				break;
			case Kind.Color:
				foreach (KeyValuePair<object, Color> part in startColors)
				{
					Color from = part.Value;
					SetColor(part.Key, new Color(from.r + (endColor.r - from.r) * e, from.g + (endColor.g - from.g) * e, from.b + (endColor.b - from.b) * e, from.a + (endColor.a - from.a) * e));
				}
				break;
		}
	}

	/// <summary>The point at e along the path, each leg taking an equal share.</summary>
	private Vector3 OnPath(float e)
	{
		int legs = path.Length - 1;
		float at = Mathf.Clamp01(e) * legs;
		int leg = Math.Min((int)at, legs - 1);
		// Each leg is a straight line here, unlike iTween, which runs a Catmull-Rom curve through
		// the path points; for example, three given points plus the start make three legs, so e =
		// 0.5 gives at = 1.5, the midpoint of the second leg.
		return Vector3.LerpUnclamped(path[leg], path[leg + 1], at - leg);
	}

	private IEnumerable<object> Colored()
	{
		foreach (Component c in GetComponentsInChildren<Component>(true))
		{
			if (c is tk2dBaseSprite || c is TMP_Text || c is Renderer)
			{
				yield return c;
			}
		}
	}

	private static Color GetColor(object part)
	{
		switch (part)
		{
			case tk2dBaseSprite sprite: return sprite.color;
			case TMP_Text text: return text.color;
			default: return ((Renderer)part).material.color;
		}
	}

	private static void SetColor(object part, Color color)
	{
		switch (part)
		{
			case tk2dBaseSprite sprite: sprite.color = color; break;
			case TMP_Text text: text.color = color; break;
			default: ((Renderer)part).material.color = color; break;
		}
	}

	private void CallUpdate(float e)
	{
		object onUpdate = args["onupdate"];
		if (onUpdate == null)
		{
			return;
		}
		object value = kind == Kind.Value ? (object)(startValue + (endValue - startValue) * e) : null;
		if (onUpdate is Action<object> action)
		{
			action(value);
		}
		else if (onUpdate is string method)
		{
			GameObject target = args["onupdatetarget"] as GameObject ?? gameObject;
			target.SendMessage(method, value);
		}
	}

	private void CallComplete()
	{
		object onComplete = args["oncomplete"];
		if (onComplete is Action action)
		{
			action();
		}
		else if (onComplete is string method)
		{
			GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
			if (target)
			{
				target.SendMessage(method);
			}
		}
	}

	private void Dispose()
	{
		running = false;
		enabled = false;
		Destroy(this);
	}

	#endregion
}
