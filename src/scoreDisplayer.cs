using UnityEngine;
/// <summary>
/// Run score: the seconds the player has lived, shown rounded on this object's TextMesh.
/// </summary>
public class scoreDisplayer : MonoBehaviour {
	public static float score;
	private TextMesh scoreText;

	// Use this for initialization
	void Start () {
		// Statics outlive a level load, so each run starts again from 0.
		score = 0;
		scoreText = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
		if(player.health > 0)
		{
			score += Time.deltaTime;
		}
		scoreText.text = "" + Mathf.RoundToInt(score);
	}
}
