/*
 * Bundles the main scene's panels and controllers and registers itself with Manager on Start.
 * Until then, Manager's getters fall back to searching the scene.
 */
using UnityEngine;

public class MainSceneElements : MonoBehaviour {

	public GameElementsSocket gameElements;
	public GameOverPanel gameOverPanel;
	public GiraldeitorController giraldeitorController;
	public PausePanel pausePanel;
	public LevelPanel levelPanel;
	public EnemySocket enemySocket;
	public HUD_Arrows HUD_Arrows;


	// Use this for initialization
	void Start () {
		Singleton<Manager>.Instance.SetMainSceneElements(this);
	}
}
