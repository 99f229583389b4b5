/*
 * The speedometer dial, on the main camera's "Speedo" child. CoreGUI reads dialPos, the dial's
 * place on screen, and GM and CoreGUI switch the component on and off with the HUD.
 */
using UnityEngine;

[System.Serializable]
public class Speedo : MonoBehaviour
{
	public Vector2 dialPos;
}
