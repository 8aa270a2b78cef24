using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scenes share the engine stand-in's one scene and clock.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/* Builds the scenes through the start's own code, runs frames and taps, as the program does */
public class SceneTest
{
	/// <summary>
	/// Same path that PlayerPrefs writes, so Saved reads back what AppUtil.Save stored.
	/// </summary>
	static readonly string saveFile = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt");

	/// <summary>
	/// Runs once when the test assembly loads, before PlayerPrefs first reads its file, so saved
	/// values start empty; File.Delete is quiet when the file is absent.
	/// </summary>
	[ModuleInitializer]
	internal static void StartWithNoSave () => File.Delete (saveFile);

	protected static string Saved => File.ReadAllText (saveFile);

	/// <summary>
	/// Find gives null for a hidden or missing object, so reading a hidden text fails the test with
	/// an exception.
	/// </summary>
	protected static string Text (string path) => Program.Find (path).GetComponent<Text> ().text;

	protected static List<string> Triggers (string path) => Program.Find (path).GetComponent<Animator> ().triggers;
}

public class ChatTests : SceneTest
{
	const string unknown = "+6500001234";

	/// <summary>
	/// Closes the tutorial and lets 5 s pass; the chat test expects the timer to read 25 of its 30
	/// by then.
	/// </summary>
	static GameManager StartRound ()
	{
		var game = (GameManager) Program.Build ("chat");
		Assert.NotNull (Program.Find ("Canvas/Tutorial"));
		Assert.True (Program.Click ("Canvas/Tutorial/Close"));
		Host.Run (5);
		return game;
	}

	/* Taps the chat in slot, checks that its respond panel alone opens, and taps Delete or Keep */
	static void Answer (int slot, string button)
	{
		// The wrap keeps the index in the six cells, so slot 5 taps cell 0 first; the result is
		// ignored because that chat may be hidden.
		Program.Click ($"Canvas/List/{(slot + 1) % 6}/chat"); // its panel closes when slot's opens
		Assert.True (Program.Click ($"Canvas/List/{slot}/chat"));
		// Among the six cells, only slot's respond panel may be active.
		Assert.Equal (new[] { slot }, Enumerable.Range (0, 6).Where (i => Program.Find ($"Canvas/List/{i}/chat/respond") != null));
		Assert.True (Program.Click ($"Canvas/List/{slot}/chat/respond/{button}"));
	}

	/// <summary>
	/// "Score :3" splits at ':' into "3".
	/// </summary>
	static int Score () => int.Parse (Text ("Canvas/Score").Split (':') [1]);

	/* Slots 0 to 5 show senders in order and no more; every chat shown has its sender's profile */
	static void AssertChatsShow (List<string> senders)
	{
		for (int i = 0; i < 6; i++) {
			GameObject chat = Program.Find ($"Canvas/List/{i}/chat");
			if (i < senders.Count)
				Assert.Equal (senders [i], Text ($"Canvas/List/{i}/chat/number"));
			else
				Assert.Null (chat);
			if (chat != null) {
				// Any sender but these three is expected to show the shared profile game1_char1.
				string profile = Text ($"Canvas/List/{i}/chat/number") switch {
					"Mom" => "game1_mom", "Andy" => "game1_andy", "Susan" => "game1_susan", _ => "game1_char1"
				};
				Assert.Equal (profile, chat.transform.GetChild (0).GetComponent<Image> ().sprite.name);
			}
		}
	}

	[Fact]
	public void ChatsArriveWithTheSendersProfileSixAtMost ()
	{
		GameManager game = StartRound ();
		Assert.Equal ("25", Text ("Canvas/Time"));
		// From 5 s on, ShowList adds a seventh entry, unshown, and drops it again every 0.6 s; sampled after each drop.
		for (int step = 0; step < 20; step++, Host.Run (0.6f)) {
			Assert.Equal (6, game.currentNumber.Count);
			AssertChatsShow (game.currentNumber);
		}
	}

	[Fact]
	public void DeleteAndKeepScoreBySenderAndMoveTheLaterChatsUp ()
	{
		GameManager game = StartRound ();
		// Known sender: Delete +1, Keep -1; unknown sender: Delete -1, Keep +1.
		foreach (var (fromUnknown, button, change) in new[] { (false, "Delete", 1), (true, "Delete", -1), (true, "Keep", 1), (false, "Keep", -1) }) {
			int slot;
			// FindIndex gives -1 when no shown chat is of the wanted kind; the timer check stops
			// the wait once the round is over.
			while ((slot = game.currentNumber.FindIndex (n => (n == unknown) == fromUnknown)) < 0) {
				Assert.NotEqual ("0", Text ("Canvas/Time"));
				Answer (0, "Delete"); // makes room for a chat from the sender wanted
				Host.Run (0.6f);
			}
			// The list with the answered slot taken out is the order the remaining chats must move
			// up to.
			var later = game.currentNumber.Where ((_, i) => i != slot).ToList ();
			int before = Score ();
			Answer (slot, button);
			Assert.Equal (before + change, Score ());
			Assert.Equal (later, game.currentNumber);
			AssertChatsShow (later);
		}
	}

