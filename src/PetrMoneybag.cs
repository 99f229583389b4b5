/*
 * Runs a shopkeeper character that, once the player enters its trigger and presses a talk key,
 * freezes the player's kart, camera and the `dt` component, types out a greeting and then offers a
 * menu of purchases. Menu buttons open animated sub-windows for rechargeable specials and engine,
 * tire and nitro upgrades, or end the conversation. Money and current stats live in `gm.charInfo`,
 * and every purchase writes that array and the relevant ownership flags back to `PlayerPrefsX`
 * immediately. The flags `showText`, `isTalking`, `show` and `showWindow` together decide which
 * GUI is drawn each frame, and `DestroyMe` and `ReturnMe` are the two exits that reset them.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PetrMoneybag : MonoBehaviour {
	/// <summary>
	/// Indexed by role: 0 plays on carousel arrows, 1 on a successful purchase, 2 on a failed
	/// purchase, 3 on opening a sub-window or selecting, 4 on closing a window.
	/// </summary>
	public AudioClip[] sfx;
	/// <summary>
	/// Index 0 plays when the conversation starts, 1 whenever the player cannot afford something,
	/// and 2 when Rico is bought.
	/// </summary>
	public AudioClip[] voices;
	public string textToSay;
	/// <summary>
	/// Minimum seconds between random mouth-texture swaps while the greeting is typed.
	/// </summary>
	public float talkingAnimationRate = 0.3f;
	public Texture[] talkingTextures;
	/// <summary>
	/// Specials arrays are indexed by the carousel position, which wraps over 0..16, so each needs
	/// at least 17 entries.
	/// </summary>
	public Texture[] specialsTextures;
	public Texture[] engineTextures;
	public Texture[] powerUpTextures ;
	public string[] specialStrinks;
	public string[] engineStrinks;
	public string[] powerUpStrinks ;
	/// <summary>
	/// Engine arrays are indexed 0..8: three tiers each of engines, tires and nitros, matching the
	/// slots filled by `InitFactor`.
	/// </summary>
	public int[] specialPrizes;
	public int[] enginePrizes;
	public int[] powerUpPrizes;
	public GUISkin skin;
	private Animator _anim;
	private Kart ply;
	private bool isTalking;
	/// <summary>
	/// True once the greeting has finished typing, which reveals the menu buttons in `TalkNow`.
	/// </summary>
	private bool show;
	/// <summary>
	/// True while the player is inside the trigger; shows the talk prompt and enables the talk
	/// keys.
	/// </summary>
	private bool showText;
	private bool isAnimating;
	/// <summary>
	/// When set, the end of `TypeText` fades to another level instead of showing the menu.
	/// </summary>
	private bool isRico;
	/// <summary>
	/// Slots 0 and 1 are the animated sub-windows, starting as zero-size rects at screen centre;
	/// slots 3 and 4 only hold the target sizes and positions they tween toward.
	/// </summary>
	private LTRect[] windowRects = new LTRect[10];
	/// <summary>
	/// Slot 0 shows the specials window and slot 1 the engine window.
	/// </summary>
	private bool[] showWindow = new bool[10];
	private string word;
	private string textTyped;
	private Vector2 scroller;
	private Vector3 playerPos;

	private dt pm;
	private GM gm;
	private MouseLook cam;
	/// <summary>
	/// Starts at -1 so the first talking frame swaps the texture immediately.
	/// </summary>
	private float lastTextureSwap = -1f;
	private int curSpec;
	private int curPow;
	/// <summary>
	/// Per-tier upgrade values used in three different ways by `ShowEngine`: multipliers for slots
	/// 0-2, additive amounts for 3-5 and absolute values for 6-8.
	/// </summary>
	private float[] engineFactors = new float[20] ;
	private bool[] unlockedCars = new bool[30];
	private bool[] ownedSpecials = new bool [20];
	private bool[] ownedSpecialsInArcade = new bool [20];
	private bool[] ownedPowerUps = new bool [20];
	private bool[] ownedEngines = new bool[20];

	/// <summary>
	/// Looks up the player kart and the other scene components once, then loads ownership flags,
	/// writing defaults for any key that is absent so later saves and reads agree.
	/// </summary>
	public virtual void Start () {
		ply = FindObjectOfType(typeof(Kart)) as Kart;
		pm = FindObjectOfType(typeof(dt)) as dt;
		gm = FindObjectOfType(typeof(GM)) as GM;
		cam = (Camera.main.GetComponent(typeof(MouseLook))) as MouseLook;
		_anim = GetComponent(typeof(Animator)) as Animator;
		playerPos = ply.transform.FindChild("AudioPosser").position;
		unlockedCars = PlayerPrefsX.GetBoolArray ("chrbnx");
		word = textToSay;
		InitRect();
		InitFactor();

		// With no saved specials, only the special currently recorded in `charInfo[4]` starts
		// owned.
		if (PlayerPrefs.HasKey ("chrskl")) {
			ownedSpecials = PlayerPrefsX.GetBoolArray("chrskl");
		}else{
			ownedSpecials[gm.charInfo[4] ] = true;
			PlayerPrefsX.SetBoolArray("chrskl", ownedSpecials);
		}
		//powerups
		if (PlayerPrefs.HasKey ("chfplk")) {
			ownedPowerUps = PlayerPrefsX.GetBoolArray("chfplk");
		}else{
			// The first three power-ups are owned by default.
			for(int i=0; i < 3; i++){
				ownedPowerUps[i] = true;
			}
			PlayerPrefsX.SetBoolArray("chfplk", ownedPowerUps);
		}
		//engine
		if (PlayerPrefs.HasKey ("chrngx")) {
			ownedEngines = PlayerPrefsX.GetBoolArray("chrngx");
		}else{
			// Engines default to all unowned, and the array is saved so the key exists afterwards.
			PlayerPrefsX.SetBoolArray("chrngx", ownedEngines);
		}

		ownedSpecialsInArcade = PlayerPrefsX.GetBoolArray("chrspx");
	}

	/// <summary>
	/// Slots 0-2 collapse to a zero-size point at screen centre so each opening of a sub-window
	/// grows out from the middle; `DestroyMe` and `ReturnMe` call this again to reset them.
	/// </summary>
	public virtual void InitRect () {
		windowRects[0] = new LTRect(Screen.width/2,Screen.height/2,0,0);
		windowRects[1] = new LTRect(Screen.width/2,Screen.height/2,0,0);
		windowRects[2] = new LTRect(Screen.width/2,Screen.height/2,0,0);
		// Targets are offset from centre; e.g. at 1920x1080 slot 3 becomes x 810, y 415, 250x300.
		windowRects[3] = new LTRect(Screen.width/2-150,Screen.height/2-125,250,300);
		windowRects[4] = new LTRect(Screen.width/2-225,Screen.height/2-125,450,275);
		windowRects[5] = new LTRect(Screen.width/2-200,Screen.height/2-125,200,275);
	}

	/// <summary>
	/// Slots 0-2 scale engine power, 3-5 add handling, 6-8 replace max nitro; later slots stay
	/// zero.
	/// </summary>
	public virtual void InitFactor () {
		engineFactors[0] = 1.15f;//brd
		engineFactors[1] = 1.2f;//brt
		engineFactors[2] = 1.25f;//brq
		engineFactors[3] = 1f;//spt
		engineFactors[4] = 2f;//spq
		engineFactors[5] = 3f;//sps
		engineFactors[6] = 300f;//nos
		engineFactors[7] = 400f;//nos
		engineFactors[8] = 500f;//nos
	}

	public virtual void OnTriggerEnter ( Collider col  ) {
		if (col.gameObject.tag == "Player") {
			showText = true;
		}
	}

	public virtual void OnTriggerExit ( Collider col  ) {
		if (col.gameObject.tag == "Player") {
			showText = false;
		}
	}

	/// <summary>
	/// Input and facing are handled here each frame, while drawing is left to `OnGUI`.
	/// </summary>
	public virtual void LateUpdate () {
		// If the kart has been replaced, it is found again and the audio anchor position
		// refreshed.
		if (ply == null) {
			ply = FindObjectOfType(typeof(Kart)) as Kart;
			playerPos = ply.transform.FindChild("AudioPosser").position;
		}

		if (showText) {
			// Starting a conversation hands control from the player to the dialogue: cursor freed,
			// kart braked and disabled, camera look and `pm` disabled.
			if (Input.GetKeyDown("e") || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
				showText = false;
				isTalking = true;

				Screen.lockCursor = false;
				Screen.showCursor = true;
				ply.ParkBrake(true);
				ply.enabled = false;
				((ply.GetComponent(typeof(Animator))) as Animator).SetFloat("Speed", 1f);

				_anim.SetBool("Talking", true);
				cam.enabled = false;
				pm.enabled = false;

				StartCoroutine(TypeText());

				if (voices[0] != null)
					audio.PlayOneShot(voices[0]);
			}
		}

		// Mouth textures flicker only while the greeting is still typing (`show` is false).
		if (isTalking && 
		    ! show && 
		    talkingTextures.Length > 0 &&
		    Time.time - talkingAnimationRate > lastTextureSwap) {

			// Storing one frame earlier makes the next swap happen slightly before a full
			// interval; with rate 0.3 a swap occurs about every 0.3 s minus a frame.
			lastTextureSwap = Time.time - Time.deltaTime;

			renderer.material.mainTexture = talkingTextures[Random.Range(0, talkingTextures.Length)];
		}

		if (isTalking) {

			// Turns smoothly toward the kart's heading at a rate of 5 per second of frame time.
			transform.rotation = Quaternion.Slerp(transform.rotation, ply.transform.rotation, 5 * Time.deltaTime);

			// Pitch and then roll are zeroed so the character only yaws and stays upright while
			// facing the player.
			Quaternion tempRot = transform.rotation;
			float tempRotX = 0;
			tempRot.eulerAngles = new Vector3(tempRotX, tempRot.eulerAngles.y, tempRot.eulerAngles.z);
			transform.rotation = tempRot;

			Quaternion tempRot2 = transform.rotation;
			float tempRotZ = 0;
			tempRot2.eulerAngles = new Vector3(tempRot2.eulerAngles.x, tempRot2.eulerAngles.y, tempRotZ);
			transform.rotation = tempRot2;
		}
	}
	
	/// <summary>
	/// Appends one character every 0.05 s to `textTyped`, which `TalkNow` displays, so a
	/// 100-character line takes 5 s plus the 0.5 s pause.
	/// </summary>
	public virtual IEnumerator TypeText () {
				
		//TYPING 
		for (int i = 0; i < word.ToCharArray().Length; i++) {
			textTyped += word.ToCharArray()[i];
			yield return new WaitForSeconds(0.05f);
		}
		
		// After the pause, either the menu appears or, if Rico was bought, the level fades out
		// over 3 s.
		yield return new WaitForSeconds(0.5f);

		if (! isRico) {
			show = true;
		}else{
			LevelLoadFade.FadeAndLoadLevel("s32_rico" , Color.black, 3f ); 
		}
		
		_anim.SetBool("Talking", false);
		
		// Resets the face to the first talking texture once typing ends.
		renderer.material.mainTexture = talkingTextures[0];
	}
	
	/// <summary>
	/// Draws at most the prompt, the dialogue window and the open sub-windows, each chosen by its
	/// flag.
	/// </summary>
	public virtual void OnGUI () {
		GUI.skin = skin;

		//INFORM OF TEXT
		if (showText)
			ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 150, Screen.height - 50, 1500, 1500), "[E], [Space], [Enter] to talk with Peter", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);

		// Dialogue box anchored 150 px above the bottom edge and 500 px wide, centred
		// horizontally.
		if (isTalking)
			GUILayout.Window(0, new Rect(Screen.width / 2 - 250, Screen.height - 150, 500, 150), TalkNow, "Peter");

		// Each frame the window draws at the rect's current animated size and position.
		if (showWindow[0]) {
			GUILayout.Window(0, windowRects[0].rect, ShowSpecials, "Rechargeable Powerups");
			// A scale and move tween toward the slot-3 rect starts whenever none is running on
			// this rect; after it arrives, repeats target the same values.
			if (!LeanTween.isTweening(windowRects[0] )) {
				LeanTween.scale( windowRects[0], new Vector2(windowRects[3].rect.width, windowRects[3].rect.height ), 1f ).setEase(LeanTweenType.easeOutQuad) ;
				// The move target is shifted up and left by 10% of the final size, so the 250x300
				// window lands at x - 25, y - 30.
				LeanTween.move( windowRects[0], new Vector2(windowRects[3].rect.x-windowRects[3].rect.width*0.1f, windowRects[3].rect.y-windowRects[3].rect.height*0.1f) , 1f ).setEase(LeanTweenType.easeOutQuad) ;
			}
		}

		if (showWindow[1]) {
			GUILayout.Window(0, windowRects[1].rect, ShowEngine, "Upgrade Engines");
			if (!LeanTween.isTweening(windowRects[1] )) {
				LeanTween.scale( windowRects[1], new Vector2(windowRects[4].rect.width, windowRects[4].rect.height ), 1f ).setEase(LeanTweenType.easeOutQuad) ;
				LeanTween.move( windowRects[1], new Vector2(windowRects[4].rect.x-windowRects[4].rect.width*0.1f, windowRects[4].rect.y-windowRects[4].rect.height*0.1f) , 1f ).setEase(LeanTweenType.easeOutQuad) ;
			}
		}
	}

	/// <summary>
	/// Shows the typed greeting and, once `show` is set, the shop menu; choosing a sub-window
	/// clears `isTalking` and `show` so only that window is drawn.
	/// </summary>
	public virtual void TalkNow ( int id ) {
		scroller = GUILayout.BeginScrollView(scroller);
		GUILayout.Label(textTyped);
		if (show) {
			if (GUILayout.Button("Rechargeable Powerups")) {
				showWindow[0] = true;
				isTalking = false;
				show = false;
				AudioSource.PlayClipAtPoint ( sfx[3] , transform.position );
			}
			if (GUILayout.Button("Upgrade Engine")) {
				showWindow[1] = true;
				isTalking = false;
				show = false;
				AudioSource.PlayClipAtPoint ( sfx[3] , transform.position );
			}

			// The flashdrive is offered only when `charInfo[5]` is exactly 6; buying raises it to
			// 7, so the button disappears afterwards.
			if(gm.charInfo[5] == 6 )
			if (GUILayout.Button("Buy Flashdrive of Wisdom @ $20,000")) {
				if (gm.charInfo[2] >= 20000) {
					gm.charInfo[5] = gm.charInfo[5] + 1;
					gm.charInfo[2] = gm.charInfo[2] - 20000;
					PlayerPrefsX.SetIntArray ("chinf", gm.charInfo);
					AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
				}else{
					AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
					AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
				}
			}	
			//Rico
			if (Application.loadedLevelName == "s32_portal" && !unlockedCars[14] )
				if (GUILayout.Button("Release Rico Phalanx @ $10,000")) {
					// Rico is offered only in the named scene and while `unlockedCars[14]` is
					// false; with enough money a second line is typed and `isRico` sends
					// `TypeText` to the level load.
					if (gm.charInfo[2] >= 10000) {
						isTalking = true;
						show = false;
						isRico = true;
						_anim.SetBool("Talking", true);
						word = " I changed my mind. Rico phalanx is much worth than your money! Here, let's race. I bet Rico will win this race.";
						AudioSource.PlayClipAtPoint ( voices[2] , transform.position );
						StartCoroutine(TypeText());

					}else{
						AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
						AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
					}
				}	
				
			// Ends the whole conversation and gives control back to the player.
			if (GUILayout.Button("Return")) {
				DestroyMe();
			}
		}
		GUILayout.EndScrollView();
	}

	#region Specials

	/// <summary>
	/// Carousel over specials: arrows wrap the index between 0 and 16, and the action button either
	/// buys the special or makes it the active one.
	/// </summary>
	public virtual void ShowSpecials ( int id ) {
		scroller = GUILayout.BeginScrollView(scroller);
		GUILayout.Label( "$ " + gm.charInfo[2] );
		GUILayout.Box(specialsTextures[curSpec], GUILayout.MaxWidth(128) );		
		GUILayout.Label( specialStrinks[curSpec] );
		GUILayout.EndScrollView();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<")) {
			curSpec--;
			AudioSource.PlayClipAtPoint ( sfx[0] , transform.position );
			if (curSpec < 0)
				curSpec = 16;
		}
		if (GUILayout.Button(">")) {
			curSpec++;
			AudioSource.PlayClipAtPoint ( sfx[0] , transform.position );
			if (curSpec > 16)
				curSpec = 0;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (! ownedSpecials[curSpec]) {
			if (GUILayout.Button("Buy ($ " + specialPrizes[curSpec].ToString() + ")")) {
				if (gm.charInfo[2] >= specialPrizes[curSpec]) {
					ownedSpecials[curSpec] = true;
					// A purchase marks the special owned in both the normal and the arcade flag
					// sets, and saves both along with the new balance.
					ownedSpecialsInArcade[curSpec] = true;
					gm.charInfo[2] = gm.charInfo[2] - specialPrizes[curSpec];
					PlayerPrefsX.SetBoolArray("chrskl", ownedSpecials);
					PlayerPrefsX.SetBoolArray("chrspx", ownedSpecialsInArcade);
					PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
					AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
				}else{
					AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
					AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
				}
			}
		}else{
			if (GUILayout.Button("Owned! (Use Now)")) {
				// Selecting an owned special records its index in `charInfo[4]`, the same slot
				// `Start` uses for the default owned special.
				gm.charInfo[4] = curSpec;
				PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
				AudioSource.PlayClipAtPoint ( sfx[3] , transform.position );
			}
		}
		GUILayout.EndHorizontal();

		if (GUILayout.Button("Return")) {
			ReturnMe();
		}
	}

	#endregion


	#region Engine

	/// <summary>
	/// Lists upgrades in three chains of three; a tier's button appears only when the previous tier
	/// is owned and this one is not, because `&amp;&amp;` skips drawing the button otherwise.
	/// </summary>
	public virtual void ShowEngine ( int id ) {
		// Displayed horsepower is derived from `charInfo[6]` and the kart's mass; e.g. 52520 with
		// mass 100 shows 52520*100/10/5252 = 100 HP.
		float hp = gm.charInfo[6] * ply.rigidbody.mass / 10 / 5252;
		GUILayout.Label("Current Settings", skin.GetStyle("Center") );
		GUILayout.BeginHorizontal();
			GUILayout.Label("Speed : " + hp.ToString("f0") + " HP") ;
			GUILayout.Label("Handling : " + gm.charInfo[7].ToString() ) ;
			GUILayout.Label("Max NOS : " + gm.charInfo[9].ToString() ) ;
		GUILayout.EndHorizontal();
		GUILayout.Label( "$ " + gm.charInfo[2] );

		scroller = GUILayout.BeginScrollView(scroller);

		
		//--engines
		GUILayout.Space(20);
		GUILayout.Label("Engines", skin.GetStyle("Center") );
		GUILayout.Space(20);

		// The first tier of each chain needs no prerequisite.
		if (!ownedEngines[0] && GUILayout.Button("Buy " + engineStrinks[0] + " @ $ " + enginePrizes[0])) {
			if (gm.charInfo[2] >= enginePrizes[0]) {
				ownedEngines[0] = true;
				gm.charInfo[6] = (int)(gm.charInfo[6] * engineFactors[0]);
				gm.charInfo[2] = gm.charInfo[2] - enginePrizes[0];
				PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
				PlayerPrefsX.SetBoolArray("chrngx", ownedEngines);
				AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
			}else{
				AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
				AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
			}
		}

		for(int i=1 ; i < 3; i++){
			if (ownedEngines[i-1] && !ownedEngines[i] && GUILayout.Button("Buy " + engineStrinks[i] + " @ $ " + enginePrizes[i])) {
				if (gm.charInfo[2] >= enginePrizes[i]) {
					ownedEngines[i] = true;
					// Engine tiers compound: 1000 becomes 1150, then 1380 and 1725, with
					// truncation to int at every step.
					gm.charInfo[6] = (int)(gm.charInfo[6] * engineFactors[i]);
					gm.charInfo[2] = gm.charInfo[2] - enginePrizes[i];
					PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
					PlayerPrefsX.SetBoolArray("chrngx", ownedEngines);
					AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
				}else{
					AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
					AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
				}
			}
		}
				
		//--tyres
		GUILayout.Space(20);
		GUILayout.Label("Tires", skin.GetStyle("Center") );
		GUILayout.Space(20);

		if ( ! ownedEngines[3] && GUILayout.Button("Buy " + engineStrinks[3] + " @ $ " + enginePrizes[3]) ) {
			if (gm.charInfo[2] >= enginePrizes[3]) {
				ownedEngines[3] = true;
				// Tire tiers add 1, 2 and 3 to handling in turn, for a total gain of 6 once all
				// are bought.
				gm.charInfo[7] = (int)(gm.charInfo[7] + engineFactors[3]);
				gm.charInfo[2] = gm.charInfo[2] - enginePrizes[3];
				PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
				PlayerPrefsX.SetBoolArray("chrngx", ownedEngines);
				AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
			}else{
				AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
				AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
			}
		}

		for (int i=4 ; i < 6; i++) {
			if (ownedEngines[i-1] && !ownedEngines[i] && GUILayout.Button("Buy " + engineStrinks[i] + " @ $ " + enginePrizes[i])) {
				if (gm.charInfo[2] >= enginePrizes[i]) {
					ownedEngines[i] = true;
					gm.charInfo[7] = (int)(gm.charInfo[7] + engineFactors[i]);
					gm.charInfo[2] = gm.charInfo[2] - enginePrizes[i];
					PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
					PlayerPrefsX.SetBoolArray("chrngx", ownedEngines);
					AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
				}else{
					AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
					AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
				}
			}
		}

		
		//--nitro
		GUILayout.Space(20);
		GUILayout.Label("Nitros", skin.GetStyle("Center") );
		GUILayout.Space(20);

		if (!ownedEngines[6] && GUILayout.Button("Buy " + engineStrinks[6] + " @ $ " + enginePrizes[6])) {
			if (gm.charInfo[2] >= enginePrizes[6]) {
				ownedEngines[6] = true;
				// Nitro tiers overwrite max nitro with 300, 400 or 500 rather than adding.
				gm.charInfo[9] = (int)engineFactors[6];
				gm.charInfo[2] = gm.charInfo[2] - enginePrizes[6];
				PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
				PlayerPrefsX.SetBoolArray("chrngx", ownedEngines);
				AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
			}else{
				AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
				AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
			}
		}

		for(int i=7; i < 9; i++){
			if (ownedEngines[i-1] && ! ownedEngines[i] && GUILayout.Button("Buy " + engineStrinks[i] + " @ $ " + enginePrizes[i])) {
				if (gm.charInfo[2] >= enginePrizes[i]) {
					ownedEngines[i] = true;
					gm.charInfo[9] = (int)engineFactors[i];
					gm.charInfo[2] = gm.charInfo[2] - enginePrizes[i];
					PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
					PlayerPrefsX.SetBoolArray("chrngx", ownedEngines);
					AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
				}else{
					AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
					AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
				}
			}
		}

		GUILayout.EndScrollView();
			
		if (GUILayout.Button("Return")) {
			ReturnMe();
		}
	}

	#endregion

	#region Power Ups

	/// <summary>
	/// Power-up carousel that wraps `curPow` over 0..16 for display.
	/// </summary>
	public virtual void ShowPowerUps ( int id ) {
		scroller = GUILayout.BeginScrollView(scroller);
		GUILayout.Box(specialsTextures[curPow], GUILayout.MaxWidth(128) );
		GUILayout.Label( specialStrinks[curPow] );
		GUILayout.EndScrollView();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<")) {
			curPow--;
			AudioSource.PlayClipAtPoint ( sfx[0] , transform.position );
			if (curPow < 0)
				curPow = 16;
		}
		if (GUILayout.Button(">")) {
			curPow++;
			AudioSource.PlayClipAtPoint ( sfx[0] , transform.position );
			if (curPow > 16)
				curPow = 0;
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (! ownedSpecials[curSpec]) {
			if (GUILayout.Button("Buy ($ " + specialPrizes[curSpec].ToString() + ")")) {
				if (gm.charInfo[2] >= specialPrizes[curSpec]) {
					ownedSpecials[curSpec] = true;
					ownedSpecialsInArcade[curSpec] = true;
					gm.charInfo[2] = gm.charInfo[2] - specialPrizes[curSpec];
					PlayerPrefsX.SetBoolArray("chrskl", ownedSpecials);
					PlayerPrefsX.SetBoolArray("chrspx", ownedSpecialsInArcade);
					PlayerPrefsX.SetIntArray("chinf", gm.charInfo);
					AudioSource.PlayClipAtPoint ( sfx[1] , transform.position );
				}else{
					AudioSource.PlayClipAtPoint ( sfx[2] , transform.position );
					AudioSource.PlayClipAtPoint ( voices[1] , transform.position );
				}
			}
		}else{
			if (GUILayout.Button("Owned! (Use Now)")) {
				gm.charInfo[4] = curSpec;
				AudioSource.PlayClipAtPoint ( sfx[3] , transform.position );
			}
		}
		GUILayout.EndHorizontal();

		if (GUILayout.Button("Return")) {
			ReturnMe();
		}
	}

	#endregion

	/// <summary>
	/// Clears every window flag and reverses everything the talk key did in `LateUpdate`: cursor
	/// locked, brake released, kart, camera look and `pm` re-enabled.
	/// </summary>
	public virtual void DestroyMe () {
		showWindow[0] = false;
		showWindow[1] = false;
		showWindow[2] = false;
		show = false;
		                       
		Screen.lockCursor = true;
		Screen.showCursor = false;
		ply.ParkBrake(false);
		ply.enabled = true;
		((ply.GetComponent(typeof(Animator))) as Animator).SetFloat("Speed", 0);
		
		isTalking = false;
		textTyped = string.Empty;
		_anim.SetBool("Talking", false);
		cam.enabled = true;
		pm.enabled = true;

		// Collapses the sub-window rects so the next opening animates from the centre again.
		InitRect();

		AudioSource.PlayClipAtPoint ( sfx[4] , transform.position );
	}

	/// <summary>
	/// Closes any sub-window and goes back to the dialogue menu with `show` set, so the greeting is
	/// not retyped.
	/// </summary>
	public virtual void ReturnMe () {
		showWindow[0] = false;
		showWindow[1] = false;
		showWindow[2] = false;
		show = true;
		isTalking = true;

		InitRect();

		AudioSource.PlayClipAtPoint ( sfx[4] , transform.position );
	}
}
