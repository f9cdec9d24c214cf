/*
 * Holds five row transforms that Manager.GetEnemySocket hands out to other code.
 */
using UnityEngine;

public class EnemySocket : MonoBehaviour {


	public Transform Row0;
	public Transform Row1;
	public Transform Row2;
	public Transform Row3;
	public Transform Row4;


}
