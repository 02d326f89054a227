/*
 * Runs the game across three scenes picked by build index: scene 1 is play, scene 2 shows the
 * how-to slides, and scene 0 is where how_back returns. During play it spawns batches of baskets
 * above the egg, keeps score and lives, and handles the pause, restart and main-menu
 * confirmations. Input is one 3D raycast per mouse release, dispatched by the name of the collider
 * it hits. Egg reports landings through Scored and falls through DeductLives. The high score and
 * the life saver count are kept in PlayerPrefs, so they last between runs.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	
	// count initial levels
	public int levelsRenderNum = 10; // how many levels to spawn
	private int currentScore;
	/// <summary>
	/// Counts the baskets the egg has landed on. Scored compares it with countLevels to decide when
	/// to spawn the next batch.
	/// </summary>
	private int currentLevel;
	public int lives = 3;
	private int sceneNo;

	[HideInInspector]
	public bool isGameover;
	[HideInInspector]
	public bool isGameReady;
	[HideInInspector]
	public bool isPaused;
	[HideInInspector]
	public bool isJump;

	public GameObject[] livesGui;
	public GameObject finishedObjects;
	public GameObject[] highScoreText;
	public GameObject[] lifeSaverText;
	public GameObject[] scoreAchieved;
	public AnimationClip[] levelEasyAnim;
	public AnimationClip[] levelNormalAnim;
	public AnimationClip[] levelHardAnim;
	public AnimationClip[] levelInsaneAnim;
	public GameObject level;
	public GameObject resume;
	public GameObject egg;
	public AnimationClip firstLevelAnim;
	public GameObject homeButton;
	public GameObject restartButton;
	/// <summary>
	/// Difficulty runs from 1 to 4 and picks GetLevel's points and animation set. Scored raises it
	/// once per batch and stops at 4.
	/// </summary>
	private int levelMode = 1;
	public int easyPoints = 0;
	public int normalPoints = 0;
	public int hardPoints = 0;
	public int insanePoints = 0;
	private AudioSource audioBackground; // default audio
	private GameObject gameoverGui;
	
	private float gameReadyTimer; // game ready
	private float resumeTimer; // resume
	private float shareTimer; // share social
	
	private bool isResume;
	private bool isShare;

	/// <summary>
	/// These are thresholds for AddBonusLife and AddLifeSaver. After every batch, RenderLevels
	/// lowers each one by its deduct value, so bonuses get rarer. With the defaults, the bonus life
	/// chance goes 50, 40, 30, 20, 10, 0, and the life saver chance goes 10, 8, 6, 4, 2, 0.
	/// </summary>
	public int bonusLifeChance = 50; // 0 no more
	public int bonusLifeDeductChance = 10;
	public int bonusLifeSaverDeductChance = 2;
	public int lifeSaverBonusChance = 10;

	private System.Collections.ArrayList testArray;
	private int[] test;

	public GameObject lifeSaverSave;
	public GameObject confirmRestart;
	public GameObject confirmGotoMainMenu; // go back to Main Menu
	public GameObject howPrev;
	public GameObject howNext;
	public GameObject guiText1;
	/// <summary>
	/// Total baskets spawned so far. Each new batch starts at this index, so batches stack without
	/// gaps.
	/// </summary>
	public int countLevels = 0;
	private bool confirmRestartStatus = false; // confirm restart
	private bool confirmGotoMainMenuStatus = false; // confirm Go back to Main Menu

	private Vector3 pointPosition;
	private RaycastHit hit;
	private bool isTouched = false;
	private Egg eggScript;
	private int howSlide = 0;

	void Awake () {
		
		sceneNo = Application.loadedLevel;
		
		AudioSource[] audios = gameObject.GetComponents<AudioSource>();
		
		//Only in Play
		if(sceneNo == 1){

			// egg must be assigned in the play scene, because RenderLevels below needs eggScript
			// to hand the first basket to the egg.
			eggScript = egg.GetComponent<Egg>();
		
			PrintLives();
			
			gameoverGui = GameObject.Find("gameover");
			// The panel is looked up while still active, since GameObject.Find does not return
			// inactive objects. It then stays hidden until GameOver.
			gameoverGui.SetActive(false);
			finishedObjects.SetActive(false);
		
			RenderLevels(levelsRenderNum);
		
		}
		
		// The first AudioSource on this object is the background track, and Start plays it in
		// every scene.
		audioBackground = audios[0];
	
	}
	
	void Start () {
		
		// audio
		audioBackground.Play();
		
		//Happens in both Main & Play
		if(sceneNo == 0 || sceneNo == 1){
			
			PrintHighScore ();
			
			PrintLifeSaver ();
		}
		
		//Only in Play
		if(sceneNo == 1){

			HideHomeAndRestart();
			
			// hide multiple gui
			lifeSaverSave.SetActive(false);
			confirmRestart.SetActive(false);
			confirmGotoMainMenu.SetActive(false);
		}

		//Only in How
		if(sceneNo == 2){
		
			howPrev.SetActive(false);
			
		}

	}

	void Update () {

		// Egg.Update does nothing until isGameReady is set, so play input waits for the first half
		// second.
		if((sceneNo == 1) && (!isGameReady)){
			gameReadyTimer += Time.deltaTime;
			if(gameReadyTimer > 0.5f){
				isGameReady = true;
			}
		}

		// ClickResume restores timeScale at once, but isPaused, which Egg checks before jumping,
		// stays true until 0.5 s of frame time has passed. Only then is the resume panel hidden.
		if(isResume){
			resumeTimer += Time.deltaTime;
			if(resumeTimer > 0.5f){
				resume.SetActive(false);
				isPaused = false;
				resumeTimer = 0;
				isResume = false;
			}
		}
		
		if(isShare){
			shareTimer++;
			if(Time.deltaTime * shareTimer > 3f){
				isShare = false;
			}
		}

		// get the touch position //
		
		if (Input.GetMouseButtonUp(0)) {
			// The release position is handled later in this same frame, and isTouched is cleared
			// after one raycast.
			pointPosition = Input.mousePosition;
			isTouched = true;
		}

		if(isTouched){

			Ray worldPoint = Camera.main.ScreenPointToRay(pointPosition);
		
			// This uses 3D Physics, so buttons need 3D colliders, and it reaches 100 units from
			// the camera.
			if (Physics.Raycast(worldPoint, out hit, 100f)) {

				switch(hit.collider.name) {
					// Start playing
					case "play" :
					ClickPlay();
					break;

					// Back to the main menu
					case "home" :
					ClickHome();
					break;

					// Restart Game
					case "restart" :
					ClickRestart();
					break;

					// Pause Game
					case "pause" :
					ClickPause();
					break;

					// Resume Game
					case "resume" :
					ClickResume();
					break;

					// Life Saver : Save 1 State
					case "lifesaver_save" :
					ClickLifeSave();
					break;

					// Confirm restart - yes
					case "restart_yes" :
					ClickRestartConfirm(true);
					break;

					// Confirm restart - no
					case "restart_no" :
					ClickRestartConfirm(false);
					break;

					// Confirm go to main menu - yes
					case "goto_main_menu_yes" :
					ClickGotoMainMenuConfirm(true);
					break;

					// Confirm go to main menu - no
					case "goto_main_menu_no" :
					ClickGotoMainMenuConfirm(false);
					break;

					// Jump button
					case "launch_button" :
					// A jump is queued only when the egg is resting and no jump is already
					// pending.
					if((!eggScript.jumping)&&(eggScript.isGrounded)){
						eggScript.jumping = true;
					}
					break;

					// How to play screen
					case "how" :
					Application.LoadLevel(2);
					break;

					// How to play screen --> back
					case "how_back" :
					Application.LoadLevel(0);
					break;

					case "how_prev_button" :
					moveHowCamera("prev");
					break;

					case "how_next_button" :
					moveHowCamera("next");
					break;
				}
		
			}

			isTouched = false;
		}
	}
	
	/// <summary>
	/// Egg calls this once for each landing on a new basket. If both bonus flags are set, the bonus
	/// life takes priority over the life saver.
	/// </summary>
	public void Scored (int points, bool bonusLife, bool bonusLifeSaver) {

		// check if the new basket has a bonus

		if(bonusLife){

			lives++;
			PrintLives();

		} else if (bonusLifeSaver) {
			
			SetLifeSaver("add", 1);

		}

		currentLevel++;
		currentScore += points;
		
        scoreAchieved[0].GetComponent<TextMesh>().text = currentScore.ToString();
        scoreAchieved[1].GetComponent<TextMesh>().text = currentScore.ToString();

		// check if it is high score
		if(currentScore > PlayerPrefs.GetInt("High Score")){
			SetHighScore(currentScore);
			PrintHighScore();
		}

		// max 4 is insane
		if(currentLevel == countLevels - 1) {

			if(levelMode < 4){
				levelMode++;
			}

			RenderLevels(levelsRenderNum);
		}
		
	}
	
	void PrintLives () {
		livesGui[0].GetComponent<TextMesh>().text = lives.ToString();
		livesGui[1].GetComponent<TextMesh>().text = lives.ToString();
	}

	
	public void DeductLives () {
		// Egg calls this on every fall. Lives only drop by one here, so the exact test for 0 is
		// reached.
		lives--;
		
		if(lives == 0) {
			// game over
			GameOver();
			
			RenderLifeSaver();
		}
		
		PrintLives();
	}
	
	
	public void AddLives () {
		lives++;
	}

	// there is no score at the beginning; create it
	public void PrintHighScore () {
		
		// Stores 0 on the first run, so Scored always compares against a saved value.
		if(!PlayerPrefs.HasKey("High Score")){
			PlayerPrefs.SetInt("High Score", 0);
		}

		string highScore = PlayerPrefs.GetInt("High Score").ToString();
		highScoreText[0].GetComponent<TextMesh>().text = highScore;
		highScoreText[1].GetComponent<TextMesh>().text = highScore;
	}

	// there is no life saver at the beginning; create it
	public void PrintLifeSaver () {
	
		if(!PlayerPrefs.HasKey("Life Saver")){
			PlayerPrefs.SetInt("Life Saver", 0);
		}
		
		string lifeSaver = PlayerPrefs.GetInt("Life Saver").ToString();
		lifeSaverText[0].GetComponent<TextMesh>().text = lifeSaver;
		lifeSaverText[1].GetComponent<TextMesh>().text = lifeSaver;
	}

	// life saver - add - minus - set the fixed num
	public void SetLifeSaver (string operation, int number) {

		// add always adds 1 and minus removes 1 but never goes below 0; both ignore number, and
		// only fix stores it. Any other operation writes nothing but still refreshes the text.
		int lifeSaver = PlayerPrefs.GetInt("Life Saver");
		int newLifeSaver = 0;

		switch(operation) {
		
			case "add":
			
			newLifeSaver = lifeSaver + 1;
			
			PlayerPrefs.SetInt("Life Saver", newLifeSaver);
			break;

			case "minus":

			if(lifeSaver > 0){
				newLifeSaver = lifeSaver - 1;
			
				PlayerPrefs.SetInt("Life Saver", newLifeSaver);
			}

			break;

			case "fix":

			PlayerPrefs.SetInt("Life Saver", number);
			break;

		}

		PrintLifeSaver();
	}

	void RenderLifeSaver () {
		if(PlayerPrefs.GetInt("Life Saver") > 0){
			lifeSaverSave.SetActive(true);
		} else {
			lifeSaverSave.SetActive(false);
		}
	}

	public void SetHighScore (int score) {
		PlayerPrefs.SetInt("High Score", score);
	}

	// levelNo - how many egg basket to render
	void RenderLevels (int levelNo) {

		AnimationClip anim = null;
		int points;
		for(int i = 0; i < levelNo; i++){
			
			// Baskets stand 8 units apart, continuing from countLevels. For example, the second
			// batch's first basket has index 10 and sits at y 80.
			GameObject eggBasket = Instantiate(level, new Vector3(0, (i + countLevels) * 8f, 0), Quaternion.identity) as GameObject;
			
			// first egg basket
			if((countLevels == 0) && (i == 0)) {
				eggScript.eggBasket = eggBasket;
				
			} else {
			// the rest egg basket animations
				GetLevel(out anim, out points);
			
				Transform basketParent = eggBasket.transform.FindChild("basket_parent");
				// assign animation
				basketParent.animation.AddClip(anim, anim.name);
				basketParent.animation.Play(anim.name);
				
				Basket basketScript = basketParent.FindChild("basket").GetComponent<Basket>();
				
				// assign score
				basketScript.scorePoints = points;

				// bonus life
				if(i > 1){
					if(AddBonusLife()){
						basketScript.ActivateBonusLife();
					} else if (AddLifeSaver()){
						basketScript.ActivateBonusLifeSaver();
					}
				}

			}
			
		}
		
		// Chances drop once per batch, not per basket. If a deduct value does not divide the start
		// evenly, the chance can end below 0, for example 50, 35, 20, 5, -10.
		if(bonusLifeChance > 0){
			bonusLifeChance -= bonusLifeDeductChance;
		}
		
		if(lifeSaverBonusChance > 0){
			lifeSaverBonusChance -= bonusLifeSaverDeductChance;
		}

		countLevels += levelNo;
	}
	
	public void DestroyClearedBasket () {
		// Only the first object with this tag is destroyed. Egg tags the old basket's root, so the
		// whole basket is removed.
		GameObject clear = GameObject.FindGameObjectWithTag("Basket Clear");
		Destroy(clear);
	}
	
	void GetLevel (out AnimationClip anim, out int points) {

		AnimationClip[] levelType = null;
		points = 0;

		switch (levelMode) {
			
			case 1:
			points = easyPoints;
			levelType = levelEasyAnim;
			break;

			case 2:
			points = normalPoints;
			levelType = levelNormalAnim;
			break;

			case 3:
			points = hardPoints;
			levelType = levelHardAnim;
			break;

			case 4:
			points = insanePoints;
			levelType = levelInsaneAnim;
			break;
			
		}
		
		// Random.Range with int arguments excludes the maximum, so any clip in the mode's array
		// can be picked. The array must not be empty.
		anim = levelType[Random.Range(0, levelType.Length)];
	}

	public void ClickPlay () {
		Application.LoadLevel("Play");
	}

	public void ClickHome () {

		// Home does nothing while the restart question is open, and ClickRestart checks the same
		// way the other way round, so only one confirmation shows at a time.
		if(!confirmRestartStatus){
			confirmGotoMainMenuStatus = true;

			confirmGotoMainMenu.SetActive(true);
			resume.SetActive(false);

			if(isGameover){
				gameoverGui.SetActive(false);
			}
		}
	}
	
	public void ClickRestart () {

		if(!confirmGotoMainMenuStatus){
			confirmRestartStatus = true;

			confirmRestart.SetActive(true);
			resume.SetActive(false);

			if(isGameover){
				gameoverGui.SetActive(false);
			}
		}
	}

	public void ClickRestartConfirm (bool confirmed) {
		if(confirmed){
			// ClickResume sets timeScale back to 1 before the load, and since timeScale carries
			// over between scenes, the new scene starts at normal speed.
			Time.timeScale = 0;
			isPaused = true;
			ClickResume();
			Application.LoadLevel("Play");
		} else {
			confirmRestart.SetActive(false);
			confirmRestartStatus = false;

			// Cancelling returns to the panel the confirmation replaced: the resume panel during a
			// paused game, or the game-over panel after the game has ended.
			if(!isGameover){
				resume.SetActive(true);
			} else if (isGameover){
				gameoverGui.SetActive(true);
			}
		}
	}

	public void ClickGotoMainMenuConfirm (bool confirmed) {
		if(confirmed){
			Time.timeScale = 0;
			isPaused = true;
			ClickResume();
			Application.LoadLevel("Menu");
		} else {
			confirmGotoMainMenu.SetActive(false);
			confirmGotoMainMenuStatus = false;

			if(!isGameover){
				resume.SetActive(true);
			} else if (isGameover){
				gameoverGui.SetActive(true);
			}
		}
	}

	public void ClickPause() {
		if(!isPaused){
			resume.SetActive(true);
			Time.timeScale = 0;
			isPaused = true;
			// Home and restart show only while paused or after game over, and ClickResume hides
			// them again.
			ShowHomeAndRestart(true);
		}
	}

	public void ClickResume() {
		isResume = true;
		
		Time.timeScale = 1;
		
		HideHomeAndRestart();
	}

	private void ShowHomeAndRestart(bool show = true){
		if(!show) {
			restartButton.SetActive(false);
			homeButton.SetActive(false);
		} else {
			restartButton.SetActive(true);
			homeButton.SetActive(true);
		}

	}

	private void HideHomeAndRestart(){
		restartButton.SetActive(false);
		homeButton.SetActive(false);
	}

	/// <summary>
	/// GameOver(false) undoes a game over when a life saver is used. It hides the panels and
	/// buttons and shows the egg again, which Egg.Update hid while isGameover was true.
	/// </summary>
	private void GameOver(bool over = true){
		if(!over){
			isGameover = false;
			gameoverGui.SetActive(false);
			lifeSaverSave.SetActive(false);
			ShowHomeAndRestart(false);
			egg.renderer.enabled = true;
		} else {
			isGameover = true;
			gameoverGui.SetActive(true);
			
			ShowHomeAndRestart();

			RenderLifeSaver();
		}
	}
	
	bool AddBonusLife () {
		// Random.Range(1, 101) returns 1 to 100 and the test is strict, so a chance of 50 passes
		// for 49 of the 100 values, and a chance of 0 never passes.
		if(Random.Range(1, 101) < bonusLifeChance){
			return true;
		}
		return false;
	}

	bool AddLifeSaver () {
		if(Random.Range(1, 101) < lifeSaverBonusChance){
			return true;
		}
		return false;
	}

	public void ClickLifeSave () {

		// Using a life saver restores 3 lives and hides the game-over screen and this button; the
		// egg is already back on its basket.
		lives = 3;
		PrintLives ();
		
		// Spends one stored life saver. SetLifeSaver also refreshes the on-screen count.
		SetLifeSaver("minus", 1);
		
		GameOver(false);
	}

	private void moveHowCamera(string direction){
		if (direction == "prev"){
			// Each step moves 10 units, and the slides sit at y 0, 10, 20 and 30. The prev button
			// is hidden at 0 and next at 30, which keeps howSlide in range as long as only these
			// buttons change it.
			howSlide-=10;
		}
		
		if (direction == "next") {
			howSlide+=10;
		}

		if(howSlide == 0){
			howPrev.SetActive(false);
		} else {
			howPrev.SetActive(true);
		}
		
		if(howSlide == 30){
			howNext.SetActive(false);
		} else {
			howNext.SetActive(true);
		}

		// x is kept and z is fixed at -10, so only the vertical slide position changes.
		Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, howSlide, -10);
	}
}
