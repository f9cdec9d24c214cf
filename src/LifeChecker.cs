/*
 * Each LateUpdate shows the player's life from Manager as full hearts in the leading sockets and
 * empty ones after, so life 2 over 3 sockets gives full, full, empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeChecker: MonoBehaviour {

	public Sprite fullHeart;
	public Sprite emptyHeart;

	public Image[] sockets;

	private int actualLife;



	void LateUpdate(){

		actualLife = Singleton<Manager>.Instance.GetGiraldeitor().life;


		for(int i = 0; i < sockets.Length; i++){
			if(i < actualLife){
				sockets[i].sprite = fullHeart;
			}else{
				sockets[i].sprite = emptyHeart;
			}
		}
	}
}
