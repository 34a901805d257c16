/*
 * Drives the in-level overlay: a level title that fades out at start, a pause panel that slides in
 * on a click, and an end-of-level score panel. When the level ends, ShowScore runs CalcScore,
 * which reveals stars and multipliers one by one, computes the coin reward and writes coins, time
 * and best score to PlayerPrefs. The hasFinishedCalc flag and the controller's GameState together
 * decide which buttons may act. Panels slide between start positions captured in Start and
 * inspector-set final positions, and CameraFade's alpha is tweened through tweenOnUpdateCallBack.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;

public class GameGUIManager : MonoBehaviour {
	private GameManager controller;
	
	public tk2dSprite starSprites;
	public TextMesh rewardCoinsText;
	public TextMesh totalCoinsText;
	public TextMesh gameTimer;
	public TextMesh levelTitle;
	
	public tk2dSprite[] MultiplierSprites;
	
	public tk2dSlicedSprite CameraFade;
	
	public Vector3 finalPosition;
	
	public Vector3 pauseScreenPos;
	public GameObject pausePanel;
	public GameObject pauseWindow;
	
	public GameObject workshopPanel;
	public Vector3 workshopFinalPosition;
	
	public Vector3 pauseFinalPosition;
	
	public GameObject FBButtonPanel;
	public Vector3 FBFinalPosition;
	
	public GameObject[] starScoreFeedback;
	public GameObject[] multipliersFeedback;
	
	public GameObject nextLevelButton;
	public tk2dSprite nextLevelSprite;
	
	public GameObject resumeButton;
	
	public tk2dSprite pauseSprite;
	/// <summary>
	/// Set only at the end of CalcScore and cleared by RestartGame; GoToMenu and NextLevel refuse
	/// to act until it is true, unless the game is paused.
	/// </summary>
	private bool hasFinishedCalc = false;
	
	/// <summary>
	/// Captured in Start so that hiding, unpausing and restarting can slide each panel back to
	/// where it began.
	/// </summary>
	private Vector3 pauseInitPosition;
	private Vector3 panelInitPosition;
	private Vector3 workshopInitPosition;
	private Vector3 FBButtonInitPosition;
	
	/// <summary>
	/// Tracks whether the small pause panel is currently slid in, so a click in Update either shows
	/// it or hides it.
	/// </summary>
	private bool isPauseShown = false;
	
	public AudioClip[] starSounds;
	public AudioClip[] coinSounds;
	public AudioClip moneySound;
	public AudioClip stampSound;
	public AudioClip pauseCounterSound;
	public AudioClip clickSound;
	public AudioClip panelWhooshSound;
	public AudioClip sliderWhooshSound;
	public AudioClip pauseWhooshSound;
	public AudioClip FBPanelSound;
	
	private bool isThereInterwebz;
	private string UserName;

	// Use this for initialization
	void Start () {
		// The next-level button starts greyed and is only switched to its active sprite once the
		// score has been counted.
		nextLevelSprite.SetSprite("next_off");
		pauseSprite.gameObject.SetActive(false);
		hasFinishedCalc = false;
		isPauseShown = false;
		
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameManager>();
		
		levelTitle.text = "Niveau " + controller.LevelID;
		
		// Starts a 2-second tween of the title alpha from 1 to 0 through tweenTextCallback.
		FadeText();
		panelInitPosition = this.gameObject.transform.position;
		pauseInitPosition = pausePanel.transform.position;
		workshopInitPosition = workshopPanel.transform.position;
		FBButtonInitPosition = FBButtonPanel.transform.position;
		totalCoinsText.text = PlayerPrefs.GetInt("Money").ToString();
		starSprites.SetSprite("0star_score");
		
		
	}
	
	void Update ()
	{
		// Only clicks during play count, and level 0 never shows the pause panel.
		if (Input.GetMouseButtonUp(0) && controller.GetState() == GameState.isPlaying && controller.LevelID != 0)
		{
			// The 0.4-second guard keeps a click right at the start of play from opening the
			// panel; any click while it is shown, or before that time, hides it instead.
			if (!isPauseShown && controller.GetTime() > 0.4f)
			{
				StartCoroutine(ShowPause());
			} else {
				StartCoroutine(HidePause());
			}
		}
	}
	
	public void ShowScore()
	{
		Camera.main.GetComponent<MouseOrbitImproved>().enabled = false;
		SoundPlay(panelWhooshSound);
		
		// Fades the full-screen overlay from transparent to 0.8 alpha while the score panel and
		// workshop panel slide in over the same 0.7 seconds.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 0.8f, "time", 0.7f, "onupdatetarget", this.gameObject, "onupdate", "tweenOnUpdateCallBack","easetype", iTween.EaseType.easeInOutSine));
		iTween.MoveTo(this.gameObject, iTween.Hash("position", finalPosition, "time", 0.7f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(workshopPanel, iTween.Hash("position", workshopFinalPosition, "time", 0.7f, "easetype", iTween.EaseType.easeOutBack));
		StartCoroutine(CalcScore());
		
	}
	
	void FadeText()
	{
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "time", 2f, "onupdatetarget", this.gameObject, "onupdate", "tweenTextCallback", "easetype", iTween.EaseType.easeInOutSine));
	}
	
	/// <summary>
	/// Receives each iTween value for the overlay and writes it only into the alpha channel,
	/// keeping the sprite's RGB.
	/// </summary>
	public void tweenOnUpdateCallBack(float newValue) {
		Color col1 = CameraFade.color;
		col1.a = newValue;
		CameraFade.color = col1;
	}
	
	public void tweenTextCallback(float newValue)
	{
		Color col1 = levelTitle.color;
		col1.a = newValue;
		levelTitle.color = col1;
	}
	
	/// <summary>
	/// The button collider stays off for the whole count so the next level cannot be started before
	/// coins are saved.
	/// </summary>
	IEnumerator CalcScore()
	{
		nextLevelButton.collider.enabled = false;
		int gameTime = Mathf.RoundToInt(controller.GetTime());
		gameTimer.text = gameTime.ToString() + "s";
		// Adds the rounded play time to a running total kept across levels.
		PlayerPrefs.SetInt("TimeSpent", PlayerPrefs.GetInt("TimeSpent") + gameTime);
		yield return new WaitForSeconds(0.8f);
		// Star indices start at 1, so starSounds and starScoreFeedback need at least score+1
		// entries; index 0 is never used here.
		for (int i = 1; i <= controller.GetScore(); i++)
		{
			if (starSounds[i] != null)
			{
				controller.SoundPlay(starSounds[i]);
			}
			yield return new WaitForSeconds(0.6f);
			starSprites.SetSprite((i.ToString() + "star_score"));
			starScoreFeedback[i].SetActive(true);
			yield return new WaitForSeconds(0.15f);
		}
		
		// A perfect run (3 stars and 3 multipliers) is promoted to a fourth multiplier, shown as a
		// stamp in slot 4 below.
		if (controller.GetScore() == 3 && controller.GetMultipliers() == 3)
		{
			controller.SetMultipliers(4);
		}
		// Runs from 0 up to and including the multiplier count, so with 4 multipliers the arrays
		// need five slots; a null sprite slot skips its effects but still waits.
		for (int i = 0; i <= controller.GetMultipliers(); i++)
		{
			if (MultiplierSprites[i] != null)
			{
				if (i.Equals(4))
				{
					controller.SoundPlay(stampSound);
					multipliersFeedback[i].SetActive(true);
					MultiplierSprites[i].gameObject.SetActive(true);
					MultiplierSprites[i].SetSprite("stamp");
				} else {
					if (coinSounds[i] != null)
					{
						controller.SoundPlay(coinSounds[i]);
					}
					multipliersFeedback[i].SetActive(true);
					MultiplierSprites[i].SetSprite("multiplier");
				}
			}
			yield return new WaitForSeconds(0.35f);
		}
		yield return new WaitForSeconds(0.35f);
		// Each multiplier adds 25 percent of the base money, e.g. 100 base coins with 2
		// multipliers gives 100 + 100*0.5 = 150, and with the stamp (4) gives 200.
		int newmoney = Mathf.RoundToInt(controller.GetMoney() + (controller.GetMoney() * (0.25f * controller.GetMultipliers())));
		SoundPlay(moneySound, 0.75f);
		rewardCoinsText.text = "+" + newmoney.ToString();
		
		yield return new WaitForSeconds(0.7f);
		totalCoinsText.text = (PlayerPrefs.GetInt("Money") + newmoney).ToString();
		// The same reward is added both to spendable Money and to the TotalScore tally.
		PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + newmoney);
		PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("TotalScore") + newmoney);
		
		// Only raises a stored best that already exists; when no key exists for this level nothing
		// is written here.
		if (PlayerPrefs.HasKey("Level" + controller.LevelID + "Score"))
		{
			if (controller.GetScore() > PlayerPrefs.GetInt("Level" + controller.LevelID + "Score")) 
			{
				PlayerPrefs.SetInt(("Level" + controller.LevelID + "Score"), controller.GetScore());
			}
		}
		nextLevelSprite.SetSprite("next_button");
		nextLevelButton.collider.enabled = true;
		hasFinishedCalc = true;
		
		yield return null;
	}
	
	public void ReplayLevel()
	{
		SoundPlay(clickSound);
		StartCoroutine(RestartGame());
	}
	
	public void FBShare()
	{
	
		SoundPlay(clickSound);
		// When already logged in the share runs at once; otherwise login is requested and Callback
		// re-enters FBShare once it succeeds.
		if (FB.IsLoggedIn) {
	        StartCoroutine(getName());
	   	
	    } else {
	        CallFBLogin();
		}
	}
	
	private void CallFBLogin ()
    {
        if (!FB.IsLoggedIn)
        {
            // Callback is invoked with the login result and checks the logged-in state itself
            // rather than the result object.
            FB.Login("public_profile, email", Callback);
        } 
    }
	
	private void Callback(FBResult result)
	{
		
		if (FB.IsLoggedIn)
		{
			FBShare();
		} else {
			Debug.Log ("Error Login");
		}
	}
	
	public void GoToCustomizeScreen()
	{
		SoundPlay(clickSound);
		controller.FadeOutToMenu();
		if (PlayerPrefs.HasKey("LastSceneID"))
		{
			PlayerPrefs.SetInt("LastSceneID", Application.loadedLevel);
		} else {
			PlayerPrefs.SetInt("LastSceneID", Application.loadedLevel);
		}
		Application.LoadLevel("Customize");
	}
	
	public void GoToMenu()
	{
		// Level 0 goes straight to the main menu without any state checks.
		if (controller.LevelID == 0)
		{
			SoundPlay(clickSound);
			StartCoroutine(loadAsync("MainMenu"));
		} else {
		
			// Outside level 0 the button does nothing while the score is still being counted,
			// unless the game is paused.
			if (!hasFinishedCalc && controller.GetState() != GameState.isPaused)
			{
				return;
			}
			SoundPlay(clickSound);
			controller.FadeOutToMenu();
			if (hasFinishedCalc && controller.GetState() == GameState.isEnding || controller.GetState() == GameState.isPaused) {
				
				// Achievement progress is saved before leaving, since the scene is about to be
				// replaced.
				controller.achListener.SaveToPrefs();
				if (controller.LevelID == 0) {
					StartCoroutine(loadAsync("MainMenu"));
				} else if (controller.LevelID <= 20) {
					StartCoroutine(loadAsync("LevelSelector1"));
				} else if (controller.LevelID > 20 && controller.LevelID <= 40) {
					StartCoroutine(loadAsync("LevelSelector2"));
				} else if (controller.LevelID > 40) {
					StartCoroutine(loadAsync("LevelSelector3"));
				}
			}
		}
	}
	
	public void NextLevel()
	{
		if (hasFinishedCalc && controller.GetState() == GameState.isEnding)
		{
			SoundPlay(clickSound);
			// Counts consecutive levels moved through with this button.
			PlayerPrefs.SetInt("GameRow", PlayerPrefs.GetInt("GameRow") + 1);
			controller.achListener.SaveToPrefs();
			
			int gameID = controller.LevelID;
			// Levels 20 and 40 lead to the world map, 60 to the credits, and any other level N
			// loads the scene named with N+1, e.g. level 7 loads the one ending in 8.
			if (gameID == 20 || gameID == 40)
			{
				StartCoroutine(loadAsync("WorldMap"));
			} else if (gameID == 60) {
				StartCoroutine(loadAsync("Credits"));
			} else {
				StartCoroutine(loadAsync("Rimini_LevelDesign_tmp " + (gameID + 1)));
				
			}
		}
	}
	
	/// <summary>
	/// Shows the pause window in place of the score panel's next-level button and also slides the
	/// small pause panel back out; the state change to isPaused stops Update from reacting to
	/// clicks.
	/// </summary>
	public void PauseGame()
	{
		SoundPlay(clickSound);
		Camera.main.GetComponent<MouseOrbitImproved>().enabled = false;
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 0.8f, "time", 0.7f, "onupdatetarget", this.gameObject, "onupdate", "tweenOnUpdateCallBack","easetype", iTween.EaseType.easeInOutSine));
		nextLevelButton.SetActive(false);
		resumeButton.SetActive(true);
		pauseWindow.SetActive(true);
		iTween.MoveTo(workshopPanel, iTween.Hash("position", workshopFinalPosition, "time", 0.7f, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(pausePanel, iTween.Hash("position", pauseInitPosition, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		isPauseShown = false;
		controller.SetState(GameState.isPaused);
	}
	
	/// <summary>
	/// Runs for 3 seconds and then hides the panel by itself; a click in between starts HidePause,
	/// and this coroutine still slides it out later.
	/// </summary>
	public IEnumerator ShowPause()
	{
		SoundPlay(pauseWhooshSound);
		iTween.MoveTo(pausePanel, iTween.Hash("position", pauseFinalPosition, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		isPauseShown = true;
		yield return new WaitForSeconds(3.0f);
		SoundPlay(pauseWhooshSound);
		iTween.MoveTo(pausePanel, iTween.Hash("position", pauseInitPosition, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		isPauseShown = false;
	}
	
	public IEnumerator HidePause()
	{
		SoundPlay(pauseWhooshSound);
		iTween.MoveTo(pausePanel, iTween.Hash("position", pauseInitPosition, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
		isPauseShown = false;
		yield return null;
	}
	
	public void UnpauseGame()
	{
		StartCoroutine(this.Unpause());
	}
	
	/// <summary>
	/// The overlay fades back out and the window closes first, then a 3-2-1 countdown runs one
	/// second per step before play resumes.
	/// </summary>
	private IEnumerator Unpause()
	{
		SoundPlay(clickSound);
		iTween.MoveTo(workshopPanel, iTween.Hash("position", workshopInitPosition, "time", 0.7f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.8, "to", 0, "time", 0.7f, "onupdatetarget", this.gameObject, "onupdate", "tweenOnUpdateCallBack","easetype", iTween.EaseType.easeInOutSine));
		pauseWindow.SetActive(false);
		yield return new WaitForSeconds(0.7f);
		rewardCoinsText.renderer.enabled = true;
		nextLevelButton.SetActive(true);
		resumeButton.SetActive(false);
		pauseSprite.gameObject.SetActive(true);
		SoundPlay(pauseCounterSound);
		yield return new WaitForSeconds(1.0f);
		pauseSprite.SetSprite("2");
		SoundPlay(pauseCounterSound);
		yield return new WaitForSeconds(1.0f);
		pauseSprite.SetSprite("1");
		SoundPlay(pauseCounterSound);
		yield return new WaitForSeconds(1.0f);
		pauseSprite.gameObject.SetActive(false);
		// Resetting the sprite to "3" after hiding it leaves the countdown ready to start from 3
		// next time.
		pauseSprite.SetSprite("3");
		// Play state and camera control come back only after the countdown, so clicks during it do
		// not open the pause panel.
		controller.SetState(GameState.isPlaying);
		Camera.main.GetComponent<MouseOrbitImproved>().enabled = true;
		
	}
	
	private  IEnumerator RestartGame()
	{
		SoundPlay(panelWhooshSound);
		// Slides both panels back to their start positions and fades the overlay before resetting
		// the score display.
		iTween.MoveTo(this.gameObject, iTween.Hash("position", panelInitPosition, "time", 0.7, "easetype", iTween.EaseType.easeInBack));
		iTween.MoveTo(workshopPanel, iTween.Hash("position", workshopInitPosition, "time", 0.7f, "easetype", iTween.EaseType.easeInBack));
		if (controller.GetState() == GameState.isPaused)
		{
			pauseWindow.SetActive(false);
		}
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.8, "to", 0, "time", 0.7f, "onupdatetarget", this.gameObject, "onupdate", "tweenOnUpdateCallBack","easetype", iTween.EaseType.easeInOutSine));
		yield return new WaitForSeconds(0.7f);
		nextLevelButton.SetActive(true);
		resumeButton.SetActive(false);
		starSprites.SetSprite("0star_score");
		rewardCoinsText.text = "+0";
		// Resets slots 1 to 4 to empty holders and hides the stamp in slot 4; slot 0 is not
		// touched.
		for (int i = 1; i <= 4; i++)
		{
			if (i == 4 && MultiplierSprites[i] != null)
			{
				MultiplierSprites[i].gameObject.SetActive(false);
			}
			if (MultiplierSprites[i] != null)
			{
				MultiplierSprites[i].SetSprite("multiplier_holder");
			}
		}
		hasFinishedCalc = false;
		nextLevelSprite.SetSprite("next_off");
		// The game restart is run as a coroutine on the controller, not on this object.
		controller.StartCoroutine(controller.RestartGame());
		Camera.main.GetComponent<MouseOrbitImproved>().enabled = true;
	
	}
	
	/// <summary>
	/// Slides the score panel away, spawns a loading screen at a fixed position, lets the
	/// controller send its data, then loads the scene asynchronously.
	/// </summary>
	private IEnumerator loadAsync(string lvl)
	{
		SoundPlay(panelWhooshSound);
		iTween.MoveTo(this.gameObject, iTween.Hash("position", panelInitPosition, "time", 0.7f, "easetype", iTween.EaseType.easeInBack));
		yield return new WaitForSeconds(0.7f);
		GameObject loadScreen = (GameObject) Instantiate(Resources.Load("LoadingScreen", typeof(GameObject)));
		loadScreen.transform.position = new Vector3(2.0f, 8.0f, 0.5f);
		controller.SendData();
		yield return new WaitForSeconds(0.5f);
		AsyncOperation async = Application.LoadLevelAsync(lvl);
		async.allowSceneActivation = true;
		yield return async;
	}
	
	
	/// <summary>
	/// Plays through this object's AudioSource only when sound effects are enabled; the volume is
	/// reset to 1 because the two-argument overload leaves its own value on the shared source.
	/// </summary>
	public void SoundPlay(AudioClip clip)
	{
		if (AudioSetup.hasSFX)
		{
			audio.volume = 1;
			audio.PlayOneShot(clip);
		}
	}
	
	public void SoundPlay(AudioClip clip, float volume)
	{
		if (AudioSetup.hasSFX)
		{
			audio.volume = volume;
			audio.PlayOneShot(clip);
		}
	}
	
	/// <summary>
	/// Requests the user's profile from the Graph API with the current token, stops quietly on a
	/// request error, then posts a feed story naming the user, the level and the rounded play time.
	/// </summary>
	private IEnumerator getName ()
    {
      
      string url = "https://graph.facebook.com/" + FB.UserId;
      url = url + "?access_token=" + FB.AccessToken;
      WWW www = new WWW(url);
      yield return www;
      if (www.error != null) yield break;
      JSONObject json = JSONObject.Parse(www.text);
      UserName = json.GetString ("name");
      FB.Feed(string.Empty, "http://share.example", "Aji 9esser f’le jeu Trombiya !", "Peux tu faire mieux ?", UserName + " à remporté le niveau " + controller.LevelID.ToString() + " en " + Mathf.RoundToInt(controller.GetTime()).ToString() + " secondes", "http://share.example/icon.png", string.Empty, string.Empty, string.Empty,  string.Empty, null, null);
      SoundPlay(FBPanelSound);
      // Sharing sets a PlayerPrefs flag to 1, written only when it is not already set.
      if (PlayerPrefs.GetInt("Achievement39") != 1)
			{
        PlayerPrefs.SetInt("Achievement39", 1);
      }
    }
}
