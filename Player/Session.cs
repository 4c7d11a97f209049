// The start program's session: registers prefabs and scenes, runs frames and carries out the user's typed actions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// Wraps Engine for one text-driven run: the constructor builds the first scene, and each
	/// Execute call applies one action and advances frames.
	/// </summary>
	public class Session
	{
		public bool Quit { get { return Engine.QuitRequested; } }

		public Session(string dataPath, bool debug)
		{
			// Order matters: the engine is reset, dataPath is set before OwnObjects reads it, and
			// prefabs are registered before any scene loads them.
			Engine.Reset();
			Application.dataPath = dataPath;
			Prefabs.Register();
			Engine.Scenes.Clear();
			Engine.Scenes.Add(Scenes.Loader);
			Engine.Scenes.Add(() => Scenes.Game(debug));
			Engine.LoadScene(0);
			// One frame runs so the loader scene is already live before the first input line
			// arrives.
			Engine.Frame();
		}

		/// <summary>Carries out one typed action, then runs one frame (wait runs as many as the time takes).</summary>
		public string Execute(string line)
		{
			line = line.Trim();
			// Blank lines and lines starting with '#' return "" without running a frame.
			if (line.Length == 0 || line.StartsWith("#")) return "";
			// The verb is the text up to the first space and the rest is trimmed, e.g. "click
			// Canvas/MainMenu/Join" gives verb "click" and rest "Canvas/MainMenu/Join".
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			string output = "";
			switch (verb)
			{
				case "click":
				case "rclick":
					// rclick marks mouse button 1; click marks button 0.
					output = Click(rest, verb == "rclick" ? 1 : 0);
					break;
				case "type":
				{
					string text;
					GameObject go = Target(rest, out text);
					InputField field = go == null ? null : go.GetComponent<InputField>();
					if (field == null) output = Missing(rest, "InputField");
					else
					{
						field.text = text;
						// onEndEdit is invoked with the same text, as if editing had ended.
						field.onEndEdit.Invoke(text);
					}
					break;
				}
				case "slide":
				{
					string value;
					GameObject go = Target(rest, out value);
					Slider slider = go == null ? null : go.GetComponent<Slider>();
					// The value is parsed with the invariant culture, so a decimal point is always
					// '.'.
					if (slider == null) output = Missing(rest, "Slider");
					else slider.value = float.Parse(value, CultureInfo.InvariantCulture);
					break;
				}
				case "gui":
					GUI.PendingPress = rest;
					break;
				case "guitype":
				{
					string[] parts = rest.Split(new[] { ' ' }, 2);
					// "guitype 2 hello world" gives field index 2 and text "hello world"; with no
					// text the field gets "".
					GUI.PendingFieldIndex = int.Parse(parts[0]);
					GUI.PendingFieldText = parts.Length > 1 ? parts[1] : "";
					break;
				}
				case "key":
					foreach (string k in rest.Split('+'))
					{
						// Parts with '=' set an axis and the rest name keys, parsed ignoring case,
						// e.g. "LeftShift+Horizontal=1". A part starting with '=' has eq 0 and is
						// parsed as a key.
						int eq = k.IndexOf('=');
						if (eq > 0) Input.Axes[k.Substring(0, eq).Trim()] = float.Parse(k.Substring(eq + 1), CultureInfo.InvariantCulture);
						else Input.Held.Add((KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true));
					}
					break;
				case "axis":
				{
					// The axis name may contain spaces; only the last word is the value, e.g.
					// "Mouse ScrollWheel 0.5".
					int last = rest.LastIndexOf(' ');
					Input.Axes[rest.Substring(0, last)] = float.Parse(rest.Substring(last + 1), CultureInfo.InvariantCulture);
					break;
				}
				case "mouse":
				{
					string[] parts = rest.Split(' ');
					Vector3 to = new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture), 0);
					// Deltas are a tenth of the move, e.g. from (100, 0) to (150, 20) gives Mouse
					// X 5 and Mouse Y 2. Button 0 is held only when a third word reads "held".
					Input.Axes["Mouse X"] = (to.x - Input.mousePosition.x) * 0.1f;
					Input.Axes["Mouse Y"] = (to.y - Input.mousePosition.y) * 0.1f;
					Input.mousePosition = to;
					Input.Buttons[0] = parts.Length > 2 && parts[2] == "held";
					break;
				}
				case "wait":
				{
					// With a step of 0.25, "wait 1" gives 4 frames: three here and the one that
					// always runs after the switch.
					int frames = (int)Math.Ceiling(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.Step);
					for (int i = 0; i < frames - 1 && !Quit; i++) Engine.Frame();
					break;
				}
				case "show":
					output = Show(rest);
					break;
				default:
					// Unknown verbs return at once, without a frame.
					return "unknown command: " + verb;
			}
			// No frame runs once the engine has been asked to quit.
			if (!Quit) Engine.Frame();
			return output;
		}

		string Click(string path, int button)
		{
			GameObject go = Find(path);
			// Inactive objects are reported like missing ones, through Missing.
			if (go == null || !go.activeInHierarchy) return Missing(path, null);
			// A single disabled or non-interactable Selectable on the object blocks the whole
			// click.
			foreach (Selectable selectable in go.GetComponents<Selectable>())
				if (!selectable.interactable || !selectable.enabled) return path + ": not interactable";
			// The mouse button flag is set before the Button and Toggle presses and the wirings
			// run.
			Input.Buttons[button] = true;
			go.GetComponent<Button>()?.Press();
			go.GetComponent<Toggle>()?.Press();
			foreach (ClickWiring w in go.GetComponents<ClickWiring>()) w.Click();
			return "";
		}

		/// <summary>Splits "PATH VALUE": the longest leading part that names an object is the path.</summary>
		static GameObject Target(string rest, out string value)
		{
			// Tries the longest leading run of words first: "A/B hello world" tries the whole
			// text, then "A/B hello", then "A/B", the remaining words being the value.
			string[] words = rest.Split(' ');
			for (int n = words.Length; n > 0; n--)
			{
				GameObject go = Find(string.Join(" ", words, 0, n));
				if (go != null)
				{
					value = string.Join(" ", words, n, words.Length - n);
					// A found but inactive object gives null while the value is still set.
					return go.activeInHierarchy ? go : null;
				}
			}
			value = "";
			return null;
		}

		static string Missing(string path, string component)
		{
			// Tries the first word first, since the text may still carry a value after the path,
			// then the whole text.
			GameObject go = Find(path.Split(' ')[0]) ?? Find(path);
			if (go == null) return path + ": no such object";
			if (!go.activeInHierarchy) return path + ": inactive";
			return path + ": has no " + component;
		}

		/// <summary>The object at PATH (names from a root, joined by '/'), active ones first.</summary>
		public static GameObject Find(string path)
		{
			// Several roots may share a name; each is tried, an active match returns at once, and
			// otherwise the first inactive match is returned.
			string[] parts = path.Split('/');
			GameObject inactive = null;
			foreach (GameObject root in Roots())
			{
				if (root.name != parts[0]) continue;
				GameObject found = Walk(root.transform, parts, 1, ref inactive);
				if (found != null) return found;
			}
			return inactive;
		}

		static GameObject Walk(Transform t, string[] parts, int i, ref GameObject inactive)
		{
			if (i == parts.Length)
			{
				if (t.gameObject.activeInHierarchy) return t.gameObject;
				if (inactive == null) inactive = t.gameObject;
				return null;
			}
			// A "#n" part picks the child at index n, e.g. "Canvas/#0" is the canvas's first
			// child. When a branch fails, later children with the same name are still tried.
			bool byIndex = parts[i].StartsWith("#");
			for (int n = 0; n < t.childCount; n++)
				if (byIndex ? "#" + n == parts[i] : t.GetChild(n).name == parts[i])
				{
					GameObject found = Walk(t.GetChild(n), parts, i + 1, ref inactive);
					if (found != null) return found;
				}
			return null;
		}

		/// <summary>
		/// Rebuilt on every call from all objects, keeping those without a parent.
		/// </summary>
		static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in Engine.AllObjects()) if (go.transform.parent == null) roots.Add(go);
			return roots;
		}

		string Show(string path)
		{
			StringBuilder sb = new StringBuilder();
			// An empty path lists every active root and then the GUI lines recorded in the last
			// frame.
			if (path.Length > 0)
			{
				GameObject go = Find(path);
				if (go == null || !go.activeInHierarchy) return Missing(path, null);
				Describe(go.transform, 0, sb);
			}
			else
			{
				foreach (GameObject root in Roots()) if (root.activeInHierarchy) Describe(root.transform, 0, sb);
				foreach (string drawn in GUI.LastFrame) sb.AppendLine("gui " + drawn);
			}
			return sb.ToString().TrimEnd();
		}

		static string Rgb(Color c)
		{
			// At most two decimals, e.g. 0.5 prints "0.5" and 1 prints "1".
			return c.r.ToString("0.##", CultureInfo.InvariantCulture) + "," + c.g.ToString("0.##", CultureInfo.InvariantCulture) + "," + c.b.ToString("0.##", CultureInfo.InvariantCulture);
		}

		static void Describe(Transform t, int depth, StringBuilder sb)
		{
			// An object that is not activeSelf is skipped with its whole subtree; each depth level
			// indents two spaces.
			if (!t.gameObject.activeSelf) return;
			sb.Append(new string(' ', depth * 2)).Append(t.name);
			foreach (Component c in t.GetComponents<Component>())
			{
				// Only the first matching case runs for each component, so a disabled renderer
				// shows "(renderer off)" and not its colour.
				switch (c)
				{
					// Newlines are escaped so each object stays on one output line.
					case Text text when text.text.Length > 0: sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"'); break;
					case InputField field: sb.Append(" [").Append(field.text).Append(']'); break;
					case Toggle toggle: sb.Append(toggle.isOn ? " (on)" : " (off)"); if (!toggle.interactable) sb.Append(" (disabled)"); break;
					case Slider slider: sb.Append(" <").Append(slider.value).Append('/').Append(slider.maxValue).Append('>'); break;
					case Image image when image.sprite != null: sb.Append(" {").Append(image.sprite.name).Append('}'); break;
					case AudioSource audio when audio.isPlaying: sb.Append(" playing ").Append(audio.clip.name); break;
					case Animator animator: foreach (KeyValuePair<string, int> p in animator.integers) sb.Append(' ').Append(p.Key).Append(' ').Append(p.Value); break;
					case MeshFilter filter when filter.sharedMesh != null: sb.Append(" mesh ").Append(filter.sharedMesh.name).Append(' ').Append(filter.sharedMesh.vertices.Length).Append(" vertices"); break;
					case Renderer renderer when !renderer.enabled: sb.Append(" (renderer off)"); break;
					case Renderer renderer when renderer.sharedMaterial != null && renderer.sharedMaterial.color != Color.white: sb.Append(" color(").Append(Rgb(renderer.sharedMaterial.color)).Append(')'); break;
					case Collider collider when !collider.enabled: sb.Append(" (collider off)"); break;
				}
				// The Image colour is checked after the switch, so an Image can show both its
				// sprite and its colour.
				if (c is Image img && img.color != Color.white) sb.Append(" color(").Append(img.color.r.ToString("0.##", CultureInfo.InvariantCulture)).Append(',').Append(img.color.g.ToString("0.##", CultureInfo.InvariantCulture)).Append(',').Append(img.color.b.ToString("0.##", CultureInfo.InvariantCulture)).Append(')');
			}
			// Position is shown only for objects with no Graphic or Selectable that are not at the
			// origin; facing is the y rotation rounded to whole degrees.
			if (t.GetComponent<Graphic>() == null && t.GetComponent<Selectable>() == null && t.position != Vector3.zero)
				sb.Append(" at ").Append(t.position).Append(" facing ").Append(t.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture));
			sb.AppendLine();
			// Children are described after their parent's line, in transform order.
			foreach (Transform child in t) Describe(child, depth + 1, sb);
		}
	}
}
