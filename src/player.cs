/*
 * Drives the player character, which jumps between the left and right sides on a tap or Space and
 * is animated by swapping textures on its material. Update advances one float frame counter and
 * uses it to index whichever texture set matches the state: dead, powered (powerCount 2), mid-air,
 * or running. OnTriggerEnter handles shields and enemies and passes each kill to
 * createEffectBasedOnEnemyName. Two kills of the same enemy kind in a row start power mode, which
 * plays a power clip at double time scale until the clip ends. A fatal hit sets the static health
 * to 0, then schedules stopGame after one second and stopGameHide after three. Shield state and
 * scrolling speed are shared through static fields on shieldPosition and staticSpeed.
 */
using UnityEngine;
using AudienceNetwork;
public class player : MonoBehaviour {
	private InterstitialAd interstitialAd;
	private bool isLoaded;
	
	public float animSpeed;
	
	
	private Transform thisTransform;

	public Texture [] runTextures;
	public Texture [] jumpTextures;
	public Texture[] fallTextures;
	public Texture[] powerAnimationTextures1;
	public Texture[] powerAnimationTextures2;
	public Texture[] powerAnimationTextures3;
	private Material playerMaterial;
	
    private Animation myAnimation;
	private Animation playerAnimations;
	public GameObject playAgainMenu;

	public AudioSource jumpAudio;
	public AudioSource runAudio;
	public AudioSource deathAudio;
	public AudioSource slashAudio;
	public AudioSource sqKillAudio;
	public AudioSource beeKillAudio;
	public AudioSource powerAudio;
	public AudioSource shieldAudio;
	public GrayscaleEffect grayEffect;




	//players life
    public static int health = 1;
	
	/// <summary>
	/// Shared frame index for the run, jump, fall and power texture arrays. Each of those arrays
	/// needs at least runTextures.Length entries.
	/// </summary>
	float runAnimationTextureCount;
	public float runAnimationTextureSpeed;
	
	bool runAnimation = true;
	
	
	public   bool isLeft = true;
	
	
	public float entranceSpeed = 0.1f;
	
	Vector3 target;
	
	
	public Transform shieldTransform;
	public bool dieOnce = false;
	float powerScaleTime;
	
	bool isShield =  false;
	public Renderer shiledRender;
	
	public GameObject [] particleEfects;
	
	float lastCollidedTime;
	
	private Vector3 beforePowerPosition;
	private bool isDied = false;
	/// <summary>
	/// Sign applied to the x scale during power mode. It flips every two seconds so the sprite
	/// mirrors back and forth.
	/// </summary>
	private float inverse = -1;

	public Texture bird;
	public Texture shuriken;
	public Texture squirrel;
	public Material powerMat;
	public Renderer[] powerRenderers;
	private bool isBird = false;
	private bool isShuriken = false;
	private bool isSquirrel = false;
	/// <summary>
	/// Set to -1 by switchOffPowerRenderes, 0 after a kill that does not complete a pair, and 2 in
	/// power mode. Update only treats exactly 2 as powered.
	/// </summary>
	public int powerCount = 0;
	public Material powerUIbackGroundMaterial;
	
	public Color[] powerColor;
	
	
	// Use this for initialization
	void Start () {
		// Time scale is global and persists across level loads, and power mode sets it to 2, so
		// each run starts by restoring it.
		Time.timeScale = 1f;
		playerAnimations = GetComponent<Animation>();
		
		health = 1;
		playerMaterial = GetComponent<Renderer>().material;
		myAnimation = gameObject.GetComponent<Animation>();
		
		myAnimation["leftToRightJump"].speed = animSpeed;
		myAnimation["rightToLeftJump"].speed = animSpeed;


		// At speed 0.1 each power clip lasts ten times its length in game time, and power mode
		// ends when it stops.
		myAnimation["powerAnimation1"].speed = 0.1f;
		myAnimation["powerAnimation2"].speed = 0.1f;
		myAnimation["powerAnimation3"].speed = 0.1f;
		
		
		thisTransform = transform;
		
		LoadInterstitial();
		
		switchOffPowerRenderes();
	}

	public void LoadInterstitial()
	{
			string placementId = "YOUR_INTERSTITIAL_PLACEMENT_ID"; // replace with your placementId
            this.interstitialAd = new InterstitialAd(placementId);
           this.interstitialAd.Register(this.gameObject);
           // isLoaded only becomes true in this load callback. ShowInterstitial clears it after
           // showing, so a second show would need another load.
           this.interstitialAd.InterstitialAdDidLoad = delegate { this.isLoaded = true; };
           this.interstitialAd.LoadAd();
	}
	public void ShowInterstitial()
    {
		
		if (this.isLoaded)
		{
			
		this.interstitialAd.Show();
        	this.isLoaded = false;
		}
    }

