// Stand-in for the iTween tween library: each tween is a component on its object that runs over
// game time, ends on the exact target and then sends "oncomplete" to "oncompletetarget" (default:
// the tweened object). Easing is linear.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string kind;
	Hashtable args;
	float time, delay, elapsed;
	bool began, done;
	Vector3 from, to;
	Quaternion fromRotation;
	List<Renderer> renderers = new List<Renderer>();
	Color[] fromColors, toColors;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	static Hashtable Args(string key, object value, float time) { return Hash(key, value, "time", time); }

	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Args("alpha", alpha, time)); }
	public static void FadeTo(GameObject target, Hashtable args)
	{
		float alpha = Convert.ToSingle(args["alpha"]);
		Launch(target, "color", args, tw => Array.ConvertAll(tw.fromColors, c => new Color(c.r, c.g, c.b, alpha)));
	}

	/// <summary>Sets the alpha now and fades back to the colours the renderers had.</summary>
	public static void FadeFrom(GameObject target, float alpha, float time)
	{
		var renderers = Renderers(target);
		Color[] back = renderers.ConvertAll(r => r.material.color).ToArray();
		foreach(Renderer r in renderers) r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, alpha);
		Launch(target, "color", Args("alpha", alpha, time), tw => back);
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		var color = (Color)args["color"];
		Launch(target, "color", args, tw => Array.ConvertAll(tw.fromColors, c => color));
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Args("scale", scale, time)); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args, null).to = (Vector3)args["scale"]; }

	/// <summary>Sets the scale now and scales back to the one the object had.</summary>
	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		Vector3 back = target.transform.localScale;
		target.transform.localScale = scale;
		Launch(target, "scale", Args("scale", scale, time), null).to = back;
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Args("amount", amount, time)); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "punchscale", args, null).to = (Vector3)args["amount"]; }
	public static void PunchPosition(GameObject target, Vector3 amount, float time) { Launch(target, "punchposition", Args("amount", amount, time), null).to = amount; }

	/// <summary>To a world position, or a local one with "islocal".</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args, null).to = (Vector3)args["position"]; }
	/// <summary>To a world rotation given as Euler angles.</summary>
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, "rotate", args, null).to = (Vector3)args["rotation"]; }

	/// <summary>Ends every tween of the object, with no callback.</summary>
	public static void Stop(GameObject target)
	{
		foreach(iTween tw in target.GetComponents<iTween>()) tw.End();
	}

	static List<Renderer> Renderers(GameObject go)
	{
		var list = new List<Renderer>(go.GetComponents<Renderer>());
		for(int i = 0; i < go.transform.childCount; i++) list.AddRange(Renderers(go.transform.GetChild(i).gameObject));
		return list;
	}

	Func<iTween, Color[]> colorTargets;

	static iTween Launch(GameObject target, string kind, Hashtable args, Func<iTween, Color[]> colorTargets)
	{
		foreach(iTween old in target.GetComponents<iTween>()) {
			if(old.kind == kind) old.End();
		}
		iTween tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.args = args;
		tw.colorTargets = colorTargets;
		// Only time, delay, the tween's value key, islocal, oncomplete and oncompletetarget are
		// read. iTween's easetype, looptype, speed and oncompleteparams have no effect here.
		tw.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		tw.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		if(tw.delay <= 0) tw.Begin();
		return tw;
	}

	void End()
	{
		done = true;
		Destroy(this);
	}

	bool IsLocal { get { return args.ContainsKey("islocal") && (bool)args["islocal"]; } }

	void Begin()
	{
		began = true;
		switch(kind) {
		case "color":
			renderers = Renderers(gameObject);
			fromColors = renderers.ConvertAll(r => r.material.color).ToArray();
			toColors = colorTargets(this);
			break;
		case "scale":
		case "punchscale":
			from = transform.localScale;
			break;
		case "punchposition":
			from = transform.localPosition;
			break;
		case "move":
			from = IsLocal ? transform.localPosition : transform.position;
			break;
		case "rotate":
			fromRotation = transform.rotation;
			break;
		}
	}

	void Apply(float t)
	{
		// A punch swings around where it began and comes back to it.
		float punch = Mathf.Sin(t * Mathf.PI * 4) * (1 - t);
		switch(kind) {
		case "color":
			for(int i = 0; i < renderers.Count; i++) renderers[i].material.color = Color.Lerp(fromColors[i], toColors[i], t);
			break;
		case "scale":
			transform.localScale = Vector3.Lerp(from, to, t);
			break;
		case "punchscale":
			transform.localScale = from + to * punch;
			break;
		case "punchposition":
			transform.localPosition = from + to * punch;
			break;
		case "move":
			if(IsLocal) transform.localPosition = Vector3.Lerp(from, to, t);
			else transform.position = Vector3.Lerp(from, to, t);
			break;
		case "rotate":
			transform.rotation = t >= 1 ? Quaternion.Euler(to) : Quaternion.Slerp(fromRotation, Quaternion.Euler(to), t);
			break;
		}
	}

	void Update()
	{
		if(done) return;
		elapsed += Time.deltaTime;
		if(!began) {
			if(elapsed < delay) return;
			elapsed -= delay;
			Begin();
		}
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		Apply(t);
		if(t >= 1) {
			End();
			if(args.ContainsKey("oncomplete")) {
				var target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
				// The message is sent with no argument, whereas iTween passes oncompleteparams
				// with it.
				target.SendMessage((string)args["oncomplete"]);
			}
		}
	}
}
