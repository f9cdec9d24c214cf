/*
 * Central game singleton that loads scenes, plays music and sounds, and keeps score and the stored
 * record. It also runs pause, game over and level transitions, and the laser charge meter. Scene
 * objects are reached through MainSceneElements, which either registers itself or is found lazily
 * by the getters. Loading scene 2 resets score, laser, enemies and level, then starts
 * InitialLevel. The laser slider is animated by self-restarting coroutines: updateSlider eases the
 * shown value toward the charge, resetSlider drains it, and the sliderFill handle lets a new fill
 * or a drain stop the running step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Manager: Singleton<Manager>
{
	/// <summary>
	/// Cast to int, MainMenu (1) doubles as the scene index that GoToMenu loads.
	/// </summary>
	public enum GiraldeitorState{
		Start,
		MainMenu,
		Intro,
		Game,
		Pause,
		GameOver
	}
	/// <summary>
	/// Level number passed to levelManager.LoadLevel whenever scene 2 loads.
	/// </summary>
	public int InitialLevel;

	public EnemyManager enemyManager;	
	[HideInInspector]
	public EnemyFactory enemyFactory;
	[HideInInspector]
	public BulletFactory bulletFactory;
	[HideInInspector]
	public LevelManager levelManager;
	[HideInInspector]
	public RankingController rankingController;

	
	public MainSceneElements mainSceneElements;


	public AudioSource audioSource;
	public AudioClip[]  sounds;
	public AudioClip[]  musics;
	/// <summary>
	/// Starting at -1 means the first SetMusic call never matches and always starts a track.
	/// </summary>
	private int 		actualMusic = -1;

	private int 			actualScore;
	private int 			recordScore;

	private Slider			laserSlider;
	/// <summary>
	/// laserCount is the charge target raised by IncreaseLaser, and laserCountAux is the value
	/// currently shown on the slider, which the coroutines move toward that target.
	/// </summary>
	private float			laserCount;
	private float			laserCountAux;
	/// <summary>
	/// Charge added per IncreaseLaser call while laserCount is still below 1, so the total can end
	/// slightly above 1.
	/// </summary>
	private const float LASER_INCREASE = 0.1f;

	private GiraldeitorState 	actualState;

	public int controlCode;

	[HideInInspector]
	public GameObject joystick;

	private GameObject laserButton;

	/// <summary>
	/// Reused struct, filled field by field in DisableLaser and then assigned to the button.
	/// </summary>
	private SpriteState st;

	/// <summary>
	/// True while resetSlider drains the meter. During that time IncreaseLaser raises the target
	/// without starting a fill, and the drain restarts the fill when it ends.
	/// </summary>
	private bool reset;

	/// <summary>
	/// The pending step of the slider fill chain, so that a new fill or the drain stops it.
	/// </summary>
	private IEnumerator sliderFill;

	/// <summary>
	/// Off-screen position used to park the joystick.
	/// </summary>
	[HideInInspector]
	public Vector3 outScene = new Vector3 (-500, 0, 0);


	void Start(){
		enemyFactory 	= GetComponent<EnemyFactory>();
		bulletFactory 	= GetComponent<BulletFactory>();
		levelManager 	= GetComponent<LevelManager>();

		enemyManager 	= new EnemyManager();

		// Replaces any AudioSource assigned in the inspector before the first SetMusic call.
		audioSource 	= gameObject.AddComponent<AudioSource>();

		rankingController = gameObject.AddComponent<RankingController>();

		laserCount = 0;
		laserCountAux = 0;

		// Returns 0 if no control scheme was ever stored.
		controlCode = PlayerPrefs.GetInt ("PlayerControl");
	}

	void Update(){

		// actualState starts as Start, the enum default, so the first frame loads the menu. Only
		// the Game state advances enemies.
		switch(actualState){
			case GiraldeitorState.Start:
				GoToMenu();
				break;
			case GiraldeitorState.MainMenu:
				break;
			case GiraldeitorState.Game:
				enemyManager.Update();
				break;
		}
	}

	public EnemySocket GetEnemySocket(){
		
		// Lazy lookup for when the scene's MainSceneElements has not registered itself yet.
		if(mainSceneElements == null)
			mainSceneElements = FindObjectOfType<MainSceneElements>();

		return mainSceneElements.enemySocket;
	}
	public GiraldeitorController GetGiraldeitor(){
		
		if(mainSceneElements == null)
			mainSceneElements = FindObjectOfType<MainSceneElements>();
		
		return mainSceneElements.giraldeitorController;
	}


	public void ResetGiraldeitor(){
		GetGiraldeitor().Reset();
	}

	public void GoToMenu(){
		Application.LoadLevel((int)GiraldeitorState.MainMenu);
		SetMusic (0);

		// Leaving the Start state here stops Update from calling GoToMenu on every frame.
		actualState = GiraldeitorState.MainMenu;
	}

	public void GoToGame(){
		// Scene 2 is the game scene; its setup runs in OnLevelWasLoaded once loading finishes.
		Application.LoadLevel(2);
		actualState = GiraldeitorState.Game;
	}

	void OnLevelWasLoaded(int level){
		// Undoes a timeScale of 0 left behind by pause, game over or the level panel.
		Time.timeScale = 1;

		switch(level){
			case 2:
				GetGiraldeitor().SetInvencible(-1);
				joystick = GameObject.Find("JoyStick");
				joystick.transform.position = outScene;
				laserButton = GameObject.Find("Giraldeitor_Laser_Button");
				// The laser starts locked with an empty meter until updateSlider's shown value
				// reaches 1.
				DisableLaser(true);
				actualScore = 0;
				laserCount = 0;
				laserCountAux = 0;
				enemyManager.Reset();
				levelManager.Reset();
				SetMusic(1);
				levelManager.LoadLevel(InitialLevel, 1);
				
				// Reads the stored code again so that changeControl applies it to this scene's
				// joystick and arrows.
				controlCode = PlayerPrefs.GetInt ("PlayerControl");
				changeControl (controlCode);
			break;
		}
	}

	public void AddScore(int score){
		actualScore += score;
	}

	public void ToogleMute(bool mute){

		audioSource.volume = (mute)?0:1;
	}

	public void PlaySound(int sound){
		audioSource.PlayOneShot(sounds[sound]);
	}

	public void SetMusic(int music){
		// Asking for the track already playing does not restart it, so playback keeps its
		// position.
		if(actualMusic == music){
			return;
		}

		audioSource.Stop();
		audioSource.clip = musics[music];
		audioSource.loop = true;
		audioSource.Play();

		actualMusic = music;
	}

	public int GetScore(){
		return actualScore; 
	}

	public void GameOver(){

		// Freezes time and saves a new record, also sent to the leaderboard when signed in, before
		// swapping the game elements for the game-over panel.
		joystick.transform.position = outScene;
		ResetGiraldeitor();
		Time.timeScale = 0;
		CheckRecord();
		mainSceneElements.gameElements.gameObject.SetActive(false);
		mainSceneElements.gameOverPanel.gameObject.SetActive(true);
	}

	public void SetMainSceneElements(MainSceneElements elements){
		mainSceneElements = elements;
	}

	void CheckRecord(){

		int record = PlayerPrefs.GetInt("RecordScore");

		// Only a strictly higher score is stored; a tie leaves PlayerPrefs and the leaderboard
		// untouched.
		if(actualScore > record){
			PlayerPrefs.SetInt("RecordScore", actualScore);
			rankingController.AddScoreToLeaderBorad(actualScore);
		}
	}

	public void Pause(){
		Time.timeScale = 0;
		joystick.SetActive(false);
		mainSceneElements.pausePanel.gameObject.SetActive(true);
	}

	public void ResumePause(){
		joystick.SetActive(true);
		mainSceneElements.pausePanel.gameObject.SetActive(false);
		enemyManager.checkEnemiesInactives();
		// Time resumes last, after the panel is hidden.
		Time.timeScale = 1;
	}

	public LevelPanel GetLevelPanel(){

		if(mainSceneElements == null)
			mainSceneElements = FindObjectOfType<MainSceneElements>();		

		return mainSceneElements.levelPanel;
	}

	public GameElementsSocket GetGameElementsSocket(){
		
		if(mainSceneElements == null)
			mainSceneElements = FindObjectOfType<MainSceneElements>();
		
		return mainSceneElements.gameElements;
	}

	public void ShowLevelPanel(){
		// Freezes play and hides the joystick; the panel's HideLevelPanel calls back into
		// HideLevelPanel here to undo this.
		Time.timeScale = 0;
		joystick.SetActive(false);

		GetGameElementsSocket().gameObject.SetActive(false);
		GetLevelPanel().gameObject.SetActive(true);
		GetLevelPanel().ShowLevelPanel();
	}

	public void HideLevelPanel(){

		GetGameElementsSocket().gameObject.SetActive(true);
		GetLevelPanel().gameObject.SetActive(false);
		joystick.SetActive(true);
		// Resuming parks the joystick off-screen again.
		joystick.transform.position = outScene;
		Time.timeScale = 1;
	}

	public void NextLevel(){
		// Invoke runs on scaled time, so this 2 s delay stalls while timeScale is 0.
		Invoke("ExecNextLevel", 2);
	}

	void ExecNextLevel(){

		// Despawns every live bullet and enemy through TrashMan before the managers advance, so
		// nothing carries over into the next level.
		BulletObject[] bullets = GameObject.FindObjectsOfType<BulletObject>();

		foreach(BulletObject bullet in bullets){

			TrashMan.despawn(bullet.gameObject);
		}

		EnemyObject[] enemies = GameObject.FindObjectsOfType<EnemyObject>();

		foreach(EnemyObject enemy in enemies){
			
			TrashMan.despawn(enemy.gameObject);
		}

		enemyManager.Reset();
		levelManager.NextLevel();
	}

	public float GetLaserCount(){
		return laserCount;
	}

	public void IncreaseLaser(){

		// From 0.95, one call gives 1.05 and later calls add nothing.
		if(laserCount <1)
			laserCount+= LASER_INCREASE;

		// No fill starts during a drain; otherwise any running fill step is stopped so that only
		// one fill chain runs.
		if (!reset) {
			if (sliderFill != null)
				StopCoroutine(sliderFill);
			StartCoroutine (sliderFill = updateSlider());	
		}
	}

	private void DisableLaser(bool choose){
		// true locks the button and shows the left sprite. false unlocks it and shows the rigth
		// sprite, which also becomes the disabled sprite.
		if (choose)
		{
			laserButton.GetComponent<Button>().interactable = false;
			st.disabledSprite = laserButton.GetComponent<JoyStickSprites>().left;
			st.pressedSprite = laserButton.GetComponent<JoyStickSprites>().center;
			st.highlightedSprite = laserButton.GetComponent<JoyStickSprites>().rigth;
			laserButton.GetComponent<Button>().spriteState = st;
			laserButton.GetComponent<Button>().targetGraphic.GetComponent<Image>().sprite = laserButton.GetComponent<JoyStickSprites>().left;
		}
		else
		{
			laserButton.GetComponent<Button>().interactable = true;
            st.disabledSprite = laserButton.GetComponent<JoyStickSprites>().rigth;
            st.pressedSprite = laserButton.GetComponent<JoyStickSprites>().center;
            st.highlightedSprite = laserButton.GetComponent<JoyStickSprites>().rigth;
            laserButton.GetComponent<Button>().spriteState = st;
            laserButton.GetComponent<Button>().targetGraphic.GetComponent<Image>().sprite = laserButton.GetComponent<JoyStickSprites>().rigth;
		}
	}

	public void ResetLaser(){
		// The shown value starts at 1 so resetSlider drains the slider from full, while the target
		// drops to 0.
		laserCountAux = 1;
		laserCount = 0;
		DisableLaser(true);
		if (sliderFill != null)
			StopCoroutine(sliderFill);
		StartCoroutine (resetSlider());
	}

	IEnumerator resetSlider(){

        // Each step waits 0.05 s and removes 0.035, so a full drain takes 29 steps, about 1.45 s.
        yield return new WaitForSeconds(.05f);
        reset = true;
		// The slider is looked up lazily, and only in scene 2.
		if(laserSlider == null && Application.loadedLevel == 2){
			laserSlider = GameObject.Find("Slider").GetComponent<Slider>();
		}
		laserSlider.value = laserCountAux;
		
		laserCountAux-=.035f;
		
		// Each step starts the next one as a new coroutine. At 0 or below, the drain clears reset,
		// snaps to 0 and restarts the fill, which catches up with any charge gained meanwhile.
		if(laserCountAux > 0)
			StartCoroutine(resetSlider());
		else{
			reset = false;
			laserCountAux = 0;
			StartCoroutine(sliderFill = updateSlider());
		}

	}

	IEnumerator updateSlider(){

        yield return new WaitForSeconds(.05f);
        if (laserSlider == null && Application.loadedLevel == 2){
			laserSlider = GameObject.Find("Slider").GetComponent<Slider>();
		}
		// Advances 0.01 per step only while there is charge; a target of 0.3 from 0 takes about 30
		// steps, roughly 1.5 s.
		if(laserCount > 0)
			laserCountAux+=.01f;
		laserSlider.value = laserCountAux;

		if(laserCountAux < laserCount)
			StartCoroutine(sliderFill = updateSlider());

		// Unlocks the laser button once the shown value reaches 1.
		if(laserCountAux >= 1){
			DisableLaser(false);
		}
	}

	public void changeControl(int code){
		
		controlCode = code;
		PlayerPrefs.SetInt("PlayerControl", code);

        // Stores the choice, then shows the arrow HUD only for Arrow. Arrow and Joystick park the
        // joystick off-screen, Accelerometer leaves it in place, and other codes are only stored.
        switch (controlCode)
        {
            case (int)CONTROLCODE.Arrow:
                joystick.transform.position = outScene;
                mainSceneElements.HUD_Arrows.gameObject.SetActive(true);
                break;
            case (int)CONTROLCODE.Joystick:
                joystick.transform.position = outScene;
                mainSceneElements.HUD_Arrows.gameObject.SetActive(false);
                break;
            case (int)CONTROLCODE.Accelerometer:
                mainSceneElements.HUD_Arrows.gameObject.SetActive(false);
                break;

        }
	}
}
