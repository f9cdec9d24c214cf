using UnityEngine;

/// <summary>
/// Has no behaviour. Manager toggles its GameObject to hide or show the game HUD.
/// </summary>
public class GameElementsSocket : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
