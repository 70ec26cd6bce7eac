using UnityEngine;
/// <summary>
/// Places the shield. transisitionState 0 is no shield, 1 held (it follows the player), 2 a power
/// runs (it waits where it is until state 1 comes back).
/// </summary>
public class shieldPosition : MonoBehaviour {
	public static int transisitionState;
	public Transform player;

	// Use this for initialization
	void Start () {
		transisitionState = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(transisitionState == 1)
		{
			transform.position = player.position;
		}
	}
}
