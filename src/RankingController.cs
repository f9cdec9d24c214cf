/*
 * Wraps Google Play Games leaderboards through Unity's Social API. Start activates the platform,
 * and LogIn authenticates, submits the stored record and opens the leaderboard. Score reports are
 * sent only when signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;


public class RankingController : MonoBehaviour {

	private const string LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER";

	private static Action<bool> jr;

	void Start () {
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	public void LogIn(){
		Social.localUser.Authenticate((bool success) => {
			if(success){
				Debug.Log("Login Sucess");

				AddScoreToLeaderBorad(PlayerPrefs.GetInt("RecordScore"));
				ShowLeaderBoard();
			}else{
				Debug.Log("Login failed");
			}
		});
	}

	public void ShowLeaderBoard(){

		((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI(LEADERBOARD_ID);
	}

	public void AddScoreToLeaderBorad(int score){
		// Calls while signed out are skipped silently, so a record set then is sent only on the
		// next successful LogIn.
		if(Social.localUser.authenticated){
			Social.ReportScore(score, LEADERBOARD_ID, (bool success)=>{
				if(success){
					Debug.Log("Update Score Success");
				}else{
					Debug.Log("Update Score Fail");
				}
			});
		}
	}

	public void OnLogOut(){
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
	}

}
