/*
 * Shows a scrollable leaderboard fetched over HTTP and lets the player post their best score.
 * Start reads the last and best scores from PlayerPrefs and picks the GUI skin by screen height.
 * Both coroutines write the server's reply into highScoresString. OnGUI reads that string on every
 * pass and draws one row per "name|score" line. While the reply is shorter than 50 characters,
 * OnGUI starts GetScores and shows a prompt instead of rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class highScores : MonoBehaviour
{
	private float cScore;
	private float bScore;
	
	public GUISkin skin1;
	public GUISkin skin2;
	private bool submitScore;
	
	public GUIText currentScore;
	public GUIText bestScore;
	
	public float namesSpace;
	
	private string PRIVATEURL = "http://dreamlo.com/lb/YOUR_PRIVATE_CODE";
	private string PUBLICURL = "http://dreamlo.com/lb/YOUR_PUBLIC_CODE";
	
	/// <summary>
	/// Raw reply from whichever request finished last. It starts empty, so the first OnGUI pass
	/// starts a fetch.
	/// </summary>
	private string highScoresString = string.Empty;
	
	//For Scroll View Scores List
	public Vector2 scrollPosition = Vector2.zero;
	
	public string playerName = "Rantre non ou";
	public float scoreSpace = 12f;
	
	//DreamLo.com implementation
	
	IEnumerator AddScoreWithPipe()
	{
		// The score is sent as an int. A best score of 41.6 goes out as 42. The name is
		// URL-escaped so that spaces or slashes in a device name stay within one path segment.
		WWW www =  new WWW (
			PRIVATEURL +  "/add-pipe/" +
			WWW.EscapeURL(playerName) + "/" + 
			Mathf.RoundToInt(bScore));
		
		yield return www;
		// The reply to an add replaces the list text, so the rows then show whatever this call
		// returned.
		highScoresString = www.text;
	}
	
	IEnumerator GetScores(){
		WWW www = new WWW (PUBLICURL + "/pipe");
		yield return www;
		highScoresString = www.text;
	}
	
	string Clean (string s)
	{
		s = s.Replace("/", string.Empty);
		s = s.Replace ("|", string.Empty);
		
		return s;	
	}
	
	void Start ()
	{
		cScore = PlayerPrefs.GetFloat("score");
		bScore = PlayerPrefs.GetFloat("bestScore");
		
		// The device name replaces the default, and the player can edit it in the text field.
		playerName = SystemInfo.deviceName; 
		
		if(Screen.height < 700f)
		{
			// OnGUI only ever draws with skin1, so below 700 pixels of height skin2 is what gets
			// used.
			skin1 = skin2;	
		}
	}
	
	void Update ()
	{
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.LoadLevel("MainMenu");
		}
		
	}
	
	void OnGUI ()
	{
				GUI.skin = skin1;
				if (GUI.Button (new Rect (Screen.width - 120, Screen.height - 40, 100, 40), "Retounen"))
				{
						Application.LoadLevel ("MainMenu");
				}

				GUI.Box (new Rect (Screen.width / 5.5f , Screen.height/5 , Screen.width / 1.5f, Screen.height / 1.8f), "Pigro Pwen");
		
						//A Scrollable List for High Scores
				scrollPosition = GUI.BeginScrollView(new Rect(Screen.width/5.5f, Screen.height/4 , Screen.width/1.5f, Screen.height/ 2), scrollPosition, new Rect(0, 0, 0, Screen.height)); // create a scroll view 
		
		
	
		
		
				int i = 0;
		
				// Fewer than 50 characters is treated as having no list to show yet.
				if(highScoresString.Length < 50)
				{
						StartCoroutine ("GetScores");
						GUI.Label (new Rect (Screen.width/28, 30 * i, Screen.width / 2, 30),"Rantre non ou epi voye pwenw nan ale...");
				}
				
	
        string[] entries = highScoresString.Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
        foreach(string entry in entries)
        {
                        // Each line is split into pipe-separated fields. Lines with fewer than two
                        // fields are skipped without advancing i, so the drawn rows stay 30 pixels
                        // apart with no gaps.
                        string[] segments = entry.Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
			if (segments.Length < 2)
				continue;
						
			GUI.Label (new Rect ( namesSpace,30 * i, Screen.width/2, 30), segments[0]);

			GUI.Label (new Rect ( Screen.width / scoreSpace,30 * i, Screen.width/2, 30), segments[1]);	
			
			i++;
        }
		GUI.EndScrollView(); 
		
		// The text field limits the name to 25 characters.
		playerName = GUI.TextField (new Rect (10, Screen.height-90, 200, 40),playerName, 25);
		if(GUI.Button (new Rect (10, Screen.height -40, 200, 40),"Voye pwenw nan " + Mathf.RoundToInt (bScore)))
		{
			StartCoroutine (AddScoreWithPipe());	
			
		}

	}
}
