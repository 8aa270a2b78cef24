/*
 * Runs a timed chat-sorting round. After the tutorial panel is closed, one coroutine counts thirty
 * seconds down while another adds random sender/message pairs to the parallel currentNumber and
 * currentMessage lists and shows each one in the matching grid slot. Tapping a chat opens its
 * response panel, whose two buttons hide the chat and call calculateScore. That method scores the
 * choice by sender, removes the entry and redraws the slots after it, so list index and slot index
 * stay equal. When the timer reaches zero, the end panel shows the score.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
	public Text txt_time;
	public Text txt_score;

	/// <summary>
	/// Each child of this grid is one chat slot, and slot order is the index used by the current
	/// lists, so the grid needs at least six children for ShowList's cap.
	/// </summary>
	public GameObject gridList;
	public GameObject endGame;
	public GameObject tutorialPanel;

	/// <summary>
	/// Pools drawn from at random by ShowList.
	/// </summary>
	private List<string> messageList = new List<string>();
	private List<string> numberList = new List<string>();

	/// <summary>
	/// Parallel lists: entry i of both lists is the chat shown in slot i, and every add and remove
	/// touches both so they stay aligned.
	/// </summary>
	public List<string> currentMessage = new List<string>();
	public List<string> currentNumber = new List<string>();

	private List<GameObject> chatList;

	/// <summary>
	/// Seconds left in the round; both coroutines keep looping only while it is above zero.
	/// </summary>
	private int time;
	private int score;

	void Start ()
	{
		chatList = new List<GameObject>();

		for (int x = 0; x < gridList.transform.childCount; x++) {

			// Child 0 of each slot is the chat object, so chatList[i] is the chat inside slot i.
			chatList.Add (gridList.transform.GetChild (x).GetChild (0).gameObject);

		}

		messageList.Add ("Where are you darling?");
		messageList.Add ("What do you want for dinner?");
		messageList.Add ("Can i add you for facebook?");
		messageList.Add ("Hi there");
		messageList.Add ("Yo");
		messageList.Add ("You finished your homework?");
		// This second copy of the greeting makes it two of the eight entries, so it is drawn with
		// probability 1/4.
		messageList.Add ("Hi there");
		messageList.Add ("Burger tonight?");

		numberList.Add ("Mom");
		numberList.Add ("Andy");
		numberList.Add ("Susan");
		// Only this last sender is scored differently in calculateScore, and only it falls to the
		// default avatar.
		numberList.Add ("+6500001234");

		// The round does not start here; it waits for closeTutorial.
		showTutorial ();
	}

	/* Tutorial */
	private void showTutorial(){
		tutorialPanel.SetActive (true);
	}

	/// <summary>
	/// startGame is reached only through here, so the timer and chat feed begin only after the
	/// panel is dismissed.
	/// </summary>
	public void closeTutorial(){
		tutorialPanel.SetActive (false);
		startGame ();
	}

	void startGame(){
		time = 30;
		score = 0;
		// Both coroutines read the shared time field, so it is reset before either starts.
		StartCoroutine (ShowList ()); // Show chats
		StartCoroutine (Timer ()); // start timer
	}

	IEnumerator Timer ()
	{
		// Ticks once per second, so a round starting at 30 lasts about thirty seconds.
		while (time > 0) {

			yield return new WaitForSeconds (1);
			time--;
			txt_time.text = "" + time;
		}

		if (time <= 0) {
			endGame.SetActive (true);
			endGame.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text = "Score :" + score;
			AppUtil.Save (1);
		}

	}

	IEnumerator ShowList ()
	{
		while (time > 0) {

			// While time is still 30, during the first second, the wait is 0.5 s. After the first
			// tick it is 0.3 s, and with the second wait at the loop's end a new chat arrives
			// about every 0.6 s.
			float delay = 0.5f;
			if (time < 30) {
				delay = 0.3f;
			} else if (time < 15) {
				delay -= 0.05f;
			}

			yield return new WaitForSeconds (delay);

			// get random number and message
			string rand_number = numberList [UnityEngine.Random.Range (0, numberList.Count)];
			string rand_message = messageList [UnityEngine.Random.Range (0, messageList.Count)];

			// add to current list
			currentNumber.Add (rand_number);
			currentMessage.Add (rand_message);

			// 6 list only pls
			// A seventh entry is not shown: it is dropped following the second delay, so the lists
			// hold at most six entries, one a grid slot.
			if (currentNumber.Count > 6) {
				yield return new WaitForSeconds (delay);
				currentMessage.RemoveAt (currentMessage.Count - 1);
				currentNumber.RemoveAt (currentNumber.Count - 1);
				continue;
			}

			// display to screen
			GameObject chat = chatList [currentNumber.Count - 1]; // back from 0
			chat.SetActive (true);

			// Slot child layout: 0 avatar, 1 sender text, 2 message text, 4 response panel, hidden
			// here so a refilled slot never opens with it showing.
			Transform button_panel = chat.transform.GetChild (4); // respond button
			button_panel.gameObject.SetActive (false);

			chat.transform.GetChild (1).GetComponent<Text> ().text = rand_number; // number
			chat.transform.GetChild (2).GetComponent<Text> ().text = rand_message; // message

			/* PROFILE */
			switch (rand_number) {
				
			// Named senders get their own avatar; any other sender falls to the default.
			case "Mom":
				chat.transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_mom");
				break;

			case "Andy":
				chat.transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_andy");
				break;

			case "Susan":
				chat.transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_susan");
				break;

			default: // unknown number
				chat.transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_char1");
				break;
			}
			/* RESPONSE -> Love : Delete | Unknown Number -> Delete */
			chat.GetComponent<Button> ().onClick.AddListener (() => {
				// Closing every panel first keeps only this chat's panel open.
				closeResponse();
				button_panel.gameObject.SetActive (true);

				// Delete button
				Button btn_yes = button_panel.GetChild(0).GetComponent<Button>();
				// The response buttons belong to the slot and are reused by later chats, so older
				// handlers are cleared before binding this chat.
				btn_yes.onClick.RemoveAllListeners();
				btn_yes.onClick.AddListener(()=>{
					chat.SetActive (false); // deactive / hide the chat
					// The slot's object name is parsed as its index, so each slot must be named
					// with its integer position; int.Parse throws on any other name.
					int chat_pos = int.Parse(chat.transform.parent.name);
					calculateScore(chat_pos, false);
				});

				// Acc button
				Button btn_no =  button_panel.GetChild(1).GetComponent<Button>();
				btn_no.onClick.RemoveAllListeners();
				btn_no.onClick.AddListener(()=>{
					chat.SetActive (false); // deactive / hide the chat
					int chat_pos = int.Parse(chat.transform.parent.name);
					calculateScore(chat_pos, true);
				});
				
			});

			yield return new WaitForSeconds (delay);
		}
	}

	/*Remove from List */
	void calculateScore(int number, bool reply){
		// Looks up slot number under the object tagged List and reads its chat's sender text. With
		// reply false, the special number costs a point and any other sender earns one; with reply
		// true the signs swap. Then it removes entry number and redraws. Example: chats in slots
		// 0-3 and number 1 leave three entries; clearChat hides slots 1 onward, and sortChat
		// refills 1 and 2 with the former entries 2 and 3, leaving slot 3 hidden.
		Debug.Log ("Count: " + numberList.Count);

		// for remainning list    (list[4] = 6)
		Transform cur_list = GameObject.FindGameObjectWithTag("List").transform.GetChild(number);

		if (cur_list != null) {
			if (!reply) {
				// get number - delete
				switch(cur_list.GetChild(0).GetChild(1).GetComponent<Text>().text){
				case "+6500001234":
					score--;
					break;
				default:
					score++;
					break;
				}
			} else {
				// get number - NOT delete
				switch(cur_list.GetChild(0).GetChild(1).GetComponent<Text>().text){
				case "+6500001234":
					score++;
					break;
				default:
					score--;
					break;
				}
			}
		}

		txt_score.text = "Score :" + score; // display score
		currentNumber.RemoveAt (number);
		currentMessage.RemoveAt (number);

		// clear all and sort
		clearChat (number);
		sortChat (number);

		// close all response
		closeResponse ();
	}

	/// <summary>
	/// Blanks every slot from num to the end, so nothing stale remains past the shortened list.
	/// </summary>
	void clearChat(int num){
		// clear all from chat
		for (int x = num; x < chatList.Count; x++) {
			chatList [x].SetActive (false);
			chatList [x].transform.GetChild (1).GetComponent<Text> ().text = string.Empty;
			chatList [x].transform.GetChild (2).GetComponent<Text> ().text = string.Empty;
		}
	}

	/// <summary>
	/// Refills slots from number up to the new Count with the shifted entries, restoring text and
	/// avatar; later slots stay hidden.
	/// </summary>
	void sortChat(int number){
		// then update
		for (int x = number; x < currentNumber.Count; x++) {
			chatList [x].SetActive (true);
			chatList[x].transform.GetChild (1).GetComponent<Text> ().text = currentNumber[x];
			chatList[x].transform.GetChild (2).GetComponent<Text> ().text = currentMessage[x];

			switch (currentNumber [x]) {

			case "Mom":
				chatList[x].transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_mom");
				break;

			case "Andy":
				chatList[x].transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_andy");
				break;

			case "Susan":
				chatList[x].transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_susan");
				break;

			default: // unknown number
				chatList[x].transform.GetChild (0).GetComponent<Image> ().sprite = Resources.Load<Sprite> ("img/game1_char1");
				break;
				
			}
		}
	}

	/* CLose Reply Panel */
	void closeResponse(){
		// Hides the response panel, child 4, in every slot.
		for (int x = 0; x < chatList.Count; x++) {
			chatList[x].transform.GetChild (4).gameObject.SetActive (false);
		}
	}
}