	void OnDestroy()
	{
		// Each run creates its own interstitial, so release it with the level.
		if (this.interstitialAd != null)
			this.interstitialAd.Dispose();
	}
	
	
	
	// Update is called once per frame
	void Update () {
		// The counter advances runAnimationTextureSpeed frames per second and wraps once it passes
		// the last index. With 4 run textures and a speed of 10, it reaches 3.5 after 0.35 s,
		// which is above 3, so it resets to 0. Rounding 3.4 gives index 3.
		runAnimationTextureCount += runAnimationTextureSpeed*Time.deltaTime;
		if(runAnimationTextureCount > runTextures.Length-1)
			{
			
				runAnimationTextureCount = 0;			
			}
		
		if(health  <=0 )
		{
			
			
			playerMaterial.mainTexture = fallTextures[Mathf.RoundToInt(runAnimationTextureCount)];
			myAnimation["leftToDie"].speed = 0.8f;
			myAnimation["rightToDie"].speed = 0.8f;
			// dieOnce lets the death clip start only once, with the side chosen by the sign of x.
			// The return below also blocks jump input after death.
			if(dieOnce == false)
			{
					if(thisTransform.position.x < 0)
					{

						myAnimation.Play("leftToDie");
					}
					else
					{
						myAnimation.Play("rightToDie") ;
					}
					dieOnce = true;
			}
			
			return;
			
			
		}
		//is powerCount==2 then run this part
		else if(powerCount ==2)
		{
			// Grayscale and power audio stay on for every powered frame.
			grayEffect.enabled = true;
			powerAudio.volume = 1.0f;
				// Every two seconds of level time, the x scale is set to ±11.4, which mirrors the
				// enlarged sprite.
				if(Time.timeSinceLevelLoad - powerScaleTime > 2)
				{
					thisTransform.localScale = new Vector3(11.4f*inverse, -12.9f, 0.3f);
					inverse *=-1;
					
					powerScaleTime = Time.timeSinceLevelLoad;
				}
				if(isBird)
				{
					playerMaterial.mainTexture = powerAnimationTextures1[Mathf.RoundToInt(runAnimationTextureCount)];
					
				}
				else if(isSquirrel)
				{
							playerMaterial.mainTexture = powerAnimationTextures2 [Mathf.RoundToInt (runAnimationTextureCount)];

				}
				else if (isShuriken)
				{
					playerMaterial.mainTexture = powerAnimationTextures3 [Mathf.RoundToInt (runAnimationTextureCount)];

				}
				
			// Power mode ends when the clip stops. Time scale, icons and pose are restored with
			// the player facing as if on the right side, a held shield returns to state 1, and the
			// enemy kind is cleared.
			if(!playerAnimations.isPlaying)
			{
				Time.timeScale = 1f ; 
				powerCount = 0;
				showPowerRenders(3);
				thisTransform.localScale = new Vector3(-8f,-5.81f,0.3f);
				isLeft = false;
				
				if(isShield)
				{
			
					shieldPosition.transisitionState = 1;
				
				}
				isBird = false;
				isSquirrel = false;
				isShuriken = false;
			}
			
			runAudio.Stop();
		}
		else if(Mathf.Pow(thisTransform.position.x,2) <90)
		{
			if(!runAudio.isPlaying)
			{
				runAudio.Play();
			}
			// Away from the walls (x² under 90, so |x| below about 9.49) the player is mid-jump
			// and uses the jump textures.
			playerMaterial.mainTexture = jumpTextures[Mathf.RoundToInt(runAnimationTextureCount)];
			powerAudio.volume = 0f;
			grayEffect.enabled = false;
			
		}
		else
		{
			if(!runAudio.isPlaying)
			{
				runAudio.Play();
			}
			playerMaterial.mainTexture = runTextures[Mathf.RoundToInt(runAnimationTextureCount)];
			powerAudio.volume = 0f;
			grayEffect.enabled = false;
			
		}
		
		
		if((Input.GetKeyDown(KeyCode.Space))||(Input.GetKeyDown(KeyCode.Mouse0)))
		{

			if(health!=0)
			{
				
				// A tap is ignored while any clip is playing, so a jump or power clip can't be
				// interrupted. playerAnimations and myAnimation refer to the same component.
				if( myAnimation.isPlaying)
				{
					return;
				}
				jumpAudio.Play();
				if(isLeft)
				{
					
					thisTransform.localScale = new Vector3(-8f,-5.81f,0.3f);
					playerAnimations.Play("leftToRightJump");
					
					isLeft = false;
				}
				else
				{
					
						playerAnimations.Play("rightToLeftJump");
						thisTransform.localScale = new Vector3(8f,-5.81f,0.3f);
					
					isLeft = true;
				}
			}
			
			
		}
	}
	
	
	
	
	/// <summary>
	/// The enemy is destroyed and its effect applied before any damage check, so a kill counts
	/// toward power even when it also costs the shield or ends the run.
	/// </summary>
	void OnTriggerEnter(Collider c)
	{
		
		
			string collederName = c.gameObject.name;
			
			string colTag = c.gameObject.tag;
			
			
			if(collederName.Contains("shield") == true)
			{
				Destroy(c.gameObject);
				isShield = true;
				shiledRender.enabled = true;
			
				shieldPosition.transisitionState = 1;
				shieldAudio.Play();
			}
			else if(colTag.Contains("enemy") == true) 
			{
				Destroy(c.gameObject);
				
				createEffectBasedOnEnemyName(collederName,c.transform.position);
				
				// Powered players take no damage.
				if(powerCount>=2)
					return;
				// Hits only land while no clip is playing, that is while the player sits on a
				// side, or from enemies whose names contain "Climbing" or "tree". A shield absorbs
				// one such hit.
				if(myAnimation.isPlaying == false || collederName.Contains("Climbing") || collederName.Contains("tree"))
				{
					if(isShield == true)
					{
		
							shiledRender.enabled = false;
							isShield = false;
							
							shieldPosition.transisitionState = 0;
					}
					else
					{
						health =0;
						deadRigidBody();
						// The death sequence sets the scroll speed to 20 on y, stopGame runs after
						// 1 s, and stopGameHide stops the scroll after 3 s.
						staticSpeed.scrollingSpeed = new Vector3(0, 20f, 0);
						
						Invoke("stopGame", 1f);
						Invoke("stopGameHide", 3f);
						
						powerCount = 0;
						showPowerRenders(3);
						shieldPosition.transisitionState = 0;
						runAudio.Stop();
						deathAudio.Play();
					}
				}
			}
			Debug.Log("triggered with " + collederName);
			
	}
	
	
	/// <summary>
	/// Trees only spawn particle 0. Bees and "squaril" spawn particle 1 at the enemy, and
	/// "ninjaShuriken" spawns particle 2 at the player. Each kind maps to a power icon ID: bee 0,
	/// shuriken 1, squaril 2. A repeat of the previous kind sets powerCount to 2, and any other
	/// kind sets it to 0. Tree kills leave the kind unchanged.
	/// </summary>
	void createEffectBasedOnEnemyName(string objName,Vector3 effectPosition)
	{
		GameObject particle;
		if(objName.Contains("tree"))
			{
						particle = Instantiate(particleEfects[0], effectPosition,Quaternion.identity) as GameObject;
						
						Destroy(particle,1f);
			}
			else if(objName.Contains("bee"))
			{
				slashAudio.Play();
				beeKillAudio.Play();
							if(powerCount!=2)
							{
								if(isBird)
								{
									powerCount = 2;
								}
								else
								{
									powerCount = 0;
								}
								setTextureBasedOnID(0);
								showPowerRenders(powerCount);
								isShuriken = false;
								isSquirrel = false;
								isBird = true;
							}

						
						
						particle = Instantiate(particleEfects[1], effectPosition,Quaternion.identity) as GameObject;
						
						Destroy(particle,1f);
			}
			else if(objName.Contains("squaril"))
			{
				slashAudio.Play();
				sqKillAudio.Play();
				if(powerCount!=2)
							{
								if(isSquirrel)
								{
									powerCount = 2;
								}
								else
								{
									powerCount = 0;
								}
								setTextureBasedOnID(2);
								showPowerRenders(powerCount);
								

									
								isShuriken = false;
								isSquirrel = true;
								isBird = false;
							}

						
						
						particle = Instantiate(particleEfects[1], effectPosition,Quaternion.identity) as GameObject;
						
						Destroy(particle,1f);
			}
			else if(objName.Contains("ninjaShuriken"))
			{
				slashAudio.Play();
					if(powerCount!=2)
							{
								if(isShuriken)
								{
									powerCount = 2;
								}
								else
								{
									powerCount = 0;
								}
										setTextureBasedOnID(1);
										showPowerRenders(powerCount);
												isSquirrel = false;
												isShuriken = true;
												isBird = false;
							}

							particle = Instantiate(particleEfects[2], thisTransform.position,Quaternion.identity) as GameObject;
						
						Destroy(particle,1f);
			}
			
			// Entering power, or being hit again while powered, replays the kind's clip, doubles
			// the time scale and moves a held shield to state 2.
			if(powerCount>=2)
						{
							if(isBird)
							{
									playerAnimations.Play("powerAnimation1");
									
							}
							if(isSquirrel)
							{
								playerAnimations.Play("powerAnimation2");
							}
							if(isShuriken)
							{
								playerAnimations.Play("powerAnimation3");
							}
						
							Time.timeScale =2;
							
							if(isLeft==false)
								beforePowerPosition = new Vector3(-10f,10f,-5);
							else
								beforePowerPosition = new Vector3(10f,10f,-5);
							
							
							if(isShield == true)
							{
								shieldPosition.transisitionState = 2;
							
							}

						}
	}
	/// <summary>
	/// The ad is shown at most once per run, and only if it has loaded.
	/// </summary>
	void stopGame()
	{
		health = 0;
		if(isDied == false)
			ShowInterstitial();
		
		Instantiate(playAgainMenu);
		isDied = true;
	}
	
