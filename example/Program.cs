// The start: plays the host's part. It builds the scenes, loads scene 0, then reads the player's
// commands from standard input, one a line, until `quit` or Application.Quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TankMission;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public static class Program
	{
		public const string Help = @"commands:
  wait [S]               run the game for S seconds (default 1)
  click NAME             press the button named (or labelled) NAME
  toggle NAME on|off     set a toggle
  type NAME TEXT         type TEXT into an input field and end the edit
  key KEY                press a key (Escape, Menu)
  tap NAME               tap the object named NAME
  swipe X Y              swipe by X, Y pixels
  pinch D                pinch by D
  stick move|aim X Y     hold a joystick at X, Y (-1..1)
  release move|aim       let go of a joystick
  gui LABEL              press an on-screen debug button
  join / leave           a second device connects to / leaves this host
  broadcast ADDRESS      a LAN game's broadcast arrives from ADDRESS
  show                   print the screen as text
  help / quit";

		public static void Main(string[] args)
		{
			Scenes.Start(null, args);
			string line;
			// The loop ends on Host.QuitRequested, at the end of input when ReadLine returns null,
			// or on a line that is just quit.
			while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				string output = Run(line);
				// Commands that return an empty string print nothing.
				if (output.Length > 0) Console.WriteLine(output);
			}
		}

		/// <summary>Carries out one command line and returns what it prints.</summary>
		public static string Run(string line)
		{
			// A null separator splits on any whitespace, and RemoveEmptyEntries drops the runs
			// between words.
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			string arg = words.Length > 1 ? words[1] : null;
			// rest is everything after the first word. For example, "click Start Game" gives arg
			// "Start" and rest "Start Game".
			string rest = arg == null ? null : line.Trim().Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "wait":
					Host.Wait(arg == null ? 1f : Number(arg));
					return "";
				case "click":
					// The button is looked up first by object name, then by the label text of an
					// active button.
					Button button = Find<Button>(rest) ?? Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
						.FirstOrDefault(b => b != null && b.GetComponentInChildren<Text>() is Text t && t.text == rest);
					// The same message covers a button that is not found and one that Host.Click
					// refuses.
					return button != null && Host.Click(button) ? "" : "no pressable button " + rest;
				case "toggle":
					Toggle toggle = Find<Toggle>(arg);
					if (toggle == null) return "no toggle " + arg;
					// Anything other than "on", including a missing word, sets the toggle off.
					Host.SetToggle(toggle, words.Length > 2 && words[2] == "on");
					return "";
				case "type":
					InputField field = Find<InputField>(arg);
					if (field == null) return "no input field " + arg;
					// Words from the third on are joined with single spaces, so "type F my  map"
					// types "my map".
					Host.Type(field, string.Join(" ", words.Skip(2)));
					return "";
				case "key":
					// The key name is parsed case-insensitively, so "key escape" gives
					// KeyCode.Escape.
					Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					// Each input command is followed by one Host.Frame call. wait, join, leave and
					// broadcast are not.
					Host.Frame();
					return "";
				case "gui":
					// Substring(4) drops the leading "gui " of the trimmed line and keeps the rest
					// as typed.
					Host.PressGuiButton(line.Trim().Substring(4));
					Host.Frame();
					return "";
				case "tap":
					GameObject picked = Host.Objects.FirstOrDefault(g => g.name == rest && g.activeInHierarchy);
					if (picked == null) return "nothing named " + rest;
					Host.Tap(picked);
					Host.Frame();
					return "";
				case "swipe":
					Host.Swipe(new Vector2(Number(arg), Number(words[2])));
					Host.Frame();
					return "";
				case "pinch":
					Host.Pinch(Number(arg));
					Host.Frame();
					return "";
				case "stick":
				case "release":
					// Any argument other than "aim" selects the move joystick.
					ETCJoystick stick = Find<ETCJoystick>(arg == "aim" ? "AimJoystick" : "MoveJoystick");
					if (stick == null) return "no joystick " + arg;
					// stick reads X and Y from the third and fourth words.
					if (words[0] == "stick") Host.HoldStick(stick, new Vector2(Number(words[2]), Number(words[3])));
					else Host.ReleaseStick(stick);
					Host.Frame();
					return "";
				case "join":
					Host.ConnectSecondDevice();
					return "";
				case "leave":
					Host.DisconnectSecondDevice();
					return "";
				case "broadcast":
					Host.DeliverBroadcast(arg);
					return "";
				case "show":
					return Show();
				case "help":
					return Help;
				default:
					return "unknown command: " + words[0] + " (help lists them)";
			}
		}

		private static string Where(GameObject go)
		{
			RectTransform rt = go.transform as RectTransform;
			// The position is rounded to whole numbers in invariant culture, so (-400.4, 250)
			// gives " at (-400, 250)".
			return rt == null ? "" : string.Format(CultureInfo.InvariantCulture, " at ({0:0}, {1:0})", rt.anchoredPosition.x, rt.anchoredPosition.y);
		}

		/// <summary>
		/// The invariant culture reads "0.5" the same on every locale.
		/// </summary>
		private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>The active object named name that has a T.</summary>
		public static T Find<T>(string name) where T : Component
		{
			// Objects with the right name but without a T are skipped.
			return Host.Objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		/// <summary>The screen as text: the scene, the active texts, buttons, toggles and fields.</summary>
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scene " + SceneManager.GetActiveScene().buildIndex);
			foreach (GameObject go in Host.Objects.Where(g => g.activeInHierarchy))
			{
				Text text = go.GetComponent<Text>();
				Button owner = go.transform.parent == null ? null : go.transform.parent.GetComponent<Button>();
				// A text that is its parent button's first Text is skipped here, because it prints
				// on that button's own line.
				if (text != null && text.enabled && (owner == null || owner.GetComponentInChildren<Text>() != text))
					sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "text {0} \"{1}\" alpha {2:0.00}", go.name, text.text, text.color.a));
				Button button = go.GetComponent<Button>();
				if (button != null)
				{
					Text label = button.GetComponentInChildren<Text>();
					sb.AppendLine("button " + go.name + (label == null ? "" : " \"" + label.text + "\"") + Where(go) + (Host.CanPress(button) ? "" : " (not pressable)"));
				}
				Toggle toggle = go.GetComponent<Toggle>();
				if (toggle != null)
					sb.AppendLine("toggle " + go.name + (toggle.isOn ? " on" : " off") + Where(go));
				InputField field = go.GetComponent<InputField>();
				if (field != null)
					sb.AppendLine("field " + go.name + " \"" + field.text + "\"");
			}
			// GuiDrawn lines come after all the object lines.
			foreach (string drawn in Host.GuiDrawn) sb.AppendLine("gui " + drawn);
			MapText(sb);
			return sb.ToString().TrimEnd();
		}

		// ---- the map editor's part of show ----

		/// <summary>The fight scene's hook: the tank character on a cell, or '\0' for none.</summary>
		public static Func<int, int, char> TankAt;
		/// <summary>
		/// Indexed by an ObjectType's integer value, so the character order must follow the enum.
		/// MapText's legend line names each character.
		/// </summary>
		private const string MapChars = ".EBbhqIiHQWT~O";

		/// <summary>The selected block and, in the fight or the editor, the 13 x 13 map, row 12 at the top.</summary>
		private static void MapText(StringBuilder sb)
		{
			ObjectList list = UnityEngine.Object.FindObjectOfType<ObjectList>();
			if (list != null && list.selectingObject != null) sb.AppendLine("selected block " + list.selectingObject.objectType);
			GameMapManager maps = UnityEngine.Object.FindObjectOfType<GameMapManager>();
			int scene = SceneManager.GetActiveScene().buildIndex;
			// The map is printed only in scenes 1 and 3, and only when a GameMapManager exists.
			if (maps == null || (scene != 1 && scene != 3)) return;
			sb.AppendLine("map, row 12 at the top (B b h q brick full, 3/4, half, quarter; I i H Q iron; W water, T tree, ~ ice, E eagle, O black hole; P p players 1 and 2, X enemy, $ treasure):");
			for (int row = 12; row >= 0; row--)
			{
				char[] cells = new char[13];
				for (int col = 0; col < 13; col++)
				{
					// TankAt stays null until RegisterFight sets it. A '\0' from it falls back to
					// the cell's MapChars character.
					char tank = TankAt == null ? '\0' : TankAt(row, col);
					cells[col] = tank != '\0' ? tank : MapChars[(int)maps.currentMap[row, col].type];
				}
				// Rows are labelled with two digits, from "12" at the top down to "00".
				sb.AppendLine(row.ToString("00") + " " + new string(cells));
			}
		}
	}
}
