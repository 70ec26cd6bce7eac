using UnityEngine;
using AudienceNetwork;
/// <summary>
/// Menu scene controller. It shows a banner ad and routes each tap by the name of the collider it
/// hits.
/// </summary>
public class mainMenu : MonoBehaviour {
	private AdView adView;
	
	public RaycastHit hit;
	
	public string url;
	public Camera cam;
	public Material playMaterial;
	public Texture loading;
	public Texture playTex;
	
	// Use this for initialization
	void Start () {
		playMaterial.mainTexture = playTex;

		string placementId = "YOUR_BANNER_PLACEMENT_ID"; // replace with your placementId
		AdSize size = AdSize.BANNER_HEIGHT_50; // Available contants: BANNER_HEIGHT_50, BANNER_HEIGHT_90, RECTANGLE_HEIGHT_250
		this.adView = new AdView(placementId, size);
		this.adView.Register(this.gameObject);
		
		// Set delegates to get notified on changes or when the user interacts with the ad.
		this.adView.AdViewDidLoad = (delegate() {
			Debug.Log("Ad view loaded.");
			// Call Show again to move the ad view to a new position.
			this.adView.Show(100);
		});
		
		this.adView.AdViewDidFailWithError = (delegate(string error) {
			Debug.Log("Ad view failed to load with error: " + error);
		});
		
		this.adView.AdViewWillLogImpression = (delegate() {
			Debug.Log("Ad view logged impression.");
		});
		this.adView.AdViewDidClick = (delegate() {
				Debug.Log("Ad view clicked.");
		});
		this.adView.LoadAd();
	}

	void OnDestroy()
	{
		// Start may not have run before destruction, which leaves adView unset.
		if (this.adView)
			this.adView.Dispose();
		Debug.Log("AdViewTest was destroyed!");
	}
	

	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Mouse0)) 
		{
			control(Input.mousePosition);
				
		}
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
				
		}
	}
	
	void control(Vector3 v)
	{
		Ray ray = cam.ScreenPointToRay (v);
		
		// Only the first collider within 5000 units along the tap ray counts.
		if (Physics.Raycast (ray, out hit, 5000.0f)) 
		{
			string hitedName = hit.collider.name;
			
			Debug.Log("hitedname is " + hitedName);
			
			// Matching is by substring, so any collider whose name contains "play" starts the
			// game.
			if (hitedName.Contains("play"))
			{
				playMaterial.mainTexture = loading;
				Application.LoadLevel("GamePlay");
			}
						
			else if (hitedName.Contains("more")) 
			{
				Application.LoadLevel("Lotjwet");
			}
			// This check stands apart from the play/more chain, so it also runs after those
			// branches.
			if (hitedName.Contains("exit")) 
			{
				Application.Quit();
			}
				
			
		}
	}
}
