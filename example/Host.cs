using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's part: creates the GameMgr object and runs the typed commands (wait, call, tap, key, pause, resume, show).
/// After each command it prints the texts that changed on screen.
/// </summary>
public class Host {
	/// <summary>
	/// Snapshot of enabled, non-empty visible texts taken by the last PrintChanges; Show reads
	/// texts but leaves it untouched.
	/// </summary>
	Dictionary<Text, string> shown = new Dictionary<Text, string>();

	public void Start() {
		GameMgr gameMgr = new GameObject("GameMgr").AddComponent<GameMgr>();
		// Passing true includes Cores on inactive objects, so Cores under views that GameMgr.Awake
		// hid are set up too.
		foreach (Core core in gameMgr.GetComponentsInChildren<Core>(true)) SetUpCore(core);
		Engine.Step(1);
		// shown is still empty here, so this first print lists every visible text.
		PrintChanges();
	}

	/// <summary>
	/// What a scene would hold for each Core: the players' start spots and the ball-trail children
	/// it looks up by name (a serve, From/To trails between the spots, Lose trails), with their frames.
	/// </summary>
	static void SetUpCore(Core core) {
		core.ManACurPos = core.ManAHitPos = "A1";
		core.ManBCurPos = core.ManBNextPos = "B1";
		// The loops cover all nine B-to-A spot pairs, each adding five trails, e.g. "From-B2-A3",
		// "From-B2-A3-Slow", "To-A3-B2", "Lose-B2-A3" and "Lose-A3-B2", so with the serve a Core
		// gets 46 trails.
		string[] a = { "A1", "A2", "A3" }, b = { "B1", "B2", "B3" };
		AddTrail<BallTrail_From>(core, "FirstBallTrail", 24);
		foreach (string bs in b) {
			foreach (string aside in a) {
				AddTrail<BallTrail_From>(core, "From-" + bs + "-" + aside, 24);
				AddTrail<BallTrail_From>(core, "From-" + bs + "-" + aside + "-Slow", 24);
				AddTrail<BallTrail_To>(core, "To-" + aside + "-" + bs, 20);
				AddTrail<BallTrail_Lose>(core, "Lose-" + bs + "-" + aside, 12);
				AddTrail<BallTrail_Lose>(core, "Lose-" + aside + "-" + bs, 12);
			}
		}
	}

	static void AddTrail<T>(Core core, string name, int frames) where T : Component {
		GameObject trail = new GameObject(name + " Image");
		trail.transform.SetParent(core.transform, false);
		T component = trail.AddComponent<T>();
		// Each frame is a 1x1 sprite whose texture is named after the trail and its index, e.g.
		// "To-A1-B1 5". Show prints these names.
		Sprite[] sequence = Enumerable.Range(0, frames).Select(i => Sprite.Create(new Texture2D(1, 1) { name = name + " " + i }, new Rect(0, 0, 1, 1), new Vector2(0f, 0f))).ToArray();
		// Only one of the three casts matches T. The marks 8 < 14 < 20 < 23 all fall within the 24
		// frames, and 23 is the last index.
		BallTrail_From from = component as BallTrail_From;
		if (from != null) {
			from.SpriteSequence = sequence;
			from.TouchTableFrame = 8;
			from.HitBackStartFrame = 14;
			from.ChangeToLoseTrailFrame = 20;
			from.HitBackEndFrame = 23;
			from.TrailImage.enabled = false;
		}
		BallTrail_To to = component as BallTrail_To;
		if (to != null) {
			to.SpriteSequence = sequence;
			to.TouchTableFrame = 12;
			to.TrailImage.enabled = false;
		}
		BallTrail_Lose lose = component as BallTrail_Lose;
		if (lose != null) {
			lose.SpriteSequence = sequence;
			lose.TrailImage.enabled = false;
		}
	}