	void stopGameHide()
	{
		staticSpeed.scrollingSpeed = new Vector3(0,0,0);
		GetComponent<Renderer>().enabled = false;
		showPowerRenders(3);
	}
	
	
	
	
	/// <summary>
	/// The player is freed from all constraints and knocked toward the other side. For example, at
	/// x = 10 the impulse is (-1800, 50 to 70, 0) times deltaTime, because Random.Range(5,8) on
	/// ints returns 5, 6 or 7.
	/// </summary>
	void deadRigidBody()
	{
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		if(transform.position.x > 9f)
		GetComponent<Rigidbody>().AddForce(new Vector3(-1800, Random.Range(5,8)*10,0)* Time.deltaTime,ForceMode.Impulse);
		else
		GetComponent<Rigidbody>().AddForce(new Vector3(1800, Random.Range(5,8)*10,0)* Time.deltaTime,ForceMode.Impulse);
		
		
	}

	public void setTextureBasedOnID(int id)
	{
		// IDs outside 0 to 2 change nothing. Each ID also indexes powerColor, which needs three
		// entries.
		switch(id)
		{
		case 0 :
			//set bird
			powerMat.mainTexture = bird;
			powerUIbackGroundMaterial.SetColor("_TintColor", powerColor[0]);
			break;
		case 1:
			//set shuriken
			powerMat.mainTexture =shuriken;
			powerUIbackGroundMaterial.SetColor("_TintColor",powerColor[1]);
			break;
		case 2:
			//set squaril
			powerMat.mainTexture = squirrel;
			powerUIbackGroundMaterial.SetColor("_TintColor", powerColor[2]);
			break;
		}
	}

