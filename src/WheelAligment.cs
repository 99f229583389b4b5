/*
 * Sits on a kart's wheel; GM.Start hands every one the track's skid particle (shuriken) and slip
 * prefab (SlipPrefab).
 */
using UnityEngine;

[System.Serializable]
public class WheelAligment : MonoBehaviour
{
	public GameObject shuriken;
	public GameObject SlipPrefab;
}
