/*
 * Holds three sprites that Manager.DisableLaser swaps into the laser button.
 */
using UnityEngine;

public class JoyStickSprites : MonoBehaviour {
	public Sprite left;
	public Sprite rigth;
	public Sprite center;

}