	public void showPowerRenders(int id)
	{
		
		//here we just hard coded number of renderers and loop counter. if it changes valuse should updated
		// but this is fast way to solve problem
		if(id >3)
		{
			return;
		}
		// 0 lights one icon, 1 lights two, 2 lights all three, and 3 hides them. Values above 3
		// and negatives change nothing. Kills only pass 0 or 2.
		switch(id)
		{
		case 0:
			powerRenderers[0].enabled = true;
			powerRenderers[1].enabled = false;
			powerRenderers[2].enabled = false;
			break;
		case 1:
			powerRenderers[0].enabled = true;
			powerRenderers[1].enabled = true;
			powerRenderers[2].enabled = false;
			break;
		case 2:
			powerRenderers[0].enabled = true;
			powerRenderers[1].enabled = true;
			powerRenderers[2].enabled = true;
			break;
		case 3:
			powerRenderers[0].enabled = false;
			powerRenderers[1].enabled = false;
			powerRenderers[2].enabled = false;
			break;
		
		}
		}
	

	public void switchOffPowerRenderes()
	{
		// Power mode keeps its icons. Otherwise they are hidden and the count goes to -1, which
		// Update treats as not powered.
		if(powerCount == 2)
		{
			return;
		}
		powerRenderers[0].enabled = false;
		powerRenderers[1].enabled = false;
		powerRenderers[2].enabled = false;
		
		powerCount = -1;
	}
}
