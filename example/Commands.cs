/*
 * The example's typed commands (README lists them): frames, keys, axes, buttons, GUI clicks and sliders, the
 * contacts that the physics engine would report, animation-event messages, and views of objects,
 * saved prefs and the GUI. Tests feed the same commands.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Commands
{
	/// <summary>
	/// Every reply the commands write goes through this writer, so assigning another TextWriter
	/// redirects them. Errors thrown inside a sent method go to Engine.Write instead.
	/// </summary>
	public static TextWriter Out = Console.Out;

	/// <summary>Runs one command line; false once the host should stop.</summary>
	public static bool Run(string line)
	{
		// RemoveEmptyEntries makes runs of spaces count as one separator. A blank line, or one
		// whose first word starts with #, is skipped and keeps the host running.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		// This is everything after the command word with its inner spaces kept, so "click Start
		// Race" gives "Start Race" for names that contain spaces.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			switch (words[0])
			{
				case "wait": Engine.Run(Number(words[1])); break;
				// Key presses and button presses are followed by one Engine.Frame call. Hold and
				// release only change HostInput and call no Engine method.
				case "key": HostInput.Press(Key(words[1])); Engine.Frame(); break;
				case "hold": HostInput.Hold(Key(words[1])); break;
				case "release": HostInput.Release(Key(words[1])); break;
				// The axis name is every word between the command and the last one, and the last
				// word is the value. For example, "axis Mouse X 0.5" sets "Mouse X" to 0.5.
				case "axis": HostInput.SetAxis(string.Join(" ", words, 1, words.Length - 2), Number(words[^1])); break;
				case "button": HostInput.PressButton(rest); Engine.Frame(); break;
				case "click":
					HostGui.Click(rest);
					Engine.Frame();
					// LastClickTaken is read only after Engine.Frame has run, so the notice means
					// the frame offered no such control.
					if (!HostGui.LastClickTaken) Out.WriteLine("(no \"" + rest + "\" to click in this frame)");
					break;
				case "slide":
					HostGui.Slide(int.Parse(words[1]), Number(words[2]));
					Engine.Frame();
					if (!HostGui.LastSlideTaken) Out.WriteLine("(no slider " + words[1] + " in this frame)");
					break;
				case "enter": case "exit": Contact(words[0], rest); break;
				case "hit": Contact("hit", rest); break;
				// With no fourth word the argument is null, and Send then looks only for
				// parameterless methods.
				case "send": Send(words[1], words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null); break;
				case "velocity": Player().rigidbody.velocity = new Vector3(Number(words[1]), Number(words[2]), Number(words[3])); break;
				case "inspect": Inspect(Find(rest)); break;
				case "prefs": Out.WriteLine(rest + " = " + PlayerPrefsX.Describe(rest)); break;
				case "gui":
					foreach (string text in HostGui.LastFrameTexts) Out.WriteLine("  " + text);
					for (int i = 0; i < HostGui.LastFrameSliders.Count; i++)
						Out.WriteLine("  slider " + i + " = " + Show(HostGui.LastFrameSliders[i].value) + " (" + Show(HostGui.LastFrameSliders[i].left) + " to " + Show(HostGui.LastFrameSliders[i].right) + ")");
					break;
				case "quit": return false;
				default: Out.WriteLine("(unknown command: " + words[0] + ")"); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException || e is InvalidCastException)
		{
			Out.WriteLine("(" + e.Message + ")");
		}
		// Even after a command that succeeded, this returns false once anything it ran has set
		// Engine.QuitRequested.
		return !Engine.QuitRequested;
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse the same under every locale, while "0,5" throws
	/// FormatException.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	/// <summary>
	/// The match is case-insensitive, so "space" gives KeyCode.Space.
	/// </summary>
	static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

	/// <summary>
	/// The null case becomes an exception here so that Run's catch reports it.
	/// </summary>
	static GameObject Find(string name) =>
		GameObject.Find(name) ?? throw new InvalidOperationException("no active object " + name);

	static GameObject Player()
	{
		Kart kart = (Kart)Object.FindObjectOfType(typeof(Kart));
		return kart ? kart.gameObject : throw new InvalidOperationException("no player kart");
	}

	/// <summary>
	/// `enter NAME [by OBJ]`, `exit …`, `hit …`: OBJ (the player kart by default) is moved to NAME
	/// and its collider enters or leaves NAME's trigger, both sides hearing of it as in Unity; or
	/// NAME gets OnCollisionEnter from OBJ.
	/// </summary>
	static void Contact(string kind, string rest)
	{
		int by = rest.IndexOf(" by ", StringComparison.Ordinal);
		GameObject zone = Find(by < 0 ? rest : rest.Substring(0, by));
		// The split is at the first " by ". For example, "enter StartPortal by AI_Kart0" gives the
		// zone "StartPortal" and the other object "AI_Kart0", since by + 4 skips the separator.
		GameObject other = by < 0 ? Player() : Find(rest.Substring(by + 4));
		if (kind == "hit")
		{
			// An object without a rigidbody reports a zero velocity.
			Vector3 velocity = other.rigidbody ? other.rigidbody.velocity : Vector3.zero;
			zone.SendMessage("OnCollisionEnter", new Collision(other, velocity), SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// Both colliders are resolved before anything moves or hears a message, so a missing
			// collider aborts the contact with no side effects.
			Collider zoneCollider = ColliderOf(zone), otherCollider = ColliderOf(other);
			string message = kind == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
			if (kind == "enter") other.transform.position = zone.transform.position;
			zone.SendMessage(message, otherCollider, SendMessageOptions.DontRequireReceiver);
			// The zone's handler runs first and may have destroyed the other object, so it is
			// tested again here.
			if (other) other.SendMessage(message, zoneCollider, SendMessageOptions.DontRequireReceiver);
		}
		Engine.Frame();
	}

	static Collider ColliderOf(GameObject go) =>
		go.collider ?? (Collider)go.GetComponentInChildren(typeof(Collider)) ?? throw new InvalidOperationException(go.name + " has no collider");

	/// <summary>
	/// `send NAME METHOD [ARG]`, as an animation clip's event: the argument is converted to the
	/// method's parameter type (an AudioClip parameter gets a placeholder clip of that name), and an
	/// IEnumerator method starts as a coroutine.
	/// </summary>
	static void Send(string name, string method, string arg)
	{
		bool sent = false;
		foreach (MonoBehaviour script in Find(name).GetComponents(typeof(MonoBehaviour)))
		{
			// The first method matching the name and the parameter count (0 without an argument, 1
			// with one) is taken, private ones included.
			MethodInfo info = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
			if (info == null) continue;
			Type type = arg == null ? null : info.GetParameters()[0].ParameterType;
			// "3" becomes 3 for an int and "0.5" becomes 0.5 for a float. An unconvertible
			// argument throws out of the loop, so later scripts on the object are not tried.
			object[] args = arg == null ? new object[0] : new[] { type == typeof(AudioClip) ? Parts.Clip(arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
			try
			{
				if (info.Invoke(script, args) is IEnumerator routine) script.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				// An exception inside the method is logged, the remaining scripts still run, and
				// the method still counts as sent.
				Engine.Write("Error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + script.GetType().Name + "." + method + ")");
			}
			sent = true;
		}
		if (!sent) Out.WriteLine("(" + name + " has no " + method + ")");
		Engine.Frame();
	}

	/// <summary>`inspect NAME`: place, state and every component's public values.</summary>
	static void Inspect(GameObject go)
	{
		Transform t = go.transform;
		Out.WriteLine(go.name + (go.activeSelf ? "" : " (inactive)") + " at " + t.position + " rotation " + t.eulerAngles + " scale " + t.localScale);
		foreach (Component c in go.GetComponents(typeof(Component)))
		{
			if (c is Transform) continue;
			Out.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
			Type type = c.GetType();
			// For scripts outside the engine's assembly only public fields are listed. For engine
			// components the list is public non-indexed properties not declared on Component,
			// Object or Behaviour, followed by public fields.
			bool script = c is MonoBehaviour && type.Assembly != typeof(MonoBehaviour).Assembly;
			var values = script
				? type.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => (f.Name, f.GetValue(c)))
				: type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
					.Where(p => p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(Object) && p.DeclaringType != typeof(Behaviour) && p.GetIndexParameters().Length == 0)
					.Select(p => (p.Name, Safe(() => p.GetValue(c))))
					.Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => (f.Name, f.GetValue(c))));
			foreach (var (name, value) in values) Out.WriteLine("    " + name + " = " + Show(value));
		}
	}

	static object Safe(Func<object> get)
	{
		// A throwing getter reaches this point wrapped by reflection and prints as "?".
		try { return get(); } catch (TargetInvocationException) { return "?"; }
	}

	static string Show(object value)
	{
		// Unity's overloaded truth test shows destroyed objects as "null". Materials also show
		// their shader, offset and colour.
		if (value is Object o) return o ? o.name + (o is Material m ? " (shader " + (m.shader ? m.shader.name : "none") + ", offset " + m.mainTextureOffset + ", color " + m.color + ")" : "") : "null";
		if (value is string s) return "\"" + s + "\"";
		if (value is IEnumerable list && !(value is string))
		{
			var items = list.Cast<object>().ToList();
			// Nested values are shown recursively, capped at 40 items. For example, a 50-element
			// array prints 40 items and then ", …".
			return "[" + string.Join(", ", items.Take(40).Select(Show)) + (items.Count > 40 ? ", …" : "") + "]";
		}
		// Invariant culture keeps the decimal point a dot.
		return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
