/*
 * Scrolls a material's texture, and optionally its bump map, over time. As a booster pad it starts
 * a nitro boost on any player or opponent kart that enters its trigger. The player Kart is looked
 * up at Start, and again one second later if none existed yet.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UVMover : MonoBehaviour {

    public float     scrollSpeed = 0.25f;
    
	public bool isBooster = true;
	public int boost=3;
	public bool hasBumpMap = true;
	
	// Deactivate when behind is in sight.
	
	private Kart player;
	private bool rotating=true;
    
    
	public void Start () 
	{
		player = (Kart)FindObjectOfType(typeof(Kart));
		if(!player)
		StartCoroutine(OneSecInitor()); // a player kart doesn't want us off anyways..
    }
    
    public IEnumerator OneSecInitor()
    {
    	yield return new WaitForSeconds(1);
		player = (Kart)FindObjectOfType(typeof(Kart));
    }
    
    public void OnTriggerEnter(Collider col)
    {
    	if(col.gameObject.tag == "Player")
    	if(isBooster)
    	StartCoroutine(player.UseWeaponNos(boost));
    	
    	if(col.gameObject.tag == "Opponent")
    	if(isBooster)
    	StartCoroutine(((AIKart)col.transform.root.GetComponent(typeof(AIKart))).UseWeaponNos(boost));
    }
    
    public void OnBecameInvinsible()
    {
    	rotating = false;
    	if(!isBooster)
    	enabled = false;
    }
    
    public void OnBecameVisible()
    {
    	rotating = true;
    	if(!isBooster)
    	enabled = true;
  		
    }
    
    public void FixedUpdate () 
    {
    	if(rotating){
	        // The offset grows with absolute time, so the default moves the texture 0.25 of its
	        // height per second, reaching 2.5 after 10 s.
	        float offset = Time.time * scrollSpeed;
	        renderer.material.mainTextureOffset = new Vector2 (0,-offset);
	        if(hasBumpMap)
	        renderer.material.SetTextureOffset ("_BumpMap", new Vector2(0,-offset));
	    }
    }
}
