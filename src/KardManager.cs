/*
 * Runs a three-question card round. After the tutorial closes, it builds the option lists, shows
 * the first question and spawns a card with a random option. Update drains a ten-second timer
 * shown on the slider, and each time it empties, nextQuestion records the card's option, advances
 * and spawns the next card. After the last question, it destroys the cards, scores the strings
 * gathered through addToList and shows the end panel. current_question and current_num are the
 * state shared by createKard and nextQuestion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random=UnityEngine.Random;

public class KardManager : MonoBehaviour
{
	public GameObject kard;

	public GameObject panelTutorial;
	public Text txt_question;
	public Slider slider_time;
	public Transform initial_pos;

	public GameObject txt_other;
	public GameObject txt_choose;

	public GameObject end_game;

	private List<string> list_places;
	private List<string> list_time;
	private List<string> list_actions;
	private List<string> list_question;
	private List<string> list_answer = new List<string>();

	/// <summary>
	/// Seconds each question stays up; also the slider's maximum.
	/// </summary>
	private int max_timelimit = 10; 

	/// <summary>
	/// Question index, 0 to 2; it also selects which option list createKard and nextQuestion use.
	/// </summary>
	private int current_question;
	/// <summary>
	/// Set by createKard and read by nextQuestion before the next card replaces it.
	/// </summary>
	private int current_num;

	private float timelimit = 0;
	private bool startGame;

	// player answer - compatible answer
	private List<string> answerList = new List<string> ();


	// Use this for initialization
	void Start ()
	{
		panelTutorial.SetActive (true);
	}

	// Update is called once per frame
	void Update ()
	{
		// Resetting before nextQuestion gives the next question the full ten seconds; startGame
		// false after the last question stops further calls.
		if (startGame) {
			if (timelimit > 0) {
				timelimit -= 1 * Time.deltaTime;
				slider_time.value = timelimit;
			} else {
				timelimit = max_timelimit;
				nextQuestion ();
			}
		}
	}

	/* ADD ANSWER */
	public void addToList(string answer){
		answerList.Add (answer);
	}

	/* TUTORIAL */
	public void closeTutorial ()
	{
		panelTutorial.SetActive (false);
		// The lists are built first because startQuestion reads list_question and createKard reads
		// an option list at once.
		createPlaces ();
		createTimes ();
		createActions ();
		createQuestion ();
		startQuestion ();
	}

	/* GENERATE */
	void startQuestion ()
	{
		current_question = 0;
		timelimit = max_timelimit;
		slider_time.minValue = 0;
		slider_time.maxValue = max_timelimit;
		txt_question.text = list_question [current_question];
		startGame = true;
		createKard ();
	}

	public void nextQuestion ()
	{
		
		// Records the option shown on the current card under the question it answered.
		switch (current_question) {

		case 0:
			list_answer.Add (list_places [current_num]);
			break;
		case 1:
			list_answer.Add (list_time [current_num]);
			break;
		case 2:
			list_answer.Add (list_actions [current_num]);
			break;
		}

		// With three questions, indices 0 and 1 advance and index 2 ends the round.
		if (current_question < list_question.Count - 1) {
			current_question++;
			txt_question.text = list_question [current_question];
			createKard ();
		} else {
			clearKards ();

			end_game.SetActive (true);

			// score calculation
			int score = 0;
			// Each entry is checked against places, times and actions in turn; a string matching
			// none adds nothing, and repeats count each time. Example: Hotel, 6PM-9PM and Hold
			// hands give 40 + 40 + 40 = 120.
			foreach (string ans in answerList) {
				switch (ans) {
				case "Park":
					score += 10;
					break;
				case "Alleyway":
					score += 30;
					break;
				case "Mall":
					score += 10;
					break;
				case "Hotel":
					score += 40;
					break;
				}

				switch (ans) {
				case "4PM-7PM":
					score += 30;
					break;
				case "8AM-10AM":
					score += 10;
					break;
				case "11AM-2PM":
					score += 10;
					break;
				case "3PM-5PM":
					score += 10;
					break;
				case "6PM-9PM":
					score += 40;
					break;
				}

				switch (ans) {
				case "Read Comics":
					score += 10;
					break;
				case "Play Games":
					score += 10;
					break;
				case "Walk and Chat":
					score += 10;
					break;
				case "Hold hands":
					score += 40;
					break;
				case "Jogging":
					score += 20;
					break;
				}
			}
			end_game.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text =  "score : " + score;
			startGame = false;
			AppUtil.Save (2);
		}
	}


	/* CREATING LIST */
	void createPlaces ()
	{
		// Scoring matches these exact strings, so a renamed option here would score nothing.
		list_places = new List<string> ();
		list_places.Add ("Alleyway");
		list_places.Add ("Mall");
		list_places.Add ("Park");
		list_places.Add ("Hotel");
	}

	void createTimes ()
	{
		list_time = new List<string> ();
		list_time.Add ("4PM-7PM");
		list_time.Add ("8AM-10AM");
		list_time.Add ("11AM-2PM");
		list_time.Add ("3PM-5PM");
		list_time.Add ("6PM-9PM");
	}

	void createActions ()
	{
		list_actions = new List<string> ();
		list_actions.Add ("Read Comics");
		list_actions.Add ("Play Games");
		list_actions.Add ("Walk and Chat");
		list_actions.Add ("Hold hands");
		list_actions.Add ("Jogging");
	}

	void createQuestion ()
	{
		list_question = new List<string> ();
		list_question.Add ("Where do you want to go?");
		list_question.Add ("At what time?");
		list_question.Add ("What do you want to do there?");
	}


	/* CLEAR KARD */
	public void clearKards ()
	{

		// Only objects tagged Kard are removed, so the card prefab must carry that tag.
		GameObject[] kards = GameObject.FindGameObjectsWithTag ("Kard");
		foreach (GameObject k in kards) {
			Destroy (k);
		}

	}


	/* CREATE KARD */
	public void createKard ()
	{
		GameObject card = Instantiate (kard);
		card.transform.SetParent (initial_pos);

		Text txt = card.transform.GetChild (1).GetComponent<Text> ();
		Image img = card.transform.GetChild (0).GetComponent<Image> ();

		switch (current_question) {

		case 0:
			// Integer Random.Range excludes the upper bound, so current_num is always a valid
			// index.
			current_num = Random.Range (0, list_places.Count);
			txt.text = list_places [current_num];
			// The sprite is named after the place in lower case, so Park loads img/park; time and
			// action cards hide the image instead.
			img.sprite = Resources.Load<Sprite> ("img/" + list_places [current_num].ToLower ());
			break;
		case 1:
			current_num = Random.Range (0, list_time.Count);
			txt.text = list_time [current_num];
			img.enabled = false;
			break;
		case 2:
			current_num = Random.Range (0, list_actions.Count);
			txt.text = list_actions [current_num];
			img.enabled = false;
			break;
		}


	}

	/* UI */
	public void shakeText(string text){
		// Only these two names trigger a shake; any other string does nothing.
		switch (text) {
			
		case "txt_other":
			txt_other.GetComponent<Animator> ().SetTrigger ("shake");
			break;

		case "txt_choose":
			txt_choose.GetComponent<Animator> ().SetTrigger ("shake");
			break;

		}
	}
}
