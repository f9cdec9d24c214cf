/*
 * Marks a wall object with one boolean flag named side.
 */
using UnityEngine;

public class Wall : MonoBehaviour {

	public bool side;

}
