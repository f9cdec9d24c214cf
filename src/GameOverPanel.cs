using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manager.GameOver shows it right after CheckRecord, so the record it reads is already updated.
/// </summary>
public class GameOverPanel : MonoBehaviour {

	public Text score;
	public Text record;

	void OnEnable(){
		score.text = Singleton<Manager>.Instance.GetScore().ToString();
		record.text = PlayerPrefs.GetInt("RecordScore").ToString();
	}
}
