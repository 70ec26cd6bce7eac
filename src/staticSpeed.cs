using UnityEngine;
/// <summary>
/// Scrolls the world the player climbs. player makes it rise at death and then stops it.
/// </summary>
public class staticSpeed : MonoBehaviour {
	public static Vector3 scrollingSpeed;
	
	// The world falls past the climbing player.
	public Vector3 runningSpeed = new Vector3(0, -5f, 0);

	// Use this for initialization
	void Start () {
		// A death leaves the speed at (0, 20, 0) and then at zero, so each run restores it.
		scrollingSpeed = runningSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position += scrollingSpeed * Time.deltaTime;
	}
}
