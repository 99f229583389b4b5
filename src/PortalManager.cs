/*
 * Runs one portal in a hub scene, from deciding whether it is open to loading the level behind it.
 * Awake reads saved progress from PlayerPrefs to mark the portal as a regular race, challenge,
 * championship, transporter or boss entry and to set its locked and playable state. The main
 * manager spawns the kart and passes it to every PortalManager through SendKRT, because the other
 * portals never set their own player. The trigger callbacks set hint flags that OnGUI draws and
 * that StartRace and LateUpdate require before a level loads. The cut scene coroutines switch the
 * scene's components off, wait for an animation clip's length, then switch them back on.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PortalManager : MonoBehaviour
{
	/// <summary>
	/// Shown when the player enters a trigger where a hint applies. Awake hides it for regular and
	/// championship portals, and OnTriggerExit hides it again.
	/// </summary>
	public GameObject textToDisplay;

	/// <summary>
	/// Level name passed to LevelLoadFade.FadeAndLoadLevel by StartRace and by the end cut scene.
	/// </summary>
	public string portalDestination;

	public string readableDestination;

	/// <summary>
	/// When set, using this transporter saves the "altv" key. The next scene's main manager then
	/// spawns at alternativePosition and plays the alternative cut scene.
	/// </summary>
	public bool alternativePortal;

	public string chat;

	public string loseChat;

	public string transporterDescription;

	/// <summary>
	/// Compared with charInfo[1]. OnGUI shows this number as the count of gold coins needed.
	/// </summary>
	public int requiredThropies;

	/// <summary>
	/// Compared with charInfo[5] by transporter and boss portals, and by the boss check at the end
	/// of the awake cut scene.
	/// </summary>
	public int requiredTicket;

	public Texture lockedTexture;

	public float animationRate = 0.5f;

	public float textRate = 0.05f;

	/// <summary>
	/// Only element 0 is played, so the array needs at least one clip for StartRace to succeed.
	/// </summary>
	public AudioClip[] enterSFX;

	public GUISkin skin;

	public bool isMainManager;

	/// <summary>
	/// Indexed by charInfo[0] when the kart is spawned, so it must hold that many prefabs.
	/// </summary>
	public GameObject[] kartPrefab;

	public Transform alternativePosition;

	public Transform portalPosition;

	/// <summary>
	/// Index into playedTracks, playedChallenges and unlockedCars, so it must be below the length
	/// of each loaded array.
	/// </summary>
	public int portalId;

	public int mainPortalId;

	/// <summary>
	/// unlocked, playable and playNow together gate StartRace and the transporter key press.
	/// </summary>
	public bool unlocked = true;

	public bool playable = true;

	public bool played;

	public bool isBossLevel;

	public bool isTransporter;

	public bool isChampionship;

	/// <summary>
	/// When set, the cut scenes disable the Kart component instead of deactivating the kart, and
	/// Awake points every LiteAnimation at the spawned kart.
	/// </summary>
	public bool instancePlayer;

	public Camera awakeCutScene;

	public GameObject awakeAnimation;

	public AudioSource awakeAudioSource;

	public Camera endCutScene;

	public GameObject endAnimation;

	public AudioSource endAudioSource;

	public Camera alternativeCutScene;

	public GameObject alternativeAnimation;

	public AudioSource alternativeAudioSource;

	/// <summary>
	/// Deactivated for the length of the alternative cut scene, then reactivated.
	/// </summary>
	public GameObject[] alternativeDisabler;

	public bool enableAlternative;

	/// <summary>
	/// Does in PlayAlternativeAnimation what instancePlayer does in PlayCutScene.
	/// </summary>
	public bool awakeInstance;

	public AnimationController animatorController;

	public GameObject animationForBoss;

	public GameObject loseBossController;

	public GameObject bossObject;

	public GameObject[] objectToEnable;

	public GameObject[] objectToDisable;

	/// <summary>
	/// Each object's active state is flipped rather than set, once after the awake cut scene and
	/// again before the end cut scene.
	/// </summary>
	public GameObject[] disableAfterEnd;

	/// <summary>
	/// Picks the five playedChallenges entries that open a championship, and the value StartRace
	/// writes into the saved data.
	/// </summary>
	public Challenges typez;

	/// <summary>
	/// StartRace overwrites element 0 with a value from 0 to 5 chosen by typez, then saves the
	/// whole array under "chrchx".
	/// </summary>
	public int[] challengeData = new int[30];

	public string[] championshipLevels = new string[5];

	/// <summary>
	/// StartRace overwrites element 3 with a value from 8 to 13 chosen by typez before saving the
	/// array under "chrchm".
	/// </summary>
	public int[] championshipData = new int[20];

	/// <summary>
	/// These three flags are set in OnTriggerEnter, read by OnGUI and the entry methods, and
	/// cleared in OnTriggerExit.
	/// </summary>
	private bool showHint;

	private bool cantEnter;

	private bool alreadyEntered;

	/// <summary>
	/// Awake clears this for boss portals, so StartRace's regular branch and LateUpdate never fire
	/// for them.
	/// </summary>
	private bool playNow = true;

	private Kart player;

	private CoreGUI crg;

	private dt pm;

	private SmoothFollow cam;

	private GM gm;

	private Minimap minimap;

	private PetrMoneybag pet;

	private LiteAnimation[] lac;

	/// <summary>
	/// Loaded from "chinf". This code uses index 0 for the kart prefab, 1 for the coin count, 3 for
	/// the saved portal id and 5 for the ticket comparison.
	/// </summary>
	private int[] charInfo = new int[40];

	private bool[] playedTracks = new bool[50];

	private bool[] playedBoss = new bool[15];

	private Animator _anim;

	private AudioListener camListener;

	private bool[] playedChallenges = new bool[40];

	private bool[] unlockedCars = new bool[20];

	private bool isChallengeMode;

	/// <summary>
	/// Set only by LockPortal(false); championship hints require it.
	/// </summary>
	private bool championshipUnlocked;

	public virtual void Awake()
	{
		// The scene components found here are switched off so nothing runs until a cut scene
		// switches them back on. Each one must exist in the scene, or the enabled assignment
		// throws.
		pet = (PetrMoneybag)FindObjectOfType(typeof(PetrMoneybag));
		gm = (GM)FindObjectOfType(typeof(GM));
		lac = (LiteAnimation[])FindObjectsOfType(typeof(LiteAnimation));
		pet.enabled = false;
		gm.enabled = false;
		camListener = (AudioListener)Camera.main.GetComponent(typeof(AudioListener));
		camListener.enabled = false;
		foreach (LiteAnimation sceneAnimation in lac)
		{
			sceneAnimation.enabled = false;
		}
		// If a key is missing, the default array declared on the field stays in use. The bool
		// arrays are also saved so the key exists next time.
		if (PlayerPrefs.HasKey("chinf"))
		{
			charInfo = PlayerPrefsX.GetIntArray("chinf");
		}
		if (PlayerPrefs.HasKey("chrbbs"))
		{
			playedBoss = PlayerPrefsX.GetBoolArray("chrbbs");
		}
		if (!PlayerPrefs.HasKey("chrbbs"))
		{
			PlayerPrefsX.SetBoolArray("chrbbs", playedBoss);
		}
		if (PlayerPrefs.HasKey("chrchl"))
		{
			playedChallenges = PlayerPrefsX.GetBoolArray("chrchl");
		}
		else
		{
			PlayerPrefsX.SetBoolArray("chrchl", playedChallenges);
		}
		unlockedCars = PlayerPrefsX.GetBoolArray("chrbnx");
		// StartRace writes these keys, and each PortalManager deletes them on wake, so no
		// challenge or championship setup from an earlier entry remains in this scene.
		PlayerPrefs.DeleteKey("chrchx");
		PlayerPrefs.DeleteKey("chrchm");
		PlayerPrefs.DeleteKey("chrcooh");
		// Only the main manager spawns a kart, and only when no object tagged Player is already
		// present.
		if (isMainManager && !GameObject.FindWithTag("Player"))
		{
			Vector3 spawnPosition = portalPosition.position;
			if (PlayerPrefs.HasKey("altv"))
			{
				spawnPosition = alternativePosition.position;
			}
			if (endAnimation.GetComponent(typeof(LiteAnimation)))
			{
				((LiteAnimation)endAnimation.GetComponent(typeof(LiteAnimation))).enabled = false;
			}
			// The prefab comes from charInfo[0], so with charInfo[0] = 2 kartPrefab[2] is spawned.
			// The rotation comes from portalPosition even when spawning at alternativePosition.
			GameObject kartObject = UnityEngine.Object.Instantiate(kartPrefab[charInfo[0]], spawnPosition, portalPosition.rotation) as GameObject;
			player = (Kart)kartObject.GetComponent(typeof(Kart));
			// Hands the kart to every PortalManager, this one included, because the other portals
			// never spawn or find it themselves.
			SendKRT((Kart)kartObject.GetComponent(typeof(Kart)));
			if (instancePlayer)
			{
				LiteAnimation[] array = lac;
				foreach (LiteAnimation liteAnimation in array)
				{
					liteAnimation.ply = player.transform;
				}
			}
			UnityEngine.Object.Destroy(FindObjectOfType(typeof(Ranker)));
			charInfo[3] = mainPortalId;
			PlayerPrefsX.SetIntArray("chinf", charInfo);
		}
		cam = (SmoothFollow)FindObjectOfType(typeof(SmoothFollow));
		minimap = (Minimap)FindObjectOfType(typeof(Minimap));
		crg = (CoreGUI)FindObjectOfType(typeof(CoreGUI));
		pm = (dt)FindObjectOfType(typeof(dt));
		if (PlayerPrefs.HasKey("chfrk"))
		{
			playedTracks = PlayerPrefsX.GetBoolArray("chfrk");
		}
		else
		{
			PlayerPrefsX.SetBoolArray("chfrk", playedTracks);
		}
		// A regular race portal gets the locked look when coins are short. A portal whose track
		// was played and whose charInfo[5] is below 6 stays unlocked but not playable.
		if (!isTransporter && !isBossLevel && !isChampionship)
		{
			textToDisplay.SetActive(false);
			if (charInfo[1] < requiredThropies)
			{
				Renderer renderer = this.transform.FindChild("PortalWave").renderer;
				UnityEngine.Object.Destroy(renderer.GetComponent(typeof(UVMover)));
				renderer.material.mainTexture = lockedTexture;
				renderer.material.shader = Shader.Find("Diffuse");
				unlocked = false;
				playable = false;
			}
			if (playedTracks[portalId] && charInfo[5] < 6)
			{
				Renderer renderer2 = this.transform.FindChild("PortalWave").renderer;
				UnityEngine.Object.Destroy(renderer2.GetComponent(typeof(UVMover)));
				renderer2.material.mainTexture = lockedTexture;
				renderer2.material.shader = Shader.Find("Diffuse");
				unlocked = true;
				playable = false;
				played = true;
			}
			// Challenge mode needs charInfo[5] of at least 6, an unplayed challenge and a portalId
			// other than 30. A challenge that was already played still counts as challenge mode
			// but is locked, so OnGUI shows its "No more races" text.
			if (!playedChallenges[portalId] && charInfo[5] >= 6 && portalId != 30)
			{
				isChallengeMode = true;
			}
			if (playedChallenges[portalId])
			{
				isChallengeMode = true;
				LockPortal(true);
			}
		}
		// Each typez needs five particular challenges played. For Hummingbird these are indices 0,
		// 5, 12, 18 and 24; if all are true, LockPortal(false) sets championshipUnlocked,
		// otherwise the portal is locked.
		if (isChampionship)
		{
			textToDisplay.SetActive(false);
			if (typez == Challenges.Hummingbird)
			{
				if (playedChallenges[0] && playedChallenges[5] && playedChallenges[12] && playedChallenges[18] && playedChallenges[24])
				{
					LockPortal(false);
				}
				else
				{
					LockPortal(true);
				}
			}
			if (typez == Challenges.GreenDiamond)
			{
				if (playedChallenges[1] && playedChallenges[7] && playedChallenges[11] && playedChallenges[16] && playedChallenges[26])
				{
					LockPortal(false);
				}
				else
				{
					LockPortal(true);
				}
			}
			if (typez == Challenges.Flow)
			{
				if (playedChallenges[2] && playedChallenges[8] && playedChallenges[19] && playedChallenges[23] && playedChallenges[27])
				{
					LockPortal(false);
				}
				else
				{
					LockPortal(true);
				}
			}
			if (typez == Challenges.Firefly)
			{
				if (playedChallenges[3] && playedChallenges[6] && playedChallenges[10] && playedChallenges[15] && playedChallenges[20])
				{
					LockPortal(false);
				}
				else
				{
					LockPortal(true);
				}
			}
			if (typez == Challenges.Blu)
			{
				if (playedChallenges[4] && playedChallenges[9] && playedChallenges[14] && playedChallenges[22] && playedChallenges[25])
				{
					LockPortal(false);
				}
				else
				{
					LockPortal(true);
				}
			}
			if (typez == Challenges.Shappire)
			{
				if (playedChallenges[13] && playedChallenges[17] && playedChallenges[21] && playedChallenges[28] && playedChallenges[29])
				{
					LockPortal(false);
				}
				else
				{
					LockPortal(true);
				}
			}
			// Locks the portal when unlockedCars[portalId] is set, even after an unlock just
			// above.
			if (unlockedCars[portalId])
			{
				LockPortal(true);
			}
		}
		if (isTransporter)
		{
			if (charInfo[5] < requiredTicket)
			{
				unlocked = false;
			}
			else if (charInfo[5] >= requiredTicket)
			{
				unlocked = true;
			}
		}
		// Later checks override earlier ones. If charInfo[1] equals requiredThropies and
		// charInfo[5] is at least requiredTicket, the portal stays active but unplayable and this
		// component is disabled. If charInfo[1] is above requiredThropies and tickets are short,
		// unlocked and playable keep their initial values.
		if (isBossLevel)
		{
			playNow = false;
			if (charInfo[1] < requiredThropies)
			{
				unlocked = false;
				playable = false;
				this.gameObject.SetActive(false);
			}
			if (charInfo[1] == requiredThropies)
			{
				unlocked = true;
				playable = true;
				this.gameObject.SetActive(true);
				_anim = (Animator)this.GetComponent(typeof(Animator));
			}
			if (charInfo[5] >= requiredTicket)
			{
				unlocked = true;
				playable = false;
				this.gameObject.SetActive(true);
				_anim = (Animator)this.GetComponent(typeof(Animator));
				this.enabled = false;
			}
		}
	}

	public virtual void Start()
	{
		if (isMainManager)
		{
			// Relies on the player that Awake spawned.
			cam.target = player.transform.FindChild("AudioPosser");
			// The key is deleted after use, so the following load plays the normal awake cut scene
			// again.
			if (PlayerPrefs.HasKey("altv"))
			{
				StartCoroutine(PlayAlternativeAnimation());
				PlayerPrefs.DeleteKey("altv");
			}
			else
			{
				StartCoroutine(PlayCutScene(true));
			}
		}
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
			// Regular portals outside challenge mode get one of three outcomes: the join hint when
			// enough coins are held and the track is unplayed, cantEnter when coins are short, or
			// alreadyEntered when the track was played.
			if (!isTransporter && !isBossLevel && !isChampionship && !isChallengeMode)
			{
				if (charInfo[1] >= requiredThropies && !playedTracks[portalId])
				{
					showHint = true;
					textToDisplay.SetActive(true);
				}
				else if (charInfo[1] < requiredThropies)
				{
					cantEnter = true;
				}
				if (playedTracks[portalId])
				{
					alreadyEntered = true;
				}
			}
			if (!playedChallenges[portalId] && isChallengeMode)
			{
				showHint = true;
				textToDisplay.SetActive(true);
			}
			if (isChampionship && !unlockedCars[portalId] && championshipUnlocked)
			{
				showHint = true;
				textToDisplay.SetActive(true);
			}
			// Boss and transporter portals always get the hint. OnGUI picks the wording, and
			// LateUpdate checks the lock.
			if (isBossLevel || isTransporter)
			{
				showHint = true;
			}
		}
	}

	public virtual void OnTriggerExit(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
			cantEnter = false;
			showHint = false;
			alreadyEntered = false;
			// Skipped when textToDisplay is unassigned.
			if (textToDisplay)
			{
				textToDisplay.SetActive(false);
			}
		}
	}

	public virtual void OnGUI()
	{
		// Every message is drawn near the bottom of the screen. The left offset from the centre
		// changes with the message, for example 225 pixels for the coin message.
		GUI.skin = skin;
		if (showHint)
		{
			if (!isTransporter && !isBossLevel && !isChallengeMode && !isChampionship)
			{
				ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 150, Screen.height - 50, 1500f, 1500f), "Drive towards the portal to join the race.", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
			}
			if (isTransporter)
			{
				if (charInfo[5] < requiredTicket)
				{
					ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 150, Screen.height - 50, 1500f, 1500f), "You need " + transporterDescription + " to go to " + readableDestination, skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
				}
				else if (charInfo[5] >= requiredTicket)
				{
					ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 150, Screen.height - 50, 1500f, 1500f), "[E], [Space], [Enter] to go to " + readableDestination, skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
				}
			}
			if (isBossLevel)
			{
				ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 150, Screen.height - 50, 1500f, 1500f), "[E], [Space], [Enter] to talk with " + transporterDescription, skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
			}
			if (isChallengeMode)
			{
				if (playedChallenges[portalId])
				{
					ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 100, Screen.height - 50, 1500f, 1500f), "No more races for you!", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
				}
				else
				{
					ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 200, Screen.height - 50, 1500f, 1500f), "Drive towards the portal to join " + typez.ToString() + " Challenge", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
				}
			}
			if (isChampionship)
			{
				if (unlockedCars[portalId])
				{
					ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 100, Screen.height - 50, 1500f, 1500f), "No more races for you!", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
				}
				else
				{
					ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 220, Screen.height - 50, 1500f, 1500f), "Drive towards the portal to join " + typez.ToString() + " Championship", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
				}
			}
		}
		if (alreadyEntered && !isChallengeMode && !isChampionship)
		{
			ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 150, Screen.height - 50, 1500f, 1500f), "Come back again for more races.", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
		}
		if (cantEnter && !isChampionship)
		{
			ShadowAndOutline.DrawOutline(new Rect(Screen.width / 2 - 225, Screen.height - 50, 1500f, 1500f), "You need " + requiredThropies.ToString() + " Gold coins, to enter this race", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
		}
	}

	/// <summary>
	/// Locking swaps the wave to lockedTexture with a Diffuse shader and clears both unlocked and
	/// playable. Unlocking changes nothing visual and only sets championshipUnlocked.
	/// </summary>
	public virtual void LockPortal(bool locked)
	{
		if (locked)
		{
			Renderer renderer = this.transform.FindChild("PortalWave").renderer;
			UnityEngine.Object.Destroy(renderer.GetComponent(typeof(UVMover)));
			renderer.material.mainTexture = lockedTexture;
			renderer.material.shader = Shader.Find("Diffuse");
			unlocked = false;
			playable = false;
		}
		else
		{
			championshipUnlocked = true;
		}
	}

	public virtual IEnumerator PlayCutScene(bool isAwake)
	{
		if (isAwake)
		{
			// The awake branch hides the HUD and the kart and waits for the awake clip's length.
			// It then switches back on every component that Awake disabled.
			ReEnableThem();
			pm.enabled = false;
			crg.enabled = false;
			minimap.enabled = false;
			if (!instancePlayer)
			{
				player.gameObject.SetActive(false);
			}
			else
			{
				player.enabled = false;
			}
			awakeCutScene.gameObject.SetActive(true);
			awakeAudioSource.gameObject.SetActive(true);
			awakeAudioSource.Play();
			yield return new WaitForSeconds(awakeAnimation.animation.clip.length);
			camListener.enabled = true;
			gm.enabled = true;
			pet.enabled = true;
			pm.enabled = true;
			crg.enabled = true;
			minimap.enabled = true;
			player.gameObject.SetActive(true);
			player.enabled = true;
			if (lac.Length > 0)
			{
				LiteAnimation[] array = lac;
				foreach (LiteAnimation liteAnimation in array)
				{
					liteAnimation.enabled = true;
				}
			}
			if (disableAfterEnd.Length > 0)
			{
				GameObject[] array2 = disableAfterEnd;
				foreach (GameObject gameObject in array2)
				{
					gameObject.SetActive(!gameObject.activeInHierarchy);
				}
			}
			awakeCutScene.gameObject.SetActive(false);
			awakeAudioSource.Stop();
			// Starts the boss coroutine on the boss portal's own PortalManager, so that instance's
			// animation fields are used. This happens when tickets are short and charInfo[1]
			// equals the boss's requiredThropies; bossObject must carry a PortalManager.
			if (charInfo[5] < requiredTicket && charInfo[1] == ((PortalManager)bossObject.GetComponent(typeof(PortalManager))).requiredThropies)
			{
				StartCoroutine(((PortalManager)bossObject.GetComponent(typeof(PortalManager))).StartBoss());
			}
		}
		else
		{
			// The end branch flips disableAfterEnd back and plays the end animation. It locks the
			// cursor, waits for the clip's length, then fades to portalDestination.
			if (disableAfterEnd.Length > 0)
			{
				GameObject[] array3 = disableAfterEnd;
				foreach (GameObject gameObject2 in array3)
				{
					gameObject2.SetActive(!gameObject2.activeInHierarchy);
				}
			}
			pm.enabled = false;
			minimap.enabled = false;
			crg.enabled = false;
			camListener.enabled = false;
			endAnimation.SetActive(true);
			ReEnableThem();
			if (!instancePlayer)
			{
				player.gameObject.SetActive(false);
			}
			else
			{
				player.enabled = false;
			}
			endCutScene.gameObject.SetActive(true);
			endAudioSource.gameObject.SetActive(true);
			endAudioSource.Play();
			endAnimation.animation.Play();
			Screen.lockCursor = true;
			Screen.showCursor = false;
			// Cleared before the first yield, so repeated key presses in LateUpdate fail the check
			// while the scene plays.
			showHint = false;
			yield return new WaitForSeconds(endAnimation.animation.clip.length);
			LevelLoadFade.FadeAndLoadLevel(portalDestination, Color.white, 1f);
		}
		yield return 0;
	}

	/// <summary>
	/// Called from Start when "altv" was saved, in place of the awake cut scene. It follows the
	/// same disable, wait and re-enable pattern, but the alternativeDisabler objects are hidden for
	/// the duration.
	/// </summary>
	public virtual IEnumerator PlayAlternativeAnimation()
	{
		GameObject[] array = alternativeDisabler;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(false);
		}
		ReEnableThem();
		pm.enabled = false;
		crg.enabled = false;
		minimap.enabled = false;
		if (enableAlternative)
		{
			alternativeAnimation.SetActive(true);
		}
		if (!awakeInstance)
		{
			player.gameObject.SetActive(false);
		}
		else
		{
			player.enabled = false;
		}
		alternativeCutScene.gameObject.SetActive(true);
		alternativeAudioSource.gameObject.SetActive(true);
		alternativeAudioSource.Play();
		yield return new WaitForSeconds(alternativeAnimation.animation.clip.length);
		array = alternativeDisabler;
		foreach (GameObject gameObject2 in array)
		{
			gameObject2.SetActive(true);
		}
		camListener.enabled = true;
		gm.enabled = true;
		pet.enabled = true;
		pm.enabled = true;
		crg.enabled = true;
		minimap.enabled = true;
		player.gameObject.SetActive(true);
		player.enabled = true;
		if (lac.Length > 0)
		{
			LiteAnimation[] array2 = lac;
			foreach (LiteAnimation liteAnimation in array2)
			{
				liteAnimation.enabled = true;
			}
		}
		alternativeCutScene.gameObject.SetActive(false);
		alternativeAudioSource.gameObject.SetActive(false);
		yield return 0;
	}

	/// <summary>
	/// Runs on the boss portal's instance and uses the player handed over by SendKRT. It shows
	/// animationForBoss, sets the kart Animator's Speed to 1 and waits for the clip's length. It
	/// then leaves the HUD off, frees the cursor and calls animatorController.TalkNow(false).
	/// </summary>
	public virtual IEnumerator StartBoss()
	{
		animationForBoss.gameObject.SetActive(true);
		camListener.enabled = false;
		gm.enabled = false;
		pet.enabled = false;
		pm.enabled = false;
		crg.enabled = false;
		minimap.enabled = false;
		((Animator)player.GetComponent(typeof(Animator))).SetFloat("Speed", 1f);
		player.enabled = false;
		yield return new WaitForSeconds(animationForBoss.animation.clip.length);
		crg.show = false;
		pm.enabled = false;
		player.enabled = false;
		Screen.lockCursor = false;
		Screen.showCursor = true;
		minimap.enabled = false;
		showHint = false;
		animatorController.TalkNow(false);
		yield return 0;
	}

	public virtual IEnumerator EndBoss()
	{
		// The controller is fetched before loseBossController is activated. The same controller is
		// told to talk once the clip's length has passed.
		AnimationController loseController = (AnimationController)loseBossController.GetComponentInChildren(typeof(AnimationController));
		loseBossController.gameObject.SetActive(true);
		camListener.enabled = false;
		gm.enabled = false;
		pet.enabled = false;
		pm.enabled = false;
		crg.enabled = false;
		minimap.enabled = false;
		((Animator)player.GetComponent(typeof(Animator))).SetFloat("Speed", 1f);
		player.enabled = false;
		yield return new WaitForSeconds(loseBossController.animation.clip.length);
		Screen.lockCursor = false;
		Screen.showCursor = true;
		minimap.enabled = false;
		showHint = false;
		loseController.TalkNow(false);
		yield return 0;
	}

	/// <summary>
	/// Called at the start of each cut scene. It activates and prints each objectToEnable entry and
	/// deactivates each objectToDisable entry.
	/// </summary>
	public virtual void ReEnableThem()
	{
		foreach (GameObject enabledObject in objectToEnable)
		{
			enabledObject.SetActive(true);
			print(enabledObject);
		}
		GameObject[] array = objectToDisable;
		foreach (GameObject gameObject in array)
		{
			gameObject.SetActive(false);
		}
	}

	public virtual void LateUpdate()
	{
		// Only transporters react here, and only while the hint shows and every gate is open. The
		// saved "altv" key is read by the next scene's main manager.
		if (showHint && unlocked && playable && playNow && isTransporter && (Input.GetKeyDown("e") || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton14)))
		{
			StartCoroutine(PlayCutScene(false));
			if (alternativePortal)
			{
				PlayerPrefsX.SetBool("altv", true);
			}
		}
	}

	/// <summary>
	/// Each branch clears showHint before the next test, so at most one branch runs per call. The
	/// regular branch checks unlocked and playable. The challenge and championship branches check
	/// instead whether their challenge or car is already done.
	/// </summary>
	public virtual void StartRace()
	{
		if (showHint && unlocked && playable && playNow && !isChallengeMode && !isChampionship)
		{
			LevelLoadFade.FadeAndLoadLevel(portalDestination, Color.white, 0.5f);
			crg.show = false;
			pm.enabled = false;
			player.enabled = false;
			Screen.lockCursor = true;
			Screen.showCursor = false;
			minimap.enabled = false;
			showHint = false;
			AudioSource.PlayClipAtPoint(enterSFX[0], this.transform.position);
		}
		if (showHint && isChallengeMode && !playedChallenges[portalId])
		{
			// The challenge type becomes challengeData[0]. For example, Flow writes 2.
			if (typez == Challenges.Hummingbird)
			{
				challengeData[0] = 0;
			}
			if (typez == Challenges.GreenDiamond)
			{
				challengeData[0] = 1;
			}
			if (typez == Challenges.Flow)
			{
				challengeData[0] = 2;
			}
			if (typez == Challenges.Firefly)
			{
				challengeData[0] = 3;
			}
			if (typez == Challenges.Blu)
			{
				challengeData[0] = 4;
			}
			if (typez == Challenges.Shappire)
			{
				challengeData[0] = 5;
			}
			PlayerPrefsX.SetIntArray("chrchx", challengeData);
			LevelLoadFade.FadeAndLoadLevel(portalDestination, Color.white, 0.5f);
			crg.show = false;
			pm.enabled = false;
			player.enabled = false;
			Screen.lockCursor = true;
			Screen.showCursor = false;
			minimap.enabled = false;
			showHint = false;
			AudioSource.PlayClipAtPoint(enterSFX[0], this.transform.position);
		}
		if (showHint && isChampionship && !unlockedCars[portalId])
		{
			// The championship type becomes championshipData[3]. For example, Flow writes 10, and
			// the levels list is saved alongside it.
			if (typez == Challenges.Hummingbird)
			{
				championshipData[3] = 8;
			}
			if (typez == Challenges.GreenDiamond)
			{
				championshipData[3] = 9;
			}
			if (typez == Challenges.Flow)
			{
				championshipData[3] = 10;
			}
			if (typez == Challenges.Firefly)
			{
				championshipData[3] = 11;
			}
			if (typez == Challenges.Blu)
			{
				championshipData[3] = 12;
			}
			if (typez == Challenges.Shappire)
			{
				championshipData[3] = 13;
			}
			PlayerPrefsX.SetIntArray("chrchm", championshipData);
			PlayerPrefsX.SetStringArray("chrcooh", championshipLevels);
			LevelLoadFade.FadeAndLoadLevel(portalDestination, Color.white, 0.5f);
			crg.show = false;
			pm.enabled = false;
			player.enabled = false;
			Screen.lockCursor = true;
			Screen.showCursor = false;
			minimap.enabled = false;
			showHint = false;
			AudioSource.PlayClipAtPoint(enterSFX[0], this.transform.position);
		}
	}

	public virtual void SendKRT(Kart rtk)
	{
		// Assigns the kart to all PortalManager instances in the scene, whether or not their own
		// Awake has run, because SetRS only stores the reference.
		foreach (PortalManager portalManager in (PortalManager[])FindObjectsOfType(typeof(PortalManager)))
		{
			portalManager.SetRS(rtk);
		}
	}

	public virtual void SetRS(Kart rtk)
	{
		player = rtk;
	}

	public virtual void Main()
	{
	}
}
