using UnityEngine;

public class WrapFLow : MonoBehaviour {

	private const float RANDOM_MIN_MARGIN = .5f;
	private const float RANDOM_MAX_MARGIN = .5f;

	public Rect WrapZone;
	public Vector2 FlowSpeed;
	public bool randomXAtStart;
	public bool randomYAtStart;

	// Use this for initialization
	void Awake () {
		Vector3 pos;

		//Randomizar posicion X
		pos = transform.position;
		pos.z = transform.position.z;

		//Randomizar posicion X a partir de la mitad de la pantalla
		if(randomXAtStart){
			// With xMin -10 and xMax 10 this picks x in (-5, 5). The same formula is used for y.
			pos.x = Random.Range(WrapZone.xMin+WrapZone.xMax*.5f, WrapZone.xMax*.5f);
		}else{
			pos.x = transform.position.x;
		}

		//Randomizar posicion Y en pantalla
		if(randomYAtStart){
			pos.y = Random.Range(WrapZone.yMin+WrapZone.yMax*.5f, WrapZone.yMax*.5f);
		}else{
			pos.y = transform.position.y;
		}

		transform.position = pos;
	}
	
	// Update is called once per frame
	void Update () {
		//Se mueve continuamente
		transform.Translate(FlowSpeed.x*Time.deltaTime, FlowSpeed.y*Time.deltaTime, 0);

		Vector3 pos = transform.position;
		pos.z = transform.position.z;

		//Accion en caso de atravesar los limites
		
		if(transform.position.x >=  WrapZone.xMax)
			pos.x = WrapZone.xMin;
		if(transform.position.x <=  WrapZone.xMin)
			pos.x = WrapZone.xMax;
		if(transform.position.y >=  WrapZone.yMax)
			pos.y = WrapZone.yMin;
		if(transform.position.y <=  WrapZone.yMin)
			pos.y = WrapZone.yMax;

		transform.position = pos;
	}
}