	[Fact]
	public void RoundEndsAfter30SecondsWithTheScoreAndSavesGame1 ()
	{
		StartRound ();
		Answer (0, "Delete");
		// 5 s plus 24.98 s is one 20 ms frame short of 30 s, so the end panel must still be
		// hidden; the next frame ends the round.
		Host.Run (24.98f);
		Assert.Null (Program.Find ("Canvas/End"));
		Host.Run (0.02f);
		Assert.Equal ("0", Text ("Canvas/Time"));
		Assert.Equal (Text ("Canvas/Score"), Text ("Canvas/End/Panel/Score"));
		Assert.Contains ("game1=1", Saved);
	}
}

public class DateTests : SceneTest
{
	[Fact]
	public void EveryTenSecondsTheNextQuestionShowsWithANewCard ()
	{
		Program.Build ("date");
		Assert.True (Program.Click ("Canvas/Tutorial/Close"));
		Assert.Null (Program.Find ("Canvas/Tutorial"));
		Transform cards = Program.Find ("Canvas/Cards").transform;
		string[] questions = { "Where do you want to go?", "At what time?", "What do you want to do there?" };
		for (int q = 0; q < 3; q++) {
			Assert.Equal (questions [q], Text ("Canvas/Question"));
			// Each question adds one card under Cards, so question q shows q + 1 of them.
			Assert.Equal (q + 1, cards.childCount);
			Image image = cards.GetChild (q).GetChild (0).GetComponent<Image> ();
			Assert.Equal (q == 0, image.enabled); // a picture only for places
			if (q == 0)
				Assert.Equal (cards.GetChild (q).GetChild (1).GetComponent<Text> ().text.ToLower (), image.sprite.name);
			Host.Run (5);
			Assert.InRange (Program.Find ("Canvas/Time").GetComponent<Slider> ().value, 4.5f, 5.5f);
			// 5.1 s more passes the 10 s mark, so the next question and card are showing.
			Host.Run (5.1f);
		}
	}

	[Theory]
	[InlineData ("score : 120", "Hotel", "6PM-9PM", "Hold hands")]
	[InlineData ("score : 80", "Hotel", "Beach", "Hotel")] // unknown adds 0, a repeat adds again
	public void AnswersScoreAtTheEndAndSaveGame2 (string score, params string[] answers)
	{
		var game = (KardManager) Program.Build ("date");
		Program.Click ("Canvas/Tutorial/Close");
		foreach (string answer in answers)
			if (!Program.Click ("Canvas/Answers/" + answer))
				game.addToList (answer); // what a button would call; no button gives an unknown answer
		// The end panel must appear between 29.9 s and 30.1 s after the tutorial closes.
		Host.Run (29.9f);
		Assert.Null (Program.Find ("Canvas/End"));
		Host.Run (0.2f);
		Assert.Equal (score, Text ("Canvas/End/Panel/Score"));
		Assert.Equal (0, Program.Find ("Canvas/Cards").transform.childCount);
		Assert.Contains ("game2=1", Saved);
	}

	[Fact]
	public void ShakeTextShakesOnlyItsOwnText ()
	{
		var game = (KardManager) Program.Build ("date");
		Assert.True (Program.Click ("Canvas/txt_other"));
		// A name other than the two texts must shake neither of them.
		game.shakeText ("txt_question");
		Assert.Equal (new[] { "shake" }, Triggers ("Canvas/txt_other"));
		Assert.Empty (Triggers ("Canvas/txt_choose"));
		Assert.True (Program.Click ("Canvas/txt_choose"));
		Assert.Equal (new[] { "shake" }, Triggers ("Canvas/txt_choose"));
		Assert.Single (Triggers ("Canvas/txt_other"));
	}
}

public class CreditsTests : SceneTest
{
	[Fact]
	public void HideMenuShowsTheCreditsAndHideCreditClosesThem ()
	{
		Program.Build ("credits");
		Assert.Null (Program.Find ("Canvas/Credit"));
		Assert.True (Program.Click ("Canvas/Menu/Credits"));
		Assert.NotNull (Program.Find ("Canvas/Credit"));
		// Triggers pile up, so each menu button shows "reverse" here and "reverse", "end" after
		// the credits close.
		Assert.All (new[] { "Play", "Credits" }, b => Assert.Equal (new[] { "reverse" }, Triggers ("Canvas/Menu/" + b)));
		Assert.True (Program.Click ("Canvas/Credit"));
		Assert.Null (Program.Find ("Canvas/Credit"));
		Assert.All (new[] { "Play", "Credits" }, b => Assert.Equal (new[] { "reverse", "end" }, Triggers ("Canvas/Menu/" + b)));
	}
}
