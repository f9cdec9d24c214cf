using UnityEngine;

/// <summary>
/// Has no behaviour. changeControl keeps its GameObject active only for Arrow control.
/// </summary>
public class HUD_Arrows : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
