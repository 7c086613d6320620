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
	Dictionary<Text, string> shown = new Dictionary<Text, string>();

	public void Start() {
		new GameObject("GameMgr").AddComponent<GameMgr>();
		Engine.Step(1);
		PrintChanges();
	}

	public void Do(string line) {
		string[] parts = line.Trim().Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		switch (parts[0]) {
			case "": return;
			case "wait": Engine.Step((int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) * OGKey.GameFps)); break;
			case "call": Call(arg); break;
			case "tap": Tap(arg); break;
			case "key": Input.PressKey(arg == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Engine.Step(1); break;
			case "pause": Engine.Pause(true); break;
			case "resume": Engine.Pause(false); break;
			case "show": Show(); return;
			default: Console.WriteLine("? commands: wait SECONDS | call TYPE.METHOD [ARGS] | tap LABEL | key escape | pause | resume | show"); return;
		}
		PrintChanges();
	}

	static IEnumerable<T> Visible<T>() where T : Component {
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
		Component target = Visible<Component>().FirstOrDefault(c => c.GetType().Name == typeName && (!(c is Behaviour) || ((Behaviour)c).enabled));
		Type type = target != null ? target.GetType() : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName) ?? a.GetType("UnityEngine." + typeName)).FirstOrDefault(t => t != null);
		MethodInfo method = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == methodName && (m.IsStatic || target != null))
			.OrderBy(m => Math.Abs(m.GetParameters().Length - (args.Length == 0 ? 0 : 1))).FirstOrDefault();
		if (method == null) {
			Console.WriteLine("no active " + typeName + " with " + methodName);
			return;
		}
		ParameterInfo[] ps = method.GetParameters();
		string[] values = ps.Length == 1 ? new[] { args } : args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		object[] converted = ps.Select((p, i) => i < values.Length ? Convert.ChangeType(values[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
		method.Invoke(method.IsStatic ? null : target, converted);
	}

	void Tap(string label) {
		foreach (Text text in Visible<Text>()) {
			if (text.text == null || text.text.Trim() != label) continue;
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
			if (!shown.TryGetValue(pair.Key, out before) || before != pair.Value) Console.WriteLine("  [text] " + PathOf(pair.Key.transform) + ": " + pair.Value);
		}
		shown = now;
	}

	void Show() {
		foreach (var pair in Texts()) Console.WriteLine("  [text] " + PathOf(pair.Key.transform) + ": " + pair.Value);
		foreach (Image image in Visible<Image>()) {
			if (image.enabled && image.sprite != null) Console.WriteLine("  [image] " + PathOf(image.transform) + ": " + image.sprite.name);
		}
	}
}
