/*
 * A Unity component for thrown or dropped kart-race items that chooses its effect from an
 * ExplosiveTypes value. Collisions and trigger entries with objects tagged "Player" or "Opponent"
 * start an explosion, a TNT countdown or a timed coroutine. Each timed coroutine looks up a Kart
 * or AIKart on the hit object's root, holds it with ParkBrake, disables its script (and pm for the
 * player), then restores it after a wait. FixedUpdate moves the item itself, turns missiles toward
 * the target set by ChasingYou, and drives the spin of a kart caught in oil. Most branches end by
 * destroying this item's GameObject.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Selects which branch of OnCollisionEnter or OnTriggerEnter applies; Glue and Oil act only
/// through triggers, all others only through collisions.
/// </summary>
public enum ExplosiveTypes
{
	TNT,
	Nitro,
	Other,
	Ice,
	FryingPan,
	BouncyJr,
	Cake,
	Glue,
	Oil
}

[AddComponentMenu("CORE/On Collider Damage")]
[System.Serializable]
public class OnColliderDamage : MonoBehaviour 
{
	/// <summary>
	/// Compared against every enum value on each contact, so exactly one effect branch runs per
	/// item.
	/// </summary>
	public ExplosiveTypes explosionType;
	
	public Transform  explosion;
	public GameObject instantiateObj;
	
	public float radius;
	
	/// <summary>
	/// The branches below compare against the literal "Environtment" rather than this field, so
	/// changing it alters none of them.
	/// </summary>
	public string 		specialTag = "Environtment";
	
	public AudioClip[] sfx;	
	/// <summary>
	/// TNT instead counts ticks in curTime and explodes on the fourth.
	/// </summary>
	public int 		   timeOut = 3;
		
	public Texture[]   countDownTextures;
		
	public Vector3 		forced;
	public bool     	isBlizzard;
	public bool     	powerGlue;
	public bool     	powerPan;
	public bool     	useTranslator;
	public bool     	useRgbdTranslator;
	public bool     	onColliderGo;
	public bool     	isMissile;		
	public int      	translatorSpeed = 100;	
	public bool     	destroyWithSeconds;
	
	/// <summary>
	/// Seconds passed to the ExplodeLite coroutine when destroyWithSeconds is set, so an item that
	/// hits nothing still disappears.
	/// </summary>
	public int      maxTimeout = 90;	
	
	/// <summary>
	/// Set once a kart's PlantTNT accepts this object; it starts the countdown in LateUpdate.
	/// </summary>
	private bool  isTNT = false;
		
	/// <summary>
	/// Starts at -1 so the first countdown tick fires in the first LateUpdate after planting,
	/// provided more than half a second of game time has passed.
	/// </summary>
	private float lastTick = -1f;	
	private int   curTime;
	
	/// <summary>
	/// Counts kart hits for BouncyJr; it must pass 10 before Explode runs.
	/// </summary>
	private int bouncyJrCounter;
	private bool isSpinning = false;
		
	private bool  	moveNow;  
	private Vector3 setDir;
	private GameObject spinningGuy;  
	private dt pm;
    
	/// <summary>
	/// Seconds of oil push left; it is used up in FixedUpdate and never refilled, so an item pushes
	/// for about two seconds in total.
	/// </summary>
	private float pusher = 2f;
    
	/// <summary>
	/// Only the Y component is used, as a per-physics-step yaw added to the spinning kart.
	/// </summary>
	private Vector3 randomizedRotation;
	 		
	private Transform target;
	private GameObject[] allEnvirontmentz;
   
	private Vector3 pushDirection;
	    
	public virtual void Start ()
	{			
		// Found once by type; the player branches of the coroutines disable and re-enable it, so
		// they need it to exist.
		pm               	 = (dt)FindObjectOfType(typeof(dt));
		
		// Default travel direction until SetDirection replaces it.
		setDir               = transform.forward;
		
		if (destroyWithSeconds) StartCoroutine(ExplodeLite(maxTimeout));
		
		// An item with a rigidbody and onColliderGo falls under physics first; OnCollisionEnter
		// later removes the rigidbody and turns the translator back on.
		if (useTranslator && rigidbody && onColliderGo) useTranslator = false;
		
		if (isMissile)
		{
			
			// Missiles ignore collisions with every collider tagged "Environtment" that exists at
			// Start; such objects spawned later still collide.
			allEnvirontmentz = GameObject.FindGameObjectsWithTag("Environtment");
			
			foreach (GameObject obj in allEnvirontmentz)
			{
				
				if (obj.collider) Physics.IgnoreCollision(collider, obj.collider);
				
			}
		}
		
	}             //End Start
	
	
    public virtual void OnCollisionEnter (Collision col)
	{
		
		// Runs only on the first collision, because moveNow stays true and the rigidbody is gone
		// afterwards.
		if (!moveNow && rigidbody && onColliderGo)
		{
			moveNow      = true;
			Destroy(rigidbody);
			useTranslator    = true;
		}
        		
		if (explosionType == ExplosiveTypes.TNT)
		{
			
			// The kart receiving PlantTNT is found on the hit object's root; the countdown begins
			// only after that call returns.
			if (col.gameObject.tag == "Player") 
			{
				
				((Kart)col.transform.root.GetComponent(typeof(Kart))).PlantTNT(gameObject);
				isTNT          =  true;
                
			}
			
			if (col.gameObject.tag == "Opponent")
			{
				
				((AIKart)col.transform.root.GetComponent(typeof(AIKart))).PlantTNT(gameObject);
				isTNT          =  true;
				
			}
						
		}
		
		if (explosionType == ExplosiveTypes.Nitro)
		{
			
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent") Explode();
			if (col.gameObject.tag == "Environtment") ExplodeLite();					
			
		}
		
		if (explosionType == ExplosiveTypes.Other)
		{
			
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent") Explode();
			
			// Objects named "Terrain" are skipped, so the item can roll along the ground without
			// blowing up.
			if (col.gameObject.tag == "Environtment" && col.gameObject.name != "Terrain") ExplodeLite();
			
		}
		
		if (explosionType == ExplosiveTypes.Ice)
		{
						
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent") StartCoroutine(FreezeMe(col.gameObject));								
			
		}		
		
		if (explosionType == ExplosiveTypes.FryingPan)
		{
			
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent")
			{
				
				// A power pan stops the kart for 5 seconds and a normal one for 1.
				if (powerPan) StartCoroutine(StopMe(col.gameObject, 5f));
				else StartCoroutine(StopMe(col.gameObject, 1));
				
			}
			
			if (col.gameObject.tag == "Environtment") ExplodeLite();					
			
		}

		if (explosionType == ExplosiveTypes.BouncyJr)
		{
			
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent")
			{
				
				// The counter goes 0 to 11 over the first eleven kart hits; the twelfth hit, with
				// the counter at 11, explodes.
				if (bouncyJrCounter > 10) Explode();				
				else bouncyJrCounter++;																				   	
				
			}					

		}			
		
		if (explosionType == ExplosiveTypes.Cake)
		{
						
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent") StartCoroutine(StickMe(col.gameObject));								
			
		}
				
	}         //End OnCollisionEnter
	
	
    public virtual void OnTriggerEnter (Collider col)
	{
		
		if (explosionType == ExplosiveTypes.Glue)
		{
						
			// powerGlue chooses a six-second hold; otherwise only SlowMeDown is started.
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent") StartCoroutine(GlueMe(col.gameObject, powerGlue));								
			
		}		
		
		if (explosionType == ExplosiveTypes.Oil)
		{
						
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent") StartCoroutine(SpinMe(col.gameObject));								
			
		}		
				
	}         //End OnTriggerEnter
	
	
	public virtual void FixedUpdate ()
	{
		
		// target is null until ChasingYou has been called.
		if (isMissile) transform.LookAt(target);
		
		if (isSpinning && spinningGuy)
		{
			
            // With pushDirection at 20 units per second along the kart's forward, two seconds of
            // push moves it about 40 units.
            if (pusher > 0) 
			{

                spinningGuy.rigidbody.position = spinningGuy.rigidbody.position + (pushDirection * Time.deltaTime);                
                pusher -= Time.deltaTime;

            }
            
			// Multiplying the current rotation by a fixed Euler yaw each step keeps the kart
			// turning at a constant rate per physics step.
			spinningGuy.rigidbody.MoveRotation(spinningGuy.rigidbody.rotation *
                                                                Quaternion.Euler(new Vector3(0, randomizedRotation.y, 0)));
			
		}
		
		// Only the magnitude of forced is tested; the force itself is setDir * 10, applied in
		// local space.
		if (forced.magnitude > 0 && !useTranslator && !useRgbdTranslator) rigidbody.AddRelativeForce(setDir * 10);
		
		if (useTranslator) transform.Translate(setDir * translatorSpeed * Time.deltaTime, Space.World);
		
		// Example: forced (0, 0, 1) with translatorSpeed 100 adds a relative force of 10000 on Z
		// each physics step.
		if (useRgbdTranslator) rigidbody.AddRelativeForce(forced * translatorSpeed * 100);		
			
	}         //End FixedUpdate
	
	
	public virtual void LateUpdate ()
	{
		
		// After each tick lastTick is set a frame earlier than now, so ticks come about every 1.5
		// seconds: textures 0, 1 and 2 on ticks 1 to 3, and Explode on tick 4, roughly 4.5 seconds
		// after the first.
		if (isTNT && Time.time - 1.5f > lastTick)
		{
			
			lastTick = Time.time - Time.deltaTime;
			
			curTime++;
			
			if (curTime == 1) 
			{
				
            	renderer.material.mainTexture = countDownTextures[0];
                audio.PlayOneShot(sfx[0]);
				
			}
			
			if (curTime == 2) 
			{
				
				renderer.material.mainTexture = countDownTextures[1];
                audio.PlayOneShot(sfx[0]);				
				
			}
			
			if (curTime == 3) 
			{
				
				renderer.material.mainTexture = countDownTextures[2];
				audio.PlayOneShot(sfx[0]);
									
			}
			
			if (curTime == 4) Explode();
			
		}
          			   						
	}         //End LateUpdate
	
	
	public virtual IEnumerator StickMe (GameObject who)
	{
		
		// Removing the collider and rigidbody stops further hits and lets the cake sit at the
		// kart's position without physics.
		Destroy(collider);
		Destroy(rigidbody);
		
        transform.position = who.transform.position;
				
		if (sfx.Length > 0) audio.PlayOneShot(sfx[0]);
				
		// An AI kart is handled first; after its wait the item is destroyed.
		if (((AIKart)who.transform.root.GetComponent(typeof(AIKart))))
		{

            AIKart aiWho = (AIKart)who.transform.root.GetComponent(typeof(AIKart));
			
			aiWho.ParkBrake(true);			
            StartCoroutine(aiWho.EatMyBattery(5));
			aiWho.enabled         = false;
			
        	yield return new WaitForSeconds(5);
			
			aiWho.enabled         = true;
			aiWho.ParkBrake(false);
            // After the hold, the kart also gets a SlowMeDown run on its own coroutine host, so it
            // outlives this item's destruction.
            aiWho.StartCoroutine(aiWho.SlowMeDown(10f, 1250));
            
            Destroy(gameObject);
					
		}
		
		if ((Kart)who.transform.root.GetComponent(typeof(Kart)))
		{
			
			Kart plyWho = (Kart)who.transform.root.GetComponent(typeof(Kart));
			
			plyWho.SwitchCamera("First");
			plyWho.ParkBrake(true);			
            StartCoroutine(plyWho.EatMyBattery(5));
			plyWho.enabled         = false;
			// pm stays disabled for the same five seconds as the kart script.
			pm.enabled             = false;
			
        	yield return new WaitForSeconds(5);
			
			plyWho.enabled         = true;
			plyWho.ParkBrake(false);
            plyWho.StartCoroutine(plyWho.SlowMeDown(10f, 1250));
			pm.enabled             = true;
			
            Destroy(gameObject);
			
		}
				
	}         //End StickMe
	
	
	public virtual IEnumerator StopMe (GameObject who, float duration)
	{
		
		// Only the first Renderer found in this object or its children is removed, which hides the
		// pan while the coroutine keeps running.
		Renderer childRenderer = (Renderer)GetComponentInChildren(typeof(Renderer));
		
		Destroy(childRenderer);
		Destroy(collider);
		
		Instantiate(explosion, transform.position, transform.rotation);
				
		if (((AIKart)who.transform.root.GetComponent(typeof(AIKart))))
		{
			
			AIKart aiWho = (AIKart)who.transform.root.GetComponent(typeof(AIKart));
			
			aiWho.ParkBrake(true);			
            StartCoroutine(aiWho.EatMyBattery(duration));
			aiWho.enabled         = false;
			
        	// duration comes from OnCollisionEnter, either 1 or 5 seconds.
        	yield return new WaitForSeconds(duration);
			
			aiWho.enabled         = true;
			aiWho.ParkBrake(false);							
            
        }
		
		if (((Kart)who.transform.root.GetComponent(typeof(Kart))))
		{
			
			Kart plyWho = (Kart)who.transform.root.GetComponent(typeof(Kart));

			plyWho.SwitchCamera("First");
			plyWho.ParkBrake(true);			
            StartCoroutine(plyWho.EatMyBattery(duration));
			plyWho.enabled        = false;
			pm.enabled            = false;
			
        	yield return new WaitForSeconds(duration);
			
			pm.enabled            = true;
			plyWho.enabled        = true;

			plyWho.ParkBrake(false);							
            
        }
		
		// Reached after either kart branch, or at once if the root has neither component.
		Destroy(gameObject);
				
	}         //End StopMe
		
	
	public virtual IEnumerator SpinMe (GameObject who)
	{
		
		// The collider goes first so the oil cannot trigger again during the spin.
		Destroy(collider);
		
        // A fresh random rotation gives each spin its own yaw rate and direction.
        randomizedRotation = Random.rotation.eulerAngles;
        
		if (((AIKart)who.transform.root.GetComponent(typeof(AIKart))))
		{

            AIKart aiWho      = (AIKart)who.transform.root.GetComponent(typeof(AIKart));

            // respawnable is cleared for the spin and set again afterwards.
            aiWho.respawnable = false;
			
			spinningGuy       = aiWho.gameObject;

			// The push direction is fixed in world space at the moment of contact, so the kart
			// slides straight while it spins.
			pushDirection            = spinningGuy.transform.TransformDirection((Vector3.forward * 20));            
			
            aiWho.enabled     = false;
			
			aiWho.ParkBrake(true);				
			StartCoroutine(aiWho.EatMyBattery(3));
			
			// FixedUpdate reads isSpinning and spinningGuy; both must be set before the wait and
			// cleared after it.
			isSpinning        = true;

        	yield return new WaitForSeconds(3);
			
			isSpinning        = false;
            
			aiWho.enabled     = true;
			aiWho.ParkBrake(false);				
            
			aiWho.respawnable = true;
			// isKinematic is cleared after the spin whatever its value was before.
			aiWho.rigidbody.isKinematic = false; 
			
			spinningGuy       = null;			
			
			Destroy(gameObject);
            
        }
		
		if (((Kart)who.transform.root.GetComponent(typeof(Kart))))
		{
			
			Kart playerWho = (Kart)who.transform.root.GetComponent(typeof(Kart));
			
			playerWho.SwitchCamera("First");
			
			playerWho.ParkBrake(true);				
			StartCoroutine(playerWho.EatMyBattery(3));
			
            playerWho.enabled  = false;
			
			spinningGuy        = playerWho.gameObject;
			
			pushDirection             = spinningGuy.transform.TransformDirection((Vector3.forward * 20));
            
			isSpinning         = true;
			
        	yield return new WaitForSeconds(3);

			isSpinning         = false;
            
			playerWho.enabled  = true;
			
			playerWho.ParkBrake(false);				
			playerWho.rigidbody.isKinematic = false;
			
			spinningGuy        = null;			
			
			Destroy(gameObject);
			
		}
				
	}         //End SpinMe
	
	
	public virtual IEnumerator GlueMe (GameObject who, bool full)
	{
		
		if (full)
		{
			
			// The collider is destroyed in both branches so the glue affects only one kart.
			Destroy(collider);
			
			if (((AIKart)who.transform.root.GetComponent(typeof(AIKart))))
			{

	            AIKart aiWho = (AIKart)who.transform.root.GetComponent(typeof(AIKart));

				aiWho.ParkBrake(true);				
				StartCoroutine(aiWho.EatMyBattery(6));

	        	yield return new WaitForSeconds(6);

				aiWho.ParkBrake(false);
				Destroy(gameObject);
				
			}

			if (((Kart)who.transform.root.GetComponent(typeof(Kart))))
			{
				
				Kart playerWho      = (Kart)who.transform.root.GetComponent(typeof(Kart));

				playerWho.SwitchCamera("First");
				
				playerWho.ParkBrake(true);				
				StartCoroutine(playerWho.EatMyBattery(6f));
				
	            playerWho.enabled   = false;
				pm.enabled          = false;
				
	        	yield return new WaitForSeconds(6);

				playerWho.ParkBrake(false);
				
				pm.enabled          = true;
	            playerWho.enabled   = true;
				
				Destroy(gameObject);
				
			}
						
		}
		
		else
		{
			
			Destroy(collider);
			
			if (((AIKart)who.transform.root.GetComponent(typeof(AIKart))))
			{
				
				AIKart aiWho = (AIKart)who.transform.root.GetComponent(typeof(AIKart));
				
				// SlowMeDown runs on the kart, and this item is destroyed straight after starting
				// it.
				aiWho.StartCoroutine(aiWho.SlowMeDown(10f, 1500));
				
				Destroy(gameObject);
				
			}
			
			if (((Kart)who.transform.root.GetComponent(typeof(Kart))))
			{
				
				Kart playerWho = (Kart)who.transform.root.GetComponent(typeof(Kart));
				
				playerWho.StartCoroutine(playerWho.SlowMeDown(10f, 1500));
				
				Destroy(gameObject);
				
			}
						
		}
				
	}         //End GlueMe
	
	
	public virtual IEnumerator FreezeMe (GameObject who)
	{
	
		// A blizzard keeps its own scale; any other ice item is enlarged to 10 to cover the frozen
		// kart.
		if (!isBlizzard)  transform.localScale = new Vector3(10, 10, 10); 
	
		Destroy(collider);
		Destroy(rigidbody);			

		// Picks a random clip; sfx must hold at least one clip.
		audio.PlayOneShot(sfx[Random.Range(0, sfx.Length)]);

        transform.position = who.transform.position;
				
		if (((AIKart)who.transform.root.GetComponent(typeof(AIKart))))
		{
			
			AIKart aiWho         = (AIKart)who.transform.root.GetComponent(typeof(AIKart));
			
			// A kinematic rigidbody holds the kart in place for the five-second freeze without
			// ParkBrake.
			aiWho.rigidbody.isKinematic = true;
			StartCoroutine(aiWho.EatMyBattery(5));
			
			aiWho.enabled        = false;
			transform.position   = aiWho.transform.position;
						
        	yield return new WaitForSeconds(5);
			
			aiWho.enabled        = true;
			aiWho.rigidbody.isKinematic = false;
			
		}
		
		if (((Kart)who.transform.root.GetComponent(typeof(Kart))))
		{
			
			Kart plyWho          = (Kart)who.transform.root.GetComponent(typeof(Kart));
			
			plyWho.rigidbody.isKinematic = true;
			StartCoroutine(plyWho.EatMyBattery(5));

			// Unlike the AI branch, the Kart script itself stays enabled here; only pm is turned
			// off.
			pm.enabled           = false;
			transform.position   = plyWho.transform.position;
						
        	yield return new WaitForSeconds(5);
			
			plyWho.rigidbody.isKinematic = false;
			pm.enabled           = true;
			
		}
		
		// When the ice is a child, its parent is destroyed so the whole effect goes with it.
		if (transform.parent) Destroy(transform.parent.gameObject);			
		else Destroy(gameObject);			
				
	}         //End FreezeMe
			
	
	public virtual void  ChasingYou (GM mg, bool isPlayer)
	{
		
		// A player's item chases a randomly chosen opponent; an opponent's item chases the player.
		if (isPlayer)  target = mg.opponents[Random.Range(0, mg.opponents.Length)].transform;
		else target = mg.player.transform;
		
	}         //End ChasingYou
	
	
	public virtual void  Explode()
	{
		
		Transform explodeMyself = (Transform)Instantiate(explosion, transform.position, transform.rotation);
        
    	// Destroy takes effect at the end of the frame, so transform.position is still valid for
    	// the overlap test and spawn below.
    	Destroy(gameObject);
		
		if (isTNT) isTNT         = false;
        		       
        // Every collider within radius is pushed with force 100 and upward modifier 3, and karts
        // get a GotHitBy message with this object's name.
        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
        
		foreach (Collider hit in colliders)
        {
			
            if (hit.gameObject.rigidbody != null) hit.rigidbody.AddExplosionForce(100f, transform.position, radius, 3f);			
		
			if (hit.tag == "Opponent" || hit.tag == "Player") hit.SendMessageUpwards("GotHitBy", name, SendMessageOptions.DontRequireReceiver);
			
        }         //End foreach
		
		if (instantiateObj)
		{
			
			// The spawned object is renamed "Nitro" and must carry an Instantiator, whose
			// ManualInstantiate is started with 30 and this position.
			GameObject instance  = (GameObject)Instantiate(instantiateObj, transform.position, transform.rotation);
			instance.name        = "Nitro";
			
			((Instantiator)instance.GetComponent(typeof(Instantiator))).StartCoroutine(((Instantiator)instance.GetComponent(typeof(Instantiator))).ManualInstantiate(30f, transform.position));
			
		}
				
	}         //End Explode
	
	
	public virtual void  ExplodeLite()
	{
		
		Instantiate(explosion, transform.position, transform.rotation);
    	Destroy(gameObject);		
		
	}         //End ExplodeLite
	
	
	/// <summary>
	/// Started from Start when destroyWithSeconds is set; it skips the effect if no explosion
	/// prefab was assigned.
	/// </summary>
	public virtual IEnumerator ExplodeLite (float timeout)
	{
		
		yield return new WaitForSeconds(timeout);
		
		if (explosion) Instantiate(explosion, transform.position, transform.rotation);
    	Destroy(gameObject);		
		
	}         //End ExplodeLite
	
	
	public virtual void  SetDirection (Vector3 dir)
	{
		
		// Overrides the forward direction taken in Start and is used by both the force and
		// translator movement.
		setDir = dir;
		
	}         //End SetDirection
	
	
	public virtual IEnumerator DisableForASec (float duration, GameObject who)
	{

		// The collider is removed only if one is still present, so this can follow another effect
		// that already removed it.
		if (collider) Destroy(collider);
						
		if (((AIKart)who.transform.root.GetComponent(typeof(AIKart))))
		{
			
			AIKart aiWho = (AIKart)who.transform.root.GetComponent(typeof(AIKart));
			
			aiWho.ParkBrake(true);
			// EatMyBattery gets the same duration as the wait, so both end together.
			StartCoroutine(aiWho.EatMyBattery(duration));
				
			aiWho.enabled        = false;

        	yield return new WaitForSeconds(duration);
			
			aiWho.enabled        = true;
			aiWho.ParkBrake(false);
			
		}
		
		if (((Kart)who.transform.root.GetComponent(typeof(Kart))))
		{
			
			Kart plyWho = (Kart)who.transform.root.GetComponent(typeof(Kart));
			
			plyWho.SwitchCamera("First");
			plyWho.ParkBrake(true);			
            StartCoroutine(plyWho.EatMyBattery(duration));
			plyWho.enabled         = false;
			pm.enabled             = false;
			
			print("disable shit" + plyWho);
			
        	yield return new WaitForSeconds(duration);
			
			print("enabled shit");
			
			pm.enabled             = true;
			plyWho.enabled         = true;
			plyWho.ParkBrake(false);
			
		}		
				
	}         //End DisableForASec
	
}         //End Script
