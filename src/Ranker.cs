/*
 * Computes each kart's race position every frame from its straight-line distance to the checkpoint
 * it is heading for. Update writes that distance into the checkpoint's table for the current lap
 * and asks the checkpoint to sort the table. It then takes the index where its own distance ends
 * up as the new rank. The rank is pushed to the kart, and for the top four to the GUI, before it
 * is recomputed, so both always show the previous frame's value. Start must have cached the kart
 * component that matches isPlayer, or Update has nothing to read.
 */
using UnityEngine;
[System.Serializable]
[AddComponentMenu("CORE/Ranker")]
public class Ranker : MonoBehaviour
{
	/// <summary>
	/// Kept within 1..8 and set to the index of this kart's distance in the sorted lap table, where
	/// slot 0 never takes part in the sort.
	/// </summary>
	public int currentRank = 1;
	public int currentLap = 1;
	public bool isPlayer;
	/// <summary>
	/// Recomputed every frame and matched by exact equality against the sorted table, which works
	/// because the table holds the very value registered here.
	/// </summary>
	public float distanceToWaypoint;
	private Kart player;
	private AIKart aiCar;
	private GM gm;
	private CoreGUI crg;
	/// <summary>
	/// Only one of player or aiCar is set, chosen by isPlayer, and the other stays null and is
	/// never read; crg stays null when the scene has no CoreGUI.
	/// </summary>
	public void Start ()
	{
		if (isPlayer){
			player = (Kart) GetComponent(typeof(Kart));
		}else{
			aiCar = (AIKart) GetComponent(typeof(AIKart));
		}
		gm = (GM) FindObjectOfType(typeof(GM));
		if(FindObjectOfType(typeof(CoreGUI))){
			crg = (CoreGUI) FindObjectOfType(typeof(CoreGUI));
		}
	}
	public void Update ()
	{
		// Clamping runs before the value is published, so a rank outside 1..8 left from the
		// previous frame never reaches the kart or the GUI.
		if(currentRank >= 8){
			currentRank = 8;
		}
		if(currentRank <= 1){
			currentRank = 1;
		}
		if(isPlayer){
			player.currentRank = currentRank;
			currentLap = player.currentLap;
			distanceToWaypoint = Vector3.Distance(transform.position, player.nextWaypoint.transform.position);
			// Registering must come before SortMeUp, because the sort reads the per-lap distances
			// RegisterMePlz stores; in the other order this kart would be ranked by last frame's
			// distance.
			player.nextWaypoint.RegisterMePlz(currentLap, player.carId, distanceToWaypoint);
			// Only ranks 1 to 4 are sent to the GUI.
			if(crg && currentRank <= 4){
				crg.UpdateRankData(player.carId, currentRank);
			}
			player.nextWaypoint.SortMeUp(currentLap);
			// Only laps 1..10 have tables, so on any other lap none of these blocks runs and
			// currentRank keeps its last value. Example: sorted lap1 = [100000, 7.0, 12.5, 100000,
			// ...] with this kart at 12.5 gives currentRank 2. If two karts share a distance, the
			// later index wins.
			if(currentLap == 1){
				for(var i = 0; i < player.nextWaypoint.lap1.Length; i++){
					if(distanceToWaypoint == player.nextWaypoint.lap1[i]){
						currentRank = i;
					}
				}
			}
			if(currentLap == 2){
				for(var j = 0; j < player.nextWaypoint.lap2.Length; j++){
					if(distanceToWaypoint == player.nextWaypoint.lap2[j]){
						currentRank = j;
					}
				}				
			}
			if(currentLap == 3){
				for(var k = 0; k < player.nextWaypoint.lap3.Length; k++){
					if(distanceToWaypoint == player.nextWaypoint.lap3[k]){
						currentRank = k;
					}
				}	
			}
			if(currentLap == 4){
				for(var l = 0; l < player.nextWaypoint.lap4.Length; l++){
					if(distanceToWaypoint == player.nextWaypoint.lap4[l]){
						currentRank = l;
					}
				}	
			}			
			if(currentLap == 5){
				for(var m = 0; m < player.nextWaypoint.lap5.Length; m++){
					if(distanceToWaypoint == player.nextWaypoint.lap5[m]){
						currentRank = m;
					}
				}	
			}
			if(currentLap == 6){
				for(var n = 0; n < player.nextWaypoint.lap6.Length; n++){
					if(distanceToWaypoint == player.nextWaypoint.lap6[n]){
						currentRank = n;
					}
				}	
			}			
			if(currentLap == 7){
				for(var o = 0; o < player.nextWaypoint.lap7.Length; o++){
					if(distanceToWaypoint == player.nextWaypoint.lap7[o]){
						currentRank = o;
					}
				}	
			}
			if(currentLap == 8){
				for(var p = 0; p < player.nextWaypoint.lap8.Length; p++){
					if(distanceToWaypoint == player.nextWaypoint.lap8[p]){
						currentRank = p;
					}
				}	
			}			
			if(currentLap == 9){
				for(var q = 0; q < player.nextWaypoint.lap9.Length; q++){
					if(distanceToWaypoint == player.nextWaypoint.lap9[q]){
						currentRank = q;
					}
				}	
			}
			if(currentLap == 10){
				for(var r = 0; r < player.nextWaypoint.lap10.Length; r++){
					if(distanceToWaypoint == player.nextWaypoint.lap10[r]){
						currentRank = r;
					}
				}	
			}			
		}else{
			// Same steps as the player branch, except that the distance is measured to the AI
			// kart's waypointContainer instead of a nextWaypoint.
			aiCar.currentRank = currentRank;
			currentLap = aiCar.currentLap;
			distanceToWaypoint = Vector3.Distance(transform.position, aiCar.waypointContainer.transform.position);
			aiCar.waypointContainer.RegisterMePlz(currentLap, aiCar.carId, distanceToWaypoint);
			if(crg && currentRank <= 4){
				crg.UpdateRankData(aiCar.carId, currentRank);
			}
			aiCar.waypointContainer.SortMeUp(currentLap);
			if(currentLap == 1){
				for(var s = 0; s < aiCar.waypointContainer.lap1.Length; s++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap1[s]){
						currentRank = s;
					}
				}
			}
			if(currentLap == 2){
				for(var t = 0; t < aiCar.waypointContainer.lap2.Length; t++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap2[t]){
						currentRank = t;
					}
				}				
			}
			if(currentLap == 3){
				for(var u = 0; u < aiCar.waypointContainer.lap3.Length; u++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap3[u]){
						currentRank = u;
					}
				}	
			}
			if(currentLap == 4){
				for(var v = 0; v < aiCar.waypointContainer.lap4.Length; v++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap4[v]){
						currentRank = v;
					}
				}	
			}			
			if(currentLap == 5){
				for(var w = 0; w < aiCar.waypointContainer.lap5.Length; w++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap5[w]){
						currentRank = w;
					}
				}	
			}
			if(currentLap == 6){
				for(var x = 0; x < aiCar.waypointContainer.lap6.Length; x++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap6[x]){
						currentRank = x;
					}
				}	
			}			
			if(currentLap == 7){
				for(var y = 0; y < aiCar.waypointContainer.lap7.Length; y++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap7[y]){
						currentRank = y;
					}
				}	
			}
			if(currentLap == 8){
				for(var z = 0; z < aiCar.waypointContainer.lap8.Length; z++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap8[z]){
						currentRank = z;
					}
				}	
			}			
			if(currentLap == 9){
				for(var aa = 0; aa < aiCar.waypointContainer.lap9.Length; aa++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap9[aa]){
						currentRank = aa;
					}
				}	
			}
			if(currentLap == 10){
				for(var ba = 0; ba < aiCar.waypointContainer.lap10.Length; ba++){
					if(distanceToWaypoint == aiCar.waypointContainer.lap10[ba]){
						currentRank = ba;
					}
				}	
			}			
		}
	}
}
