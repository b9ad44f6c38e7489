// The start: plays the engine's part for the game's scripts. It registers the scenes and prefabs,
// loads `menu`, then carries out typed commands, running one frame after each.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game {
	/// <summary>
	/// Order matters: the folder must exist before Reset points the data path at it, Reset clears
	/// any earlier run, and Register must fill the scene list before LoadScene(0) takes its first
	/// entry, menu. The Frame then runs Start for the menu's scripts.
	/// </summary>
	public Game(string dataFolder) {
		Directory.CreateDirectory(dataFolder);
		Engine.Reset(dataFolder);
		Scenes.Register();
		Engine.LoadScene(0);
		Engine.Frame();
	}

	public bool quit { get { return Engine.quit; } }

	/// <summary>click NAME, slide NAME VALUE, drive KMH, drift ANGLE, wait SECONDS, show, quit.</summary>
	public void Do(string line) {
		// RemoveEmptyEntries makes a run of spaces count as one; a blank line gives no words and
		// runs no frame.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string name = string.Join(" ", words.Skip(1));
		// The last word is read as the number with the invariant culture, so 0.5 parses under any
		// system culture; when it is not a number, as in a bare wait, number stays 0.
		float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
		int frames = 1;
		switch (words[0]) {
			case "click": Click(name); break;
			// The slider name drops the last word: slide Menu Sound 3 gives the name Menu Sound
			// and the value 3.
			case "slide": Slide(string.Join(" ", words.Skip(1).SkipLast(1)), number); break;
			// Converts km/h to m/s along the car's facing: drive 72 gives 20 m/s.
			case "drive": Car<Rigidbody>().velocity = Car<Transform>().forward * (number / 3.6f); break;
			case "drift": Car<RCC_CarControllerV3>().driftAngle = number; break;
			// wait 1 gives 1 / 0.02 = 50 frames; a bare wait or a negative time gives no frame at
			// all.
			case "wait": frames = (int)Math.Round(number / Engine.step); break;
			case "show": Console.Write(Show()); break;
			case "quit": Application.Quit(); return;
			default: Console.WriteLine("commands: click NAME, slide NAME VALUE, drive KMH, drift ANGLE, wait SECONDS, show, quit"); break;
		}
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	/// <summary>
	/// Engine.objects is in creation order and the first match wins. Several buttons share a name,
	/// such as Back, so the active-in-hierarchy test is what picks the one on the open panel.
	/// </summary>
	static GameObject Active<T>(string name) {
		return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<T>() != null);
	}

	/// <summary>Selects the active button and runs its handlers in order; a locked one does nothing.</summary>
	static void Click(string name) {
		GameObject button = Active<Button>(name);
		if (button == null) {
			Console.WriteLine("no button " + name + " on the screen");
		} else if (button.GetComponent<Button>().interactable) {
			// Selecting first lets a handler wired to many buttons, such as the one the car
			// buttons share, see which button was pressed.
			EventSystem.current.currentSelectedGameObject = button;
			foreach (Action handler in button.GetComponent<Button>().onClick) handler();
		}
	}

	static void Slide(string name, float value) {
		GameObject slider = Active<Slider>(name);
		if (slider == null) Console.WriteLine("no slider " + name + " on the screen");
		else slider.GetComponent<Slider>().value = value;
	}

	static T Car<T>() {
		GameObject car = GameObject.Find("car");
		// Program catches this exception and prints its message, so the command loop goes on.
		if (car == null) throw new InvalidOperationException("no car: start a run first");
		return car.GetComponent<T>();
	}

	/// <summary>What the screen shows: the active UI with its texts, then the world around the car.</summary>
	public string Show() {
		StringBuilder screen = new StringBuilder();
		// The roots are copied with ToList first. Draw prints only UI objects but still walks into
		// world objects, so a car's UI shows one level in.
		foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null).ToList()) Draw(root.transform, 0, screen);
		GameObject car = GameObject.Find("car");
		if (car == null) return screen.ToString();
		ElectroSound sound = car.GetComponent<ElectroSound>();
		screen.AppendLine(Invariant($"car: x {car.transform.position.x:0.#}, {car.GetComponent<RCC_CarControllerV3>().speed:0} km/h, engine volume {sound.electro.GetComponent<AudioSource>().volume:0.##}, wind volume {sound.wind.GetComponent<AudioSource>().volume:0.##}"));
		// Leaves out the UI and everything under the car, then lists each name once with the x of
		// every object that bears it.
		var world = Engine.objects.Where(o => o.activeInHierarchy && !(o.transform is RectTransform) && o.transform.root != car.transform);
		foreach (var group in world.GroupBy(o => o.name)) {
			screen.AppendLine(group.Key + ": " + string.Join(" ", group.Select(Place)));
		}
		return screen.ToString();
	}

	static void Draw(Transform t, int depth, StringBuilder screen) {
		if (!t.gameObject.activeInHierarchy) return;
		if (t is RectTransform) screen.AppendLine(new string(' ', depth * 2) + Describe(t.gameObject));
		for (int i = 0; i < t.childCount; i++) Draw(t.GetChild(i), depth + 1, screen);
	}

	static string Describe(GameObject o) {
		string line = o.name;
		Text text = o.GetComponent<Text>();
		if (text != null) line += ": " + text.text + Tint(text.color);
		Image image = o.GetComponent<Image>();
		if (image != null) line += Tint(image.color);
		if (o.GetComponent<Button>() != null && !o.GetComponent<Button>().interactable) line += " (locked)";
		if (o.GetComponent<Slider>() != null) line += Invariant($" = {o.GetComponent<Slider>().value:0.##}");
		return line;
	}

	/// <summary>
	/// Opaque white is the default and gets no text; any other colour is appended through Color's
	/// ToString.
	/// </summary>
	static string Tint(Color c) { return c.r == 1 && c.g == 1 && c.b == 1 && c.a == 1 ? "" : " " + c; }

	static string Place(GameObject o) {
		SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
		string x = Invariant($"{o.transform.position.x:0}");
		return sprite == null ? x : x + Invariant($" (alpha {sprite.color.a:0.##})");
	}

	static string Invariant(FormattableString text) { return FormattableString.Invariant(text); }
}
