/*
 * Records a rhythm by hand: each Space press stores the seconds since the previous press, using
 * the clock GameController advances, and pulses the Beater on the UI object. Escape writes the
 * recorded intervals to a text file. Start must find the Beater and the GameController-tagged
 * object before Update can record anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeatRecorder : MonoBehaviour {

	public GameObject UI;

	private GameController gameController;
	public Beater beater_;

	public List<float> beats_;

	private string fileName = "Assets/sounds/beat.txt";
	// Use this for initialization
	void Start () {
		if (UI != null)
		{
			beater_ = UI.GetComponent<Beater>();
		}
		else
		{
			Debug.Log("Please add the UI element");
		}

		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		beats_ = new List<float> ();
	}
	
	// Update is called once per frame
	void Update () {
		if(beater_ != null)
		{
			if(Input.GetKeyDown(KeyCode.Space))
			{
				// Stores an interval, not an absolute time: currentTime 2.3 with lastBeatTime 1.6
				// stores 0.7. The first press measures from the lastBeatTime that GameController
				// resets in Start.
				float timeSince = gameController.currentTime - gameController.lastBeatTime;
				beats_.Add(timeSince);

				beater_.Beat();
				gameController.lastBeatTime = gameController.currentTime;
			}
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				Save();
			}
		}
		else
		{
			Debug.Log("Please set the correct UI element" + gameObject.name);
		}
	}

	/// <summary>
	/// Replaces any earlier file. It writes the count first, then every interval, each followed by
	/// a semicolon, so three beats look like "3;0.7;0.65;0.7;".
	/// </summary>
	private void Save()
	{
		if(System.IO.File.Exists(fileName))
		{
			Debug.Log(fileName + " already exists, deleting");
			System.IO.File.Delete(fileName);
		}
		System.IO.StreamWriter writer = System.IO.File.CreateText(fileName);
		writer.Write("{0};", beats_.Count);
		for(int i = 0; i < beats_.Count; i++)
		{
			writer.Write("{0};", beats_[i]);
		}
		writer.Close ();
	}
}
