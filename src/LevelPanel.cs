/*
 * Drives a level banner through an Animator "Show" flag. Each ShowLevelPanel increments the
 * counter before writing the text, so after Reset the banner reads "LEVEL 1". Hiding the banner
 * also restores gameplay through Manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour {

	private int 		actualLevel;
	private Animator 	animator;

	public Text level;

	void Awake(){
		animator = GetComponent<Animator>();
	}

	public void NextLevel(){
		actualLevel++;
		level.text = "LEVEL "+actualLevel;
	}

	public void Reset(){
		actualLevel = 0;
	}

	public void HideLevelPanel(){
		Singleton<Manager>.Instance.HideLevelPanel();

		animator.SetBool("Show", false);
	}

	public void ShowLevelPanel(){
		NextLevel();
		animator.SetBool("Show", true);
	}
}
