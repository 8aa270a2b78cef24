// The start: does the engine's part for the three scripts. It builds a scene in code as the editor would,
// runs the stand-in's frame loop, taps buttons and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	static readonly string[] answers = {
		"Alleyway", "Mall", "Park", "Hotel",
		"4PM-7PM", "8AM-10AM", "11AM-2PM", "3PM-5PM", "6PM-9PM",
		"Read Comics", "Play Games", "Walk and Chat", "Hold hands", "Jogging"
	};

	/* Reads "wait SECONDS" and "click PATH", one a line, and prints the screen after each */
	public static void Main (string[] args)
	{
		if (Build (args.FirstOrDefault ()) == null) {
			Console.WriteLine ("usage: dotnet run --project example -- chat|date|credits");
			return;
		}
		Console.WriteLine (Screen ());
		for (string line; (line = Console.ReadLine ()) != null;) {
			string[] command = line.Trim ().Split (' ', 2);
			try {
				if (command [0] == "wait")
					Host.Run (float.Parse (command [1], CultureInfo.InvariantCulture));
				else if (command [0] == "click" && !Click (command [1]))
					Console.WriteLine ("no active button at " + command [1]);
			} catch (Exception e) {
				Debug.Log (e); // as the engine logs what a script throws, and goes on
			}
			Console.WriteLine (Screen ());
		}
	}

	/// <summary>Builds the scene (chat, date or credits) with its script, starts it and returns the script.</summary>
	public static MonoBehaviour Build (string scene)
	{
		Host.Scene.Clear ();
		var canvas = new GameObject ("Canvas");
		Host.Scene.Add (canvas);
		MonoBehaviour script = scene switch {
			"chat" => Chat (canvas.transform),
			"date" => Date (canvas.transform),
			"credits" => Credits (canvas.transform),
			_ => null
		};
		Host.Run (0);
		return script;
	}

	/// <summary>The active object at path (names from the scene's root, joined by /), or null.</summary>
	public static GameObject Find (string path)
	{
		string[] names = path.Split ('/');
		Transform t = Host.Scene.FirstOrDefault (o => o.name == names [0])?.transform;
		foreach (string name in names.Skip (1))
			t = t == null ? null : Enumerable.Range (0, t.childCount).Select (t.GetChild).FirstOrDefault (c => c.name == name);
		return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	/// <summary>Taps the Button on the active object at path; false when there is none.</summary>
	public static bool Click (string path)
	{
		Button button = Find (path)?.GetComponent<Button> ();
		button?.onClick.Invoke ();
		return button != null;
	}

	/// <summary>Each active object that shows something, a line each, by its path.</summary>
	public static string Screen () => string.Join ("\n", Host.Scene.SelectMany (o => Lines (o.transform, o.name))) + "\n";

	static IEnumerable<string> Lines (Transform t, string path)
	{
		if (!t.gameObject.activeSelf)
			yield break;
		var shown = new [] {
			t.GetComponent<Text> () is Text text ? "text \"" + text.text + "\"" : null,
			t.GetComponent<Image> () is Image { enabled: true } image ? "sprite " + (image.sprite?.name ?? "none") : null,
			t.GetComponent<Slider> () is Slider slider ? "slider " + slider.value.ToString ("0.0", CultureInfo.InvariantCulture) : null,
			t.GetComponent<Animator> ()?.triggers.LastOrDefault () is string trigger ? "trigger " + trigger : null
		}.Where (s => s != null);
		if (shown.Any ())
			yield return path + "  " + string.Join ("  ", shown);
		for (int i = 0; i < t.childCount; i++)
			foreach (string line in Lines (t.GetChild (i), path + "/" + t.GetChild (i).name))
				yield return line;
	}

	static GameObject Add (Transform parent, string name, string text = null)
	{
		var o = new GameObject (name);
		o.transform.SetParent (parent);
		if (text != null)
			o.AddComponent<Text> ().text = text;
		return o;
	}

	static GameObject AddButton (Transform parent, string name, string text, Action onClick)
	{
		GameObject o = Add (parent, name, text);
		o.AddComponent<Button> ().onClick.AddListener (onClick);
		return o;
	}

	static GameObject Tutorial (Transform canvas, Action close)
	{
		GameObject panel = Add (canvas, "Tutorial", "Tutorial");
		AddButton (panel.transform, "Close", "Close", close);
		return panel;
	}

	/* End panel: child 0's child 0 is the score */
	static GameObject End (Transform canvas)
	{
		GameObject end = Add (canvas, "End");
		Add (Add (end.transform, "Panel").transform, "Score", "");
		end.SetActive (false);
		return end;
	}

	/* Chat: grid cells 0 to 5, each holding a chat: profile, number, message, an empty object, respond panel */
	static MonoBehaviour Chat (Transform canvas)
	{
		var game = canvas.gameObject.AddComponent<GameManager> ();
		game.txt_time = Add (canvas, "Time", "30").GetComponent<Text> ();
		game.txt_score = Add (canvas, "Score", "Score :0").GetComponent<Text> ();
		game.gridList = Add (canvas, "List");
		game.gridList.tag = "List";
		for (int i = 0; i < 6; i++) {
			GameObject chat = Add (Add (game.gridList.transform, "" + i).transform, "chat");
			chat.AddComponent<Button> ();
			Add (chat.transform, "profile").AddComponent<Image> ();
			Add (chat.transform, "number", "");
			Add (chat.transform, "message", "");
			Add (chat.transform, "empty");
			Transform respond = Add (chat.transform, "respond").transform;
			Add (respond, "Delete", "Delete").AddComponent<Button> ();
			Add (respond, "Keep", "Keep").AddComponent<Button> ();
			chat.SetActive (false);
		}
		game.tutorialPanel = Tutorial (canvas, game.closeTutorial);
		game.endGame = End (canvas);
		return game;
	}

	/* Date: the kard prefab stays out of the scene, held only in the script's field */
	static MonoBehaviour Date (Transform canvas)
	{
		var game = canvas.gameObject.AddComponent<KardManager> ();
		game.panelTutorial = Tutorial (canvas, game.closeTutorial);
		game.txt_question = Add (canvas, "Question", "").GetComponent<Text> ();
		game.slider_time = Add (canvas, "Time").AddComponent<Slider> ();
		game.initial_pos = Add (canvas, "Cards").transform;
		game.kard = new GameObject ("kard") { tag = "Kard" };
		Add (game.kard.transform, "image").AddComponent<Image> ();
		Add (game.kard.transform, "label", "");
		game.txt_other = AddButton (canvas, "txt_other", "Other", () => game.shakeText ("txt_other"));
		game.txt_other.AddComponent<Animator> ();
		game.txt_choose = AddButton (canvas, "txt_choose", "Choose", () => game.shakeText ("txt_choose"));
		game.txt_choose.AddComponent<Animator> ();
		Transform list = Add (canvas, "Answers").transform;
		foreach (string answer in answers)
			AddButton (list, answer, answer, () => game.addToList (answer));
		game.end_game = End (canvas);
		return game;
	}

	static MonoBehaviour Credits (Transform canvas)
	{
		var credit = canvas.gameObject.AddComponent<ShowCredit> ();
		credit.menus = Add (canvas, "Menu");
		AddButton (credit.menus.transform, "Play", "Play", () => { }).AddComponent<Animator> ();
		AddButton (credit.menus.transform, "Credits", "Credits", credit.hideMenu).AddComponent<Animator> ();
		credit.text = AddButton (canvas, "Credit", "Credits", credit.hideCredit);
		credit.text.SetActive (false);
		return credit;
	}
}
