/*
 * Holds five GameObject references on the panel that Manager shows during pause.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour {

	public GameObject TgAcc;
	public GameObject TgTouch;
    public GameObject TgArrow;
    public GameObject TgNo;
	public GameObject TgYes;
}