	public void Do(string line) {
		// Only the first space separates the command, so the argument keeps its inner spaces.
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		try {
			switch (parts[0]) {
				case "": return;
				// Seconds become whole frames, e.g. 1.5 s at 60 frames per second is 90 steps.
				// Math.Round sends halves to the even number.
				case "wait": Engine.Step((int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) * OGKey.GameFps)); break;
				case "call": Call(arg); break;
				case "tap": Tap(arg); break;
				// The key name is matched without regard to case ("escape" gives KeyCode.Escape).
				// One step then lets GameMgr.Update read the press.
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Engine.Step(1); break;
				case "pause": Engine.Pause(true); break;
				case "resume": Engine.Pause(false); break;
				// Returns before PrintChanges, so the snapshot is not moved on.
				case "show": Show(); return;
				default: Console.WriteLine("? commands: wait SECONDS | call TYPE.METHOD [ARGS] | tap LABEL | key escape | pause | resume | show"); return;
			}
		} catch (Exception e) {
			// As Unity logs an exception thrown by a callback and runs on.
			Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
		}
		PrintChanges();
	}

	static IEnumerable<T> Visible<T>() where T : Component {
		// Only active roots are searched, and GetComponentsInChildren without true skips inactive
		// children, so hidden views yield nothing.
		return Engine.Roots.Where(g => g != null && g.activeInHierarchy).SelectMany(g => g.GetComponentsInChildren<T>());
	}

	static string PathOf(Transform t) {
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	void Call(string arg) {
		string[] words = arg.Split(new[] { ' ' }, 2);
		int dot = words[0].LastIndexOf('.');
		string typeName = words[0].Substring(0, dot), methodName = words[0].Substring(dot + 1);
		string args = words.Length > 1 ? words[1] : string.Empty;
		// The first visible component of that class name is used; a Behaviour counts only when
		// enabled.
		Component target = Visible<Component>().FirstOrDefault(c => c.GetType().Name == typeName && (!(c is Behaviour) || ((Behaviour)c).enabled));
		// With no live instance, the type is looked up by name in every loaded assembly, then with
		// "UnityEngine." prepended, so static methods can still be called.
		Type type = target != null ? target.GetType() : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName) ?? a.GetType("UnityEngine." + typeName)).FirstOrDefault(t => t != null);
		MethodInfo method = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == methodName && (m.IsStatic || target != null))
			.OrderBy(m => Math.Abs(m.GetParameters().Length - (args.Length == 0 ? 0 : 1))).FirstOrDefault();
		if (method == null) {
			Console.WriteLine("no active " + typeName + " with " + methodName);
			return;
		}
		ParameterInfo[] ps = method.GetParameters();
		// A one-parameter method gets the whole rest of the line, spaces included; others get one
		// space-separated word each.
		string[] values = ps.Length == 1 ? new[] { args } : args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Parameters past the given words take their declared default value.
		object[] converted = ps.Select((p, i) => i < values.Length ? ConvertArg(values[i], p.ParameterType) : p.DefaultValue).ToArray();
		method.Invoke(method.IsStatic ? null : target, converted);
	}

	/// <summary>
	/// A text argument as the parameter's type: an enum by name, a component by its type's name
	/// (shown or hidden; "none" is null), else a plain conversion.
	/// </summary>
	static object ConvertArg(string value, Type type) {
		if (type.IsEnum) return Enum.Parse(type, value, true);
		if (typeof(Component).IsAssignableFrom(type)) {
			// Hidden objects count here. Any name no component has, such as "none", gives null.
			return Engine.Roots.SelectMany(g => g.GetComponentsInChildren<Component>(true)).FirstOrDefault(c => c.GetType().Name == value);
		}
		// Conversion uses the invariant culture, so "2.5" parses as two and a half everywhere.
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	void Tap(string label) {
		foreach (Text text in Visible<Text>()) {
			// The label must equal the text after trimming, so case and inner spacing matter.
			if (text.text == null || text.text.Trim() != label) continue;
			// Looks on the text's own object and its active parents.
			Button button = text.GetComponentsInParent<Button>(false).FirstOrDefault();
			if (button != null) {
				button.onClick.Invoke();
				return;
			}
			OGBackdoorTitleScript title = Visible<OGBackdoorTitleScript>().FirstOrDefault(t => t.gameObject == text.gameObject);
			if (title != null) {
				title.OnTitleClick();
				return;
			}
		}
		// A button that shows no text (a blank view's tick or cross) is tapped by its object's name.
		Button named = Visible<Button>().FirstOrDefault(b => b.name == label);
		if (named != null) {
			named.onClick.Invoke();
			return;
		}
		Console.WriteLine("nothing shows " + label);
	}

	Dictionary<Text, string> Texts() {
		Dictionary<Text, string> texts = new Dictionary<Text, string>();
		foreach (Text text in Visible<Text>()) {
			if (text.enabled && !string.IsNullOrEmpty(text.text)) texts[text] = text.text;
		}
		return texts;
	}

	void PrintChanges() {
		Dictionary<Text, string> now = Texts();
		foreach (var pair in now) {
			string before;
			// Texts that disappeared print nothing, but they drop out of the snapshot, so they
			// print again when they come back.
			if (!shown.TryGetValue(pair.Key, out before) || before != pair.Value) Console.WriteLine("  [text] " + PathOf(pair.Key.transform) + ": " + pair.Value);
		}
		shown = now;
	}

	void Show() {
		foreach (var pair in Texts()) Console.WriteLine("  [text] " + PathOf(pair.Key.transform) + ": " + pair.Value);
		foreach (Image image in Visible<Image>()) {
			// A sprite with no name is shown by its size, e.g. "image 1x1".
			if (image.enabled && image.sprite != null) Console.WriteLine("  [image] " + PathOf(image.transform) + ": " + (string.IsNullOrEmpty(image.sprite.name) ? "image " + image.sprite.rect.width + "x" + image.sprite.rect.height : image.sprite.name));
		}
	}
}
