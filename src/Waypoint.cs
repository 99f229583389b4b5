/*
 * Acts as one trigger checkpoint on the track. Start sets up one audio source shared by all
 * checkpoints, and half a second later a coroutine records which karts are in the race.
 * OnTriggerEnter then hands karts their next target, counts each checkpoint once per car per lap,
 * completes laps at the start line, and fires final-lap events, lap times, a sound and a jump
 * animation. Ranker calls RegisterMePlz and then SortMeUp every frame, so this checkpoint keeps a
 * distance table per lap, sorted nearest first, for the karts heading to it. All per-car arrays
 * are indexed by carId and hold 40 entries, and lap data exists only for laps 1 to 10.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
[AddComponentMenu("CORE/Waypoint")]
public class Waypoint : MonoBehaviour
{
	/// <summary>
	/// Filled by InitPlayers with every AIKart plus the single Kart, and null until then.
	/// </summary>
	public UnityScript.Lang.Array karts;
	public bool isTimeTrial;
	public bool isJumpTrack;
	public bool isVIP = true;
	public Color gizmoColor;
	public Transform next;
	public AudioClip[] sfx;
	public float totalDistances;
	public bool[]  whoAlreadyEntered = new bool[40];
	public bool[]  enteringStatus;
	public float[]  playerDistances = new float[40];
	public float[]  distanceSorter = new float[8];
	public int[] playerLaps = new int[40];
	/// <summary>
	/// Sorted table per lap read by Ranker: slot 0 stays outside the sort, and slots 1..8 hold up
	/// to eight distances ordered nearest first, with unused slots holding 100000.
	/// </summary>
	public float[] lap1 = new float[9];
	public float[] lap2 = new float[9];
	public float[] lap3 = new float[9];
	public float[] lap4 = new float[9];
	public float[] lap5 = new float[9];
	public float[] lap6 = new float[9];
	public float[] lap7 = new float[9];
	public float[] lap8 = new float[9];
	public float[] lap9 = new float[9];
	public float[] lap10 = new float[9];
	/// <summary>
	/// Latest distance per carId for each lap, written by RegisterMePlz and kept until overwritten.
	/// </summary>
	private float[] pl1 = new float[40];
	private float[] pl2 = new float[40];
	private float[] pl3 = new float[40];
	private float[] pl4 = new float[40];
	private float[] pl5 = new float[40];
	private float[] pl6 = new float[40];
	private float[] pl7 = new float[40];
	private float[] pl8 = new float[40];
	private float[] pl9 = new float[40];
	private float[] pl10 = new float[40];
	/// <summary>
	/// True for each carId found by InitPlayers; SortMeUp copies only these cars into the lap
	/// tables.
	/// </summary>
	private bool[]  carPresent = new bool[40];
	/// <summary>
	/// Set once a car has passed this checkpoint on a given lap, so entering the trigger again on
	/// the same lap adds no second count.
	/// </summary>
	private bool[] al1 = new bool[40];
	private bool[] al2 = new bool[40];
	private bool[] al3 = new bool[40];
	private bool[] al4 = new bool[40];
	private bool[] al5 = new bool[40];
	private bool[] al6 = new bool[40];
	private bool[] al7 = new bool[40];
	private bool[] al8 = new bool[40];
	private bool[] al9 = new bool[40];
	private bool[] al10 = new bool[40];
	/// <summary>
	/// Number of checkpoints a car must have passed before crossing the start line completes a lap.
	/// </summary>
	public int waypointLength = 14;
	public bool isStart;
	private Kart player;
	private AudioSource audioSrc;
	private GM gm;
	private CoreGUI crg;
	private int counter;
	private Waypoint nextWaypointz;
			 
	/// <summary>
	/// When isVIP is false the component starts disabled, and Unity then holds back Start until it
	/// is enabled.
	/// </summary>
	public void Awake ()
	{
		if(!isVIP){
			enabled = false;
		}
	}
	
	public void Start ()
	{
		// All checkpoints share one AudioSource on a GameObject named AS, which the first Start to
		// run creates.
		if(!GameObject.Find("AS")){
			var audioHolder = new GameObject("AS");
			audioHolder.AddComponent(typeof(AudioSource));
			audioSrc = audioHolder.audio;
		}else{
			audioSrc = GameObject.Find("AS").audio;
		}
		crg = (CoreGUI) FindObjectOfType(typeof(CoreGUI));
		gm = (GM) FindObjectOfType(typeof(GM));
		StartCoroutine(InitPlayers());
		// next must carry a Waypoint, because it is handed to karts as their following checkpoint.
		nextWaypointz = (Waypoint) next.GetComponent(typeof(Waypoint));
	}
	
	public IEnumerator InitPlayers (){
		// Waits half a second so that karts spawned at scene start exist before the lookup; until
		// then carPresent is all false and SortMeUp copies no distances.
		yield return new WaitForSeconds (0.5f);
		player = (Kart) FindObjectOfType(typeof(Kart));
		karts = (UnityScript.Lang.Array)(System.Array)FindObjectsOfType(typeof(AIKart));
		karts.Add(player);
		enteringStatus = new bool[karts.length];
		for(var i = 0; i < karts.length; i++){
			// Each entry is cast to its own type, Kart or AIKart, to read its carId.
			carPresent[karts[i] is Kart ? ((Kart) karts[i]).carId : ((AIKart) karts[i]).carId] = true;
		}
	}

	/// <summary>
	/// A lap outside 1..10 is ignored, and id must be below 40.
	/// </summary>
	public void RegisterMePlz ( int lap, int id, float distance  ){
		if(lap == 1){
			pl1[id] = distance;
		}
		if(lap == 2){
			pl2[id] = distance;
		}
		if(lap == 3){
			pl3[id] = distance;
		}
		if(lap == 4){
			pl4[id] = distance;
		}
		if(lap == 5){
			pl5[id] = distance;
		}
		if(lap == 6){
			pl6[id] = distance;
		}
		if(lap == 7){
			pl7[id] = distance;
		}
		if(lap == 8){
			pl8[id] = distance;
		}
		if(lap == 9){
			pl9[id] = distance;
		}
		if(lap == 10){
			pl10[id] = distance;
		}
	}
	public void SortMeUp ( int lap  ){
		if(lap == 1){
			var laps1 = 0;
			for(var l1 = 0; l1 < carPresent.Length; l1++){
				if(carPresent[l1]){
					laps1 = laps1+1;
					// Present cars fill slots 1, 2, 3 and so on in carId order, leaving slot 0
					// outside the sort.
					lap1[laps1] = pl1[l1];
				}
			}
			var j=0; 
			// Zeros, meaning unfilled slots and slot 0, become 100000 so they sort after any real
			// distance. Example: ids 0 and 3 at 12.5 and 7.0 give [0, 12.5, 7.0, 0, ...], which
			// becomes [100000, 7.0, 12.5, 100000, ...] once slots 1..8 are sorted.
			foreach (var dz in lap1){ if(dz==0){lap1[j]=100000;} j++; }
			// Sorts only indices 1 through 8, ascending.
			System.Array.Sort(lap1, 1, 8);
		}
		if(lap == 2){
			var laps2 = 0;
			for(var l2 = 0; l2 < carPresent.Length; l2++){
				if(carPresent[l2]){
					laps2 = laps2+1;
					lap2[laps2] = pl2[l2];
				}
			}
			var k=0; 
			foreach (var dy in lap2){ if(dy==0){lap2[k]=100000;} k++; }
			System.Array.Sort(lap2, 1, 8);			
		}
		if(lap == 3){
			var laps3 = 0;
			for(var l3 = 0; l3 < carPresent.Length; l3++){
				if(carPresent[l3]){
					laps3 = laps3+1;
					lap3[laps3] = pl3[l3];
				}
			}
			var l=0; 
			foreach (var dx in lap3){ if(dx==0){lap3[l]=100000;} l++; }
			System.Array.Sort(lap3, 1, 8);
		}
		if(lap == 4){
			var laps4 = 0;
			for(var l4 = 0; l4 < carPresent.Length; l4++){
				if(carPresent[l4]){
					laps4 = laps4+1;
					lap4[laps4] = pl4[l4];
				}
			}
			var m=0; 
			foreach (var dw in lap4){ if(dw==0){lap4[m]=100000;} m++; }
			System.Array.Sort(lap4, 1, 8);
		}
		if(lap == 5){
			var laps5 = 0;
			for(var l5 = 0; l5 < carPresent.Length; l5++){
				if(carPresent[l5]){
					laps5 = laps5+1;
					lap5[laps5] = pl5[l5];
				}
			}
			var n=0; 
			foreach (var dv in lap5){ if(dv==0){lap5[n]=100000;} n++; }
			System.Array.Sort(lap5, 1, 8);
		}
		if(lap == 6){
			var laps6 = 0;
			for(var l6 = 0; l6 < carPresent.Length; l6++){
				if(carPresent[l6]){
					laps6 = laps6+1;
					lap6[laps6] = pl6[l6];
				}
			}
			var o=0; 
			foreach (var du in lap6){ if(du==0){lap6[o]=100000;} o++; }
			System.Array.Sort(lap6, 1, 8);
		}
		if(lap == 7){
			var laps7 = 0;
			for(var l7 = 0; l7 < carPresent.Length; l7++){
				if(carPresent[l7]){
					laps7 = laps7+1;
					lap7[laps7] = pl7[l7];
				}
			}
			var p=0; 
			foreach (var dt in lap7){ if(dt==0){lap7[p]=100000;} p++; }
			System.Array.Sort(lap7, 1, 8);
		}
		if(lap == 8){
			var laps8 = 0;
			for(var l8 = 0; l8 < carPresent.Length; l8++){
				if(carPresent[l8]){
					laps8 = laps8+1;
					lap8[laps8] = pl8[l8];
				}
			}
			var q=0; 
			foreach (var ds in lap8){ if(ds==0){lap8[q]=100000;} q++; }
			System.Array.Sort(lap8, 1, 8);
		}
		if(lap == 9){
			var laps9 = 0;
			for(var l9 = 0; l9 < carPresent.Length; l9++){
				if(carPresent[l9]){
					laps9 = laps9+1;
					lap9[laps9] = pl9[l9];
				}
			}
			var r=0; 
			foreach (var dr in lap9){ if(dr==0){lap9[r]=100000;} r++; }
			System.Array.Sort(lap9, 1, 8);
		}
		if(lap == 10){
			var laps10 = 0;
			for(var l10 = 0; l10 < carPresent.Length; l10++){
				if(carPresent[l10]){
					laps10 = laps10+1;
					lap10[laps10] = pl10[l10];
				}
			}
			var s=0; 
			foreach (var dq in lap10){ if(dq==0){lap10[s]=100000;} s++; }
			System.Array.Sort(lap10, 1, 8);
		}
	}

	public void OnTriggerEnter ( Collider col  )
	{
		if(col.gameObject.tag == "Opponent"){
			// The AIKart is read from the root of the colliding object's hierarchy.
			var ai = (AIKart) col.transform.root.GetComponent(typeof(AIKart));
			// The AI kart is handed its next target on every entry, including repeated ones.
			ai.GotNewWaypoint(next, next.rotation, nextWaypointz, this);
			if(isJumpTrack){
				StartCoroutine(SetJump(ai));
			}
			if(isStart){
				// A lap counts only after the kart has passed at least waypointLength checkpoints;
				// before that, crossing the start line does nothing beyond the handover above.
				if(ai.currentWaypoint >= waypointLength){
					// Fires as a car begins the last lap: with lapCount 3, an AI crossing at the
					// end of lap 2 starts FinalLap and then moves to lap 3.
					if(ai.currentLap == gm.lapCount-1 && !gm.isFinalLap){
						StartCoroutine(gm.FinalLap());
					}
					ai.currentWaypoint = 0;
					ai.currentLap = ai.currentLap+1;
					// At the start line the stored position and rotation come from next rather
					// than from this trigger, and the kart keeps its own height.
					ai.currentPosition = new Vector3(next.position.x, ai.transform.position.y, next.position.z);
					ai.currentRotation = next.rotation;					
				} 		
			} else {
				// Counts this checkpoint once per car per lap; from lap 11 on, AlreadyEntered is
				// always false, so every entry counts.
				if(!AlreadyEntered(ai.carId, ai.currentLap)){
					RegisterMe(ai.carId, ai.currentLap);
					ai.currentWaypoint = ai.currentWaypoint+1;
					ai.currentPosition = new Vector3(transform.position.x, ai.transform.position.y, transform.position.z);
					ai.currentRotation = transform.rotation;		
				}
			}
		}
		if(col.gameObject.tag == "Player"){
			// The player's target advances only when the player hits the checkpoint it expects, so
			// reaching triggers out of order does not skip ahead.
			if(player.nextWaypoint == this){
				player.currentPosition = new Vector3(transform.position.x, player.transform.position.y, transform.position.z);
				player.currentRotation = transform.rotation;
				player.GotNewWaypoint(nextWaypointz);
			}
			if(isJumpTrack){
				StartCoroutine(SetJump(player));
			}
			if(isStart){
				if(player.currentWaypoint >= waypointLength){
					// Passes true when the player reaches the last lap while isFinalLap is still
					// false, and false when the final lap is already on.
					if(player.currentLap == gm.lapCount-1 && !gm.isFinalLap){
						StartCoroutine(gm.FinalLapPlayer(true));
					}
					if(player.currentLap == gm.lapCount-1 && gm.isFinalLap){
						StartCoroutine(gm.FinalLapPlayer(false));
					}
					// The time is recorded against the lap just finished, before currentLap is
					// incremented, and sfx must hold at least one clip.
					gm.RegisterMyTime(gm.timer, player.currentLap);
					audioSrc.PlayOneShot(sfx[0]);
					player.currentWaypoint = 0;
					player.currentLap = player.currentLap+1;
					// After the increment, currentLap-2 is the zero-based index of the lap just
					// finished, so finishing lap 1 sets lapPassed[0].
					if(isTimeTrial)
						crg.lapPassed[player.currentLap-2] = true;
				} 		
			} else {
				// In time trial the checkpoint counts on every entry, without the per-lap check,
				// and RegisterMe is not called.
				if(!AlreadyEntered(player.carId, player.currentLap)  && !isTimeTrial){
					player.currentWaypoint = player.currentWaypoint+1;
					RegisterMe(player.carId, player.currentLap);
				}
				if(isTimeTrial){
					player.currentWaypoint = player.currentWaypoint+1;
				}
			}
		}	
	} 
	 
	public void RegisterMe ( int id, int lap  ){
		if(lap == 1){
			al1[id] = true;
		}
		if(lap == 2){
			al2[id] = true;
		}
		if(lap == 3){
			al3[id] = true;
		}
		if(lap == 4){
			al4[id] = true;
		}
		if(lap == 5){
			al5[id] = true;
		}
		if(lap == 6){
			al6[id] = true;
		}
		if(lap == 7){
			al7[id] = true;
		}
		if(lap == 8){
			al8[id] = true;
		}
		if(lap == 9){
			al9[id] = true;
		}
		if(lap == 10){
			al10[id] = true;
		}

	}
	
	/// <summary>
	/// Returns false for any lap outside 1..10.
	/// </summary>
	public bool AlreadyEntered ( int id, int lap  ){
		return (  lap == 1 ? al1[id] : lap == 2 ? al2[id] : lap == 3 ? al3[id] : lap == 4 ? al4[id] : lap == 5 ? al5[id] : lap == 6 ? al6[id] : lap == 7 ? al7[id] : lap == 8 ? al8[id] : lap == 9 ? al9[id] : lap == 10 ? al10[id]  : false ) != false;
	}

	/// <summary>
	/// Sets the Animator bool Win for five seconds, so the kart needs an Animator component; the
	/// Kart overload below does the same.
	/// </summary>
	public IEnumerator SetJump ( AIKart ai  ){
		((Animator) ai.GetComponent(typeof(Animator))).SetBool("Win", true);
		yield return new WaitForSeconds (5.0f);
		((Animator) ai.GetComponent(typeof(Animator))).SetBool("Win", false);
	}

	public IEnumerator SetJump ( Kart ply  ){
		((Animator) ply.GetComponent(typeof(Animator))).SetBool("Win", true);
		yield return new WaitForSeconds (5.0f);
		((Animator) ply.GetComponent(typeof(Animator))).SetBool("Win", false);
	}

	public void ClearWaypointData (){
	}	

	/// <summary>
	/// Needs a BoxCollider and a next transform, and draws the trigger volume and a line to the
	/// next checkpoint in the editor.
	/// </summary>
	public void OnDrawGizmos (){
		var boxGizmo = ((BoxCollider) gameObject.GetComponent(typeof(BoxCollider))).size;
		Gizmos.color = gizmoColor;
		Gizmos.DrawWireCube(transform.position, boxGizmo);
		Gizmos.DrawLine(transform.position, next.position);
	}
}
