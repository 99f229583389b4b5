/*
 * Trigger zones that react to the player or to opponent karts by type: respawn, race start,
 * toggling objects, teleporting, opening the menu, or a timed hint. Start finds the player Kart
 * and, for Match and MainMenu zones, the PortalManager or MenuMan on the parent that those events
 * call. A hint shows once with a sound, and after four seconds LateUpdate removes this component,
 * which stops the text.
 */
using UnityEngine;

/// <summary>
/// Texter and VictoryText have no branch in OnTriggerEnter, so zones of those types do nothing.
/// </summary>
public enum Evenner
{
	Death,
	Match,
	Enabler,
	Texter,
	Mover,
	VictoryText,
	MainMenu,
	Hins
}

[System.Serializable]
public class OnTriggerEvent : MonoBehaviour 
{

	public Evenner eventType;
	public AudioClip[] sfx;
	
	public string textToWrite;
	
	// list of objects.
	public GameObject[] objectsToEnable;

	// Boolean States that the above array are going to be.
	public bool[] stateToEnable;
	
	public bool oneTimeEnabler;
	
	public GUISkin skin;

	private Kart ply;
	private PortalManager portalManager;
	private MenuMan menuMan;
	
	private bool showText;
	private bool invoked;
	private float counter = 4.0f;
	
	/// <summary>
	/// Anchored 150 px left of center and 50 px above the bottom, using the screen size when the
	/// component is created.
	/// </summary>
	private Rect hintRect = new Rect(Screen.width/2 - 150, Screen.height-50, 1500, 1500);

	// Get our player karts, matchmaking if found.	
	public void Start()
	{
		ply = (Kart)FindObjectOfType(typeof(Kart));
		// Match and MainMenu zones need a parent that carries the matching manager.
		if(eventType == Evenner.Match)
	  	portalManager = (PortalManager)transform.parent.GetComponent(typeof(PortalManager));
	  	
		if(eventType == Evenner.MainMenu)
	  	menuMan = (MenuMan)transform.parent.GetComponent(typeof(MenuMan));
	}

	public void OnTriggerEnter (Collider col)
	{
		//====================================================
		//                         Players
		//====================================================

		if(col.gameObject.tag == "Player")
		{		
			if(eventType == Evenner.Death)
			StartCoroutine(ply.RespawnMe());
			
			// Beginning Matchups
			if (eventType == Evenner.Match)
			portalManager.StartRace();
			
			if (eventType == Evenner.Enabler)
			EnableMe();
			
			if (eventType == Evenner.MainMenu)
			StartCoroutine(menuMan.StartNow());
			
			if (eventType == Evenner.Mover){
			// Mover teleports to the first entry of objectsToEnable, so that entry must be set.
			ply.rigidbody.position = objectsToEnable[0].transform.position;
			}
			
			if (eventType == Evenner.Hins)
			if(!invoked){
			showText = true;
			invoked = true;
			AudioSource.PlayClipAtPoint(sfx[0],transform.position);
			}
		}
		
		//====================================================
		//                         AI Balancer
		//====================================================
		if(col.gameObject.tag == "Opponent")
		{
			// The AIKart is looked up on the root, so the collider may sit on a child object.
			AIKart ai = (AIKart)col.transform.root.GetComponent(typeof(AIKart));
			if(eventType == Evenner.Death)
			StartCoroutine(ai.RespawnMe());
			
			if (eventType == Evenner.Mover)
				ai.rigidbody.position = objectsToEnable[0].transform.position;
		}
	}
	
	public void OnGUI()
	{
		GUI.skin = skin;
		if(showText)
		ShadowAndOutline.DrawOutline(hintRect,textToWrite,skin.GetStyle("OutlinedDesc"),Color.white, Color.black, 2);
	}
	
	public void LateUpdate()
	{
		if(showText){
			if(counter > 0)
			counter -= Time.deltaTime;  
			else
			Destroy(this);
		}
	}
	
	// use our events.
	public void EnableMe()
	{

		// Without oneTimeEnabler each entry flips its active state on every trigger. With it, each
		// object gets the matching stateToEnable entry, so that array must be at least as long.
		if(!oneTimeEnabler)
		{
			foreach(GameObject obj in objectsToEnable)
			obj.SetActive(!obj.active);
		} else {
			for(int i=0; i < objectsToEnable.Length; i++)
			objectsToEnable[i].SetActive(stateToEnable[i]);	
		}
	}

	// Set our DEFAULT object.
	public void Reset()
	{
		// Runs when the component is added or reset in the editor, so the zone always has a
		// trigger collider.
		if(!collider)
		gameObject.AddComponent(typeof(BoxCollider));
		
		collider.isTrigger = true;
	}
}
