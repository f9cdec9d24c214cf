/*
 * Forwards sound and music requests to Manager, using either the configured ids or an id passed
 * in.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

	public int soundId;
	public int musicId;

	public void LaunchSound(){

		Singleton<Manager>.Instance.PlaySound(soundId);
	}

	public void LaunchMusic(){
		Singleton<Manager>.Instance.SetMusic(musicId);
	}

	public void LaunchSoundWithoutId(int id){

		Singleton<Manager>.Instance.PlaySound(id);
	}
}
