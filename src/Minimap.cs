/*
 * Places one disc per kart under the scene for a radar camera to see, or one per portal on the
 * main menu, and keeps the kart discs following their karts. Start finds the player kart and then
 * either all AI karts or all portals. It instantiates copies of discObject and picks each disc's
 * texture by car id or by portal state. LateUpdate copies only x and z from each tracked kart, so
 * every disc keeps the height it was spawned at. Enabling or disabling the component switches the
 * radar camera with it.
 */
using UnityEngine;
using System;

[Serializable]
public class Minimap : MonoBehaviour
{
	Kart plyr;
	public Texture[] playerTextures = new Texture[18];
	public GameObject discObject;
	public Camera radarCam;
	public bool isMainMenu;
	public Texture[] mainMenuDiscs;
	CoreGUI crg;
	AIKart[] ai;
	PortalManager[] prtl;
	
	GameObject plyDisc;
	/// <summary>
	/// Entry x belongs to ai[x] or prtl[x]; with a fixed length of ten, index x only fits the first
	/// ten karts or portals.
	/// </summary>
	GameObject[] instantiatedDiscObject = new GameObject[10];
	
	/// <summary>
	/// Height of the player disc; kart and portal discs are spawned at -100 instead, so the two sit
	/// at different heights.
	/// </summary>
	public int playerDistance = -30;
	public Vector3 plyScale = new Vector3(9, 18, 1);
	public Vector3 aiScale = new Vector3(6, 12, 1);
	public int discRotation=180;
	
	public void Start()
	{
		plyr = (Kart)FindObjectOfType(typeof(Kart));
		crg = (CoreGUI)FindObjectOfType(typeof(CoreGUI));
		
		if(!isMainMenu)
			ai = (AIKart[])FindObjectsOfType(typeof(AIKart));
		else
			prtl = (PortalManager[])FindObjectsOfType(typeof(PortalManager));
		
		// The yaw comes from discRotation while the x and z tilt stay as in the prefab; portal
		// discs below keep the prefab rotation whole.
		plyDisc = (GameObject)Instantiate(discObject, new Vector3(plyr.transform.position.x, playerDistance, plyr.transform.position.z), Quaternion.Euler(discObject.transform.rotation.eulerAngles.x, discRotation, discObject.transform.rotation.eulerAngles.z));
		plyDisc.transform.localScale = plyScale;
		// playerTextures is indexed by carId, so carId must fall within the array's length.
		plyDisc.renderer.material.mainTexture = playerTextures[plyr.carId];
		
		if(!isMainMenu)
		{
			for(int x = 0; x < ai.Length; x++)
			{
				instantiatedDiscObject[x] = (GameObject)Instantiate(discObject, new Vector3( ai[x].transform.position.x, -100, ai[x].transform.position.z), Quaternion.Euler(discObject.transform.rotation.eulerAngles.x, discRotation, discObject.transform.rotation.eulerAngles.z));
				instantiatedDiscObject[x].transform.localScale = aiScale;
				instantiatedDiscObject[x].renderer.material.mainTexture = playerTextures[ai[x].carId];
			}
		}
		else
		{
			for(int x = 0; x < prtl.Length; x++)
			{
				// Unlocked open portals get mainMenuDiscs[0] and locked ones get [2]; the
				// independent checks after that for played [1], unlocked unplayed boss [3] and
				// transporter [4] replace the array entry when they match. A portal matching none
				// of them, such as a locked unplayed boss level, gets no disc and leaves its entry
				// null.
				if(prtl[x].unlocked && !prtl[x].played && !prtl[x].isTransporter && !prtl[x].isBossLevel)
				{
					instantiatedDiscObject[x] = (GameObject)Instantiate(discObject, new Vector3( prtl[x].transform.position.x, -100, prtl[x].transform.position.z), discObject.transform.rotation);
					instantiatedDiscObject[x].renderer.material.mainTexture = mainMenuDiscs[0];
					instantiatedDiscObject[x].transform.localScale = aiScale;
				}
				else if(!prtl[x].unlocked && !prtl[x].played && !prtl[x].isTransporter && !prtl[x].isBossLevel)
				{
					instantiatedDiscObject[x] = (GameObject)Instantiate(discObject, new Vector3( prtl[x].transform.position.x, -100, prtl[x].transform.position.z), discObject.transform.rotation);
					instantiatedDiscObject[x].renderer.material.mainTexture = mainMenuDiscs[2];
					instantiatedDiscObject[x].transform.localScale = aiScale;
				}
				
				if(prtl[x].played)
				{
					instantiatedDiscObject[x] = (GameObject)Instantiate(discObject, new Vector3( prtl[x].transform.position.x, -100, prtl[x].transform.position.z), discObject.transform.rotation);
					instantiatedDiscObject[x].renderer.material.mainTexture = mainMenuDiscs[1];
					instantiatedDiscObject[x].transform.localScale = aiScale;
				}
				
				if(prtl[x].isBossLevel && !prtl[x].played && prtl[x].unlocked)
				{
					instantiatedDiscObject[x] = (GameObject)Instantiate(discObject, new Vector3( prtl[x].transform.position.x, -100, prtl[x].transform.position.z), discObject.transform.rotation);
					instantiatedDiscObject[x].renderer.material.mainTexture = mainMenuDiscs[3];
					instantiatedDiscObject[x].transform.localScale = aiScale;
				}
				
				if(prtl[x].isTransporter)
				{
					instantiatedDiscObject[x] = (GameObject)Instantiate(discObject, new Vector3( prtl[x].transform.position.x, -100, prtl[x].transform.position.z), discObject.transform.rotation);
					instantiatedDiscObject[x].renderer.material.mainTexture = mainMenuDiscs[4];
					instantiatedDiscObject[x].transform.localScale = aiScale;
				}
			}
		}
		
	}
	
	public void LateUpdate()
	{
		// The y value is read back from the disc, so its spawn height is kept.
		Vector3 discPos = plyDisc.transform.position;
		discPos.x = plyr.transform.position.x;
		discPos.z = plyr.transform.position.z;
		plyDisc.transform.position = discPos;
		// On the main menu the portal discs stay where Start put them, and only the player disc
		// moves.
		if(!isMainMenu)
		{
			for(int x = 0; x < ai.Length; x++)
			{
				Vector3 aiDiscPos = instantiatedDiscObject[x].transform.position;
				aiDiscPos.x = ai[x].transform.position.x;
				aiDiscPos.z = ai[x].transform.position.z;
				instantiatedDiscObject[x].transform.position = aiDiscPos;
			}
		}
	}
	
	public void OnEnable()
	{
		// dt disables this component while paused, which turns the radar camera off through
		// OnDisable.
		radarCam.enabled = true;
	}
	
	public void OnDisable()
	{
		radarCam.enabled = false;
	}
}
