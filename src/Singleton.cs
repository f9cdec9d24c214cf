using UnityEngine;

/// <summary>
/// Instance finds the live T when it holds none or a destroyed one. The first instance is kept
/// across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance{
		get{
			if(instance == null)
				instance = FindObjectOfType<T>();
			return instance;
		}
	}

	void Awake(){
		if(Instance == this)
			DontDestroyOnLoad(gameObject);
	}
}
