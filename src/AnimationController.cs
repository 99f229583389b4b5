/*
 * Drives a character kart that either runs under wheel physics toward one waypoint or parks, and
 * lets the same character speak through a typed dialogue window that ends in a level load. Each
 * frame, Update turns animateableState into a drive or brake state, steers through
 * NavigateTowardsWaypoint, and sets motor torque and engine pitch. TalkNow starts TypeText, which
 * fills textTyped one character at a time for the OnGUI windows; their buttons appear only once
 * typing ends. A bool array stored in PlayerPrefs under "chrbbs" carries progress between scenes.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class AnimationController : MonoBehaviour
{

	public bool isAnimatorKart;
	
	public WheelCollider[] wheels;
	
	public AudioSource hitFXAudioObject;
	
	public Vector3 centerOfGravity = new Vector3(0,-1.5f,0);
	
	public AudioClip[] hitFX;
	
	public Transform wpObj;
	
	public float speed = 1000;
	public float handling = 10;
	public float acceleration = 1.3f;
	public float tiredSpeed = 750;
		
	// Editables
	public float maxEngineRPM = 10000;
	public float minEngineRPM = 8000;
	public float maxSpeed = 3000;
	public int voiceDivider = 2900;
	/// <summary>
	/// Indexed by currentGear, which stays 0 in the shown code, so gearRatio[0] is the ratio in
	/// use; the torque formulas divide by it, so it must be non-zero.
	/// </summary>
	public float[] gearRatio = new float[5];
	
	//State Definitions
	
	public CarState state = CarState.Brake;
	
	public int id;
	// feeding idle syncing
	public float animateableState = 0;
	public float animateableSound;
	
	public AudioClip[] sounds;
	public Transform[] positionChanger; // we can change our position faster than just to dance.
	
	// Talking Textures
	public Texture[] talkingTextures;
	
	// Matching GUISkin for that text.
	public GUISkin skin;
	
	public string myName;
	public string chat;
	public string loseChat;
	
	public Renderer rndr;
	
	public string portalDestination;
	
	public float animationRate = 0.5f;
	public float textRate  = 0.05f;
	
	// Let's Integrate the voicebox microphone thing.
	public GameObject mouth;
	
	public int volume = 40;
	public int frqLow = 200;      // band low limit
	public int frqHigh = 800;    // band high limit

	/// <summary>
	/// BandVol maps a frequency to a bin as f * nSamples / fMax, so each of the 256 bins spans
	/// about 94 Hz.
	/// </summary>
	private int nSamples = 256;
	private int fMax = 24000;     // max frequency of bands
	private float y0;
	
	/// <summary>
	/// Ring buffer length for MovingAverage, so the average covers at most the last five samples.
	/// </summary>
	private int sizeFilter = 5;   // filter (buffer) size
	private float[] freqData;
	
	private float[] filter;
	private float filterSum = 0.0f;  // sum of s[k] in filter
	private int posFilter = 0;    // current position in buffer
	private int qSamples = 0; // q of buffered values
	

	// Animator instance
	private Animator anim;

	private float inputTorque = 0.0f;
	private float inputSteer = 0.0f;
	private float engineRPM = 0.0f;
	private int currentGear = 0;
	// positional Object
	private Transform activePos;
	// moving
	private bool isMoving;
	
	// Logging our chat
	private bool isTalking;
	private bool showChat;
	private bool showLoseChat;
	
	private string word;
	private string textTyped;
	
	private Vector2 scroller = Vector2.zero;
	/// <summary>
	/// Time of the last talking-texture swap; starting at -1 lets the first swap happen at once.
	/// </summary>
	private float talkingRate=-1.00f;
	
	
	/// <summary>
	/// Loaded from "chrbbs" in Start, or written there as 15 false values on the first run.
	/// </summary>
	private bool[] playedBoss = new bool[15];

	public void Start ()
	{
		if(isAnimatorKart)
			rigidbody.centerOfMass = centerOfGravity;
			
		// Setup the animator.
		anim = GetComponent<Animator>();
		word = chat;
		if(PlayerPrefs.HasKey("chrbbs")){
			playedBoss = PlayerPrefsX.GetBoolArray("chrbbs");
		}
		if(!PlayerPrefs.HasKey("chrbbs"))
			PlayerPrefsX.SetBoolArray("chrbbs", playedBoss);
			
		// y0 is the base height for the mouth jitter in Update; freqData is only allocated when a
		// mouth exists.
		if (mouth) {
			y0 = mouth.transform.position.y;
			freqData = new float[nSamples];
	    }
		
	}

	/// <summary>
	/// When the attached source is busy, the clip plays as a one-shot at the kart so the current
	/// sound keeps playing; the float id is truncated, so 1.9 picks sounds[1].
	/// </summary>
	public void PlayAudio (float id)
	{
		if(audio.isPlaying)
			AudioSource.PlayClipAtPoint(sounds[(int)id],transform.position);
		else
		{
			audio.clip = sounds[(int)id];
			audio.Play();
		}
	}
	
	public void TransformTo(int id)
	{
		activePos = positionChanger[id];
		isMoving = true;
	}
	
	public void KartStateChanger(float id)
	{
		if(id == 0)
		state = CarState.Brake;
		
		if(id == 1)
		state = CarState.Drive;
	}

	public void Update ()
	{
		if(isAnimatorKart)
		{
			if(animateableState == 0)
			state = CarState.Brake;
			if(animateableState == 1)
			state = CarState.Drive;
			
			// Traction and drive?
	    	rigidbody.drag = Mathf.Abs(rigidbody.velocity.magnitude / 250);
			// The engine RPM is the mean rpm of the first two wheels times the gear ratio, so
			// wheels needs at least two entries.
			engineRPM = ((wheels[0].rpm + wheels[1].rpm)/2) * gearRatio[currentGear];

			if(state == CarState.Drive)
			{
				ParkBrake(false);
				// Under throttle the pitch is at least 1. When coasting it is RPM / voiceDivider
				// with a floor of 0.2, so 290 RPM gives 0.1, which is raised to 0.2.
				if(inputTorque >= 0.1f){
					audio.pitch = Mathf.Abs(engineRPM / maxEngineRPM) + 1;
				} else {
					audio.pitch = Mathf.Abs(engineRPM/voiceDivider);
					if(audio.pitch <= 0.2f)
						audio.pitch = 0.2f;
				}
				// AI input
				NavigateTowardsWaypoint();
				
				// Below maxSpeed the torque is 1000 / 1 * 1.3 * inputTorque with the defaults and
				// a ratio of 1, so 650 at half throttle. Above it, (1000 / 1) / 750 - 750 gives
				// about -748.7.
				if(engineRPM < maxSpeed)
				{
		        	wheels[0].motorTorque = ((speed / gearRatio[currentGear]) * (acceleration) ) * inputTorque;
		        	wheels[1].motorTorque = ((speed / gearRatio[currentGear]) * (acceleration) ) * inputTorque;
				} else {
		        	wheels[0].motorTorque = ((speed / gearRatio[currentGear])  / (tiredSpeed)) - (tiredSpeed);
		        	wheels[1].motorTorque = ((speed / gearRatio[currentGear])  / (tiredSpeed)) - (tiredSpeed);
				}
	    		wheels[0].steerAngle  = handling * inputSteer;
	    		wheels[1].steerAngle  = handling * inputSteer;
	    		
	    		if(anim){
	    			anim.SetFloat("Speed", inputTorque);
					anim.SetFloat("Direction",inputSteer);
				} else
					anim = GetComponent<Animator>();
			}
			
			// ParkBrake reads anim directly, so an Animator must be present.
			if(state == CarState.Brake)
			ParkBrake(true);
		}
		
		if(isMoving)
		transform.position = Vector3.MoveTowards(transform.position, activePos.position, Time.deltaTime * 100);
		if(isMoving && transform.position == activePos.position)
		isMoving = false;
		
		if (mouth) {
	    	float mouthY = Random.Range (y0, y0 + 10);
	 		Vector3 mouthPos = mouth.transform.position;
	 		mouthPos.y = mouthY;
	 		mouth.transform.position = mouthPos;
		}
		
		// Swaps to a random talking texture at most once per animationRate seconds while typing.
		if(isTalking && talkingTextures.Length > 0 && (Time.time-animationRate > talkingRate)){
			talkingRate = Time.time - Time.deltaTime;
			rndr.material.mainTexture = talkingTextures[Random.Range(0,talkingTextures.Length)];
		}
		
		if(animateableSound == 1 && !audio.isPlaying)
		audio.Play();
	}



	public void OnGUI()
	{
		GUI.skin = skin;
	    float a = 0.9f;
		Color b = GUI.color;
		b.a = a;
		GUI.color = b;
		
		// Both windows use id 0, which ChatMe and ChatOn receive as their id argument.
		if(showChat)
	    	GUILayout.Window(0,new Rect(Screen.width/2 - 250, Screen.height - 150, 500, 150), ChatMe, myName);
		
		if(showLoseChat)
	    	GUILayout.Window(0,new Rect(Screen.width/2 - 250, Screen.height - 150, 500, 150), ChatOn, myName);
	}

	public void OnCollisionEnter (Collision col)
	{
		if (col.relativeVelocity.magnitude > 2 && hitFX != null && hitFX.Length > 0)
		{
			hitFXAudioObject.clip = hitFX[Random.Range(0, hitFX.Length)];
			hitFXAudioObject.Play();
		}
	}

	public void NavigateTowardsWaypoint ()
	{
		// The waypoint is flattened to the kart's height and put into local space, so x is the
		// sideways offset and z the forward offset.
		Vector3 relativeWaypointPosition = transform.InverseTransformPoint(new Vector3(wpObj.transform.position.x, transform.position.y, wpObj.transform.position.z));
		// Atan2(x, z) is the heading error in radians (0 straight ahead, positive to the right),
		// scaled by deltaTime * 100, about 1.67 at 60 fps.
		inputSteer = Mathf.Atan2 (relativeWaypointPosition.x, relativeWaypointPosition.z) * (Time.deltaTime * 100);
        
        // Sharp turns cut the throttle; otherwise throttle is the forward cosine minus the steer
        // size, so a waypoint dead ahead gives 1.
        if(Mathf.Abs(inputSteer) >= 0.5f)
        inputTorque = 0;
        else
        inputTorque = (relativeWaypointPosition.z / relativeWaypointPosition.magnitude) - Mathf.Abs(inputSteer);
	}

	public void ParkBrake (bool brake)
	{
        audio.pitch     = 0.2f;
		anim.SetFloat("Speed",0);
		anim.SetFloat("Direction",0);
		
		foreach (WheelCollider wheel in wheels)
			if(brake)
	        	wheel.brakeTorque = 5000;
			else 		
	        	wheel.brakeTorque = 0;
	}
	
	/// <summary>
	/// With the default 200 to 800 Hz, the bins are floor(2.13) = 2 through floor(8.53) = 8, so the
	/// sum is divided by 7.
	/// </summary>
	public float BandVol (float fLow, float fHigh)
	{
  		fLow = Mathf.Clamp (fLow, 20, fMax); // limit low...
  		fHigh = Mathf.Clamp (fHigh, fLow, fMax); // and high frequencies
  		// get spectrum... output in freqData
  		// Might be a more efficient way of getting full spectrum only once instead of calling it multiple times

  		audio.GetSpectrumData(freqData, 0, FFTWindow.BlackmanHarris);
  		int i1 = (int)Mathf.Floor(fLow * nSamples / fMax);
 		int i2 = (int)Mathf.Floor(fHigh * nSamples / fMax); 

  		float sum = 0.0f;

  		for (int i=i1; i<=i2; i++) {
   			sum += freqData[i];
  		}
  		
	    print(sum/(i2-i1+1));
  		return sum/(i2-i1+1); // average gain of freqData
 	}
 		
 	/// <summary>
 	/// Keeps a running sum: each call subtracts the slot being overwritten, adds the new sample and
 	/// divides by the filled count, so samples 2 then 4 return 2 then 3.
 	/// </summary>
 	public float MovingAverage (float sample)
 	{	
		// If this is the first time we've been here, initialize.
 		if (qSamples == 0)
  			filter = new float[sizeFilter];

  		filterSum += sample - filter[posFilter];    // update sum
  		
  		filter[posFilter++] = sample; // add and update pos
  		
  		if (posFilter > qSamples)
   			qSamples = posFilter;
   		posFilter = posFilter % sizeFilter;
   		
   		print(filterSum/qSamples);
   		
  		return filterSum/qSamples;
		
	}
	
	public void ChatMe(int id)
	{
	    scroller = GUILayout.BeginScrollView (scroller);
	    GUILayout.Label(textTyped);
	    GUILayout.EndScrollView();
	    
	    if(!isTalking)
	    if(GUILayout.Button("Go Ahead!"))
	    {
	    	showChat = false;
	    	LevelLoadFade.FadeAndLoadLevel(portalDestination, Color.white, 1f);
	    }
	}
	
	public void ChatOn(int id)
	{
	    scroller = GUILayout.BeginScrollView (scroller);
	    GUILayout.Label(textTyped);
	    GUILayout.EndScrollView();

	    if(!isTalking)
	    if(GUILayout.Button("Return"))
	    {
	    	// Clears this character's playedBoss entry before saving and reloading the level.
	    	playedBoss[this.id+1] = false;
	    	
	  		PlayerPrefsX.SetBoolArray("chrbbs", playedBoss);
	  		
	    	LevelLoadFade.FadeAndLoadLevel(Application.loadedLevelName, Color.white, 1f);
	    }

	}
	
	
	/// <summary>
	/// Appends one character per textRate, so 40 characters take 2 s at 0.05. After a half-second
	/// pause it clears the animator flags and isTalking, which shows the window buttons.
	/// </summary>
	public IEnumerator TypeText ()
	{
	    int i = 0;
		char[] textArray = word.ToCharArray();
		while (i < textArray.Length) {
			textTyped += textArray[i];
			yield return new WaitForSeconds(textRate);
		    i++;
		}
		
		yield return new WaitForSeconds(0.5f);
		anim.SetBool("Talking",false);
		anim.SetBool("Lose",false);
		
		isTalking = false;
		
		if(talkingTextures.Length > 0 )
		rndr.material.mainTexture = talkingTextures[0];
	}
	
	/// <summary>
	/// The normal branch keeps any earlier textTyped, while the lose branch clears it. Both
	/// branches index sounds, so it needs at least two clips.
	/// </summary>
	public void TalkNow(bool lose)
	{
		if(!lose){
			StartCoroutine(TypeText());
			showChat = true;
			isTalking = true;
			AudioSource.PlayClipAtPoint(sounds[0],transform.position);
			anim.SetBool("Talking",true);
		} else {
			showLoseChat = true;
			isTalking = true;
			
    		Screen.showCursor = true;
			Screen.lockCursor = false;
			word = loseChat;
			
			textTyped = string.Empty;
			
			StartCoroutine(TypeText());
			audio.PlayOneShot(sounds[1]);
		}
	}
}
