/*
 * Places the object at a position given for a 1280x720 screen, scaled to the real screen and
 * converted to world space 10 units in front of the main camera; optionally scales the object too.
 */
using UnityEngine;

public class ScreenFix : MonoBehaviour {

	private const float REF_X_RES = 1280.0f;
	private const float REF_Y_RES = 720.0f;

	public bool modifyScale;
	public Vector2 referencePosition;

	// Use this for initialization
	void Start () {
		Scale();
	}

	public void Scale(){
		float		escX;
		float		escY;
		Vector2		newPosition;

		// On a 1920x1080 screen both factors are 1.5, so (640, 360) maps to pixel (960, 540).
		escX = Screen.width/REF_X_RES;
		escY = Screen.height/REF_Y_RES;

		newPosition = new Vector2(referencePosition.x*escX, referencePosition.y*escY);

		transform.position = Camera.main.ScreenToWorldPoint(new Vector3(newPosition.x, newPosition.y, 10));

		if(modifyScale){
			transform.localScale = new Vector3(transform.localScale.x*escX, transform.localScale.y*escY, transform.localScale.z);
		}
	}
}
