/*
 * Runs the end-of-game screen: on start it loads a Facebook Audience Network interstitial and
 * shows it as soon as it loads. It also updates and displays the best score for the current level,
 * stored in PlayerPrefs. Clicks are turned into raycasts whose hit collider name picks restart,
 * main menu or high scores, and Space also restarts.
 */
using UnityEngine;
using AudienceNetwork;
using System;

public class gameEndMenu : MonoBehaviour {

	private InterstitialAd interstitialAd;
	/// <summary>
	/// Set true only by the load callback and cleared once the ad is shown, so each load leads to
	/// at most one Show.
	/// </summary>
	private bool isLoaded;




	// Use this for initialization
	void Start () {

		LoadInterstitial ();

		// The key is the level name plus "bestScore", so each level keeps its own best; with no
		// stored value GetFloat gives 0.
		bestScore = PlayerPrefs.GetFloat(Application.loadedLevelName+"bestScore");

		if(bestScore < scoreDisplayer.score){
			
			PlayerPrefs.SetFloat(Application.loadedLevelName+"bestScore" , scoreDisplayer.score);
			bestScore = PlayerPrefs.GetFloat(Application.loadedLevelName+"bestScore");
		}


		bestScoreTxtMesh.text = "Pi gwo pwenw :  "+Mathf.RoundToInt (bestScore);
		currentScoreTxtMesh.text = "Pwen :  "+Mathf.RoundToInt (scoreDisplayer.score);

	}
	public void LoadInterstitial() {

		this.interstitialAd = new InterstitialAd ("YOUR_PLACEMENT_ID");
		interstitialAd.Register (this.gameObject);
		interstitialAd.InterstitialAdDidLoad = delegate {

			Debug.Log ("Interstitial ad loaded.");

			this.isLoaded = true;
			// The ad is shown straight from the load callback rather than waiting for a later
			// call.
			ShowInterstitial();



		};
	
		interstitialAd.InterstitialAdDidFailWithError = delegate(String error) {
			Debug.Log ("Interstitial ad failed to load with error: " + error);
			
		};
		interstitialAd.InterstitialAdWillLogImpression = delegate {
			Debug.Log ("Interstitial ad logged impression.");
		};
		interstitialAd.InterstitialAdDidClick = delegate {
			Debug.Log ("Interstitial ad clicked.");
		};




		this.interstitialAd.LoadAd ();
	}
	
	void OnDestroy() {
		
		// Only an ad that was actually created is disposed.
		if (this.interstitialAd != null) {

			this.interstitialAd.Dispose ();
			
		}
		Debug.Log ("InterstitialAdTest was destroyed!");
	}
	
	public void ShowInterstitial() {

		if (this.isLoaded) {
			this.interstitialAd.Show();
			this.isLoaded = false;
		} else {
			
		}
	}

	public RaycastHit hit;
	
	// Update is called once per frame
	void Update () {
		
		if(Input.GetKeyDown(KeyCode.Mouse0)){
			control(Input.mousePosition);
			
		}
		
		if (Input.GetKeyDown (KeyCode.Space)) {
			// These keys have no level prefix and hold rounded values, unlike the per-level
			// best-score key written in Start.
			PlayerPrefs.SetFloat("score" , Mathf.RoundToInt (scoreDisplayer.score));		
			PlayerPrefs.SetFloat("bestScore" , Mathf.RoundToInt (bestScore));
			
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
	

	
	void control(Vector3 mp){
		
		Ray ray = Camera.main.ScreenPointToRay(mp);
		
		// Only colliders within 500 units are hit, and the result is kept in the public hit field.
		if(Physics.Raycast (ray, out hit, 500)){
			
			string selection = hit.collider.name;
			
			// Case-sensitive substring tests on the collider name; "leader" is checked separately
			// from the play/Menu branch.
			if(selection.Contains("play") ){
				
				PlayerPrefs.SetFloat("score" , Mathf.RoundToInt (scoreDisplayer.score));		
				PlayerPrefs.SetFloat("bestScore" , Mathf.RoundToInt (bestScore));

				Application.LoadLevel(Application.loadedLevelName);
				
				
				
				
			}else if(selection.Contains("Menu")){
				
				Application.LoadLevel("MainMenu");
				
			}
			
			
			
			if(selection.Contains("leader")){
				
				PlayerPrefs.SetFloat("score" , Mathf.RoundToInt (scoreDisplayer.score));		
				PlayerPrefs.SetFloat("bestScore" , Mathf.RoundToInt (bestScore));
				
				Application.LoadLevel("highScores");
				
				
				
				
			}
		}
	}


	public TextMesh bestScoreTxtMesh, currentScoreTxtMesh;
	private float bestScore;
}
