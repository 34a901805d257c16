/*
 * Runs one level's session. Start picks a music track from LevelID, finds or creates the music and
 * analytics objects, and starts a camera intro; unless LevelID is 0, the intro then moves the
 * state from Cinematic to Init. While the state is isPlaying, Update adds to the timer that
 * CalculateScore compares with baseTime to award 1 to 3 stars and money. RestartGame respawns the
 * player and resets level objects, but only from isEnding or isPaused; NextLevel ends the run,
 * scores it and unlocks the next level. Duplicate spawns player clones and raises a flag that
 * SetDuplicator(false) clears while resetting every object tagged Duplicator.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
	public GameState GetState()
	{
		return this.myState;
	}
	
	public void SetState(GameState value)
	{
		this.myState = value;
	}

	public bool GetDuplicator()
	{
		return this.isDuplicated;
	}

	/// <summary>
	/// Clearing the flag resets every object tagged "Duplicator"; setting it to true touches
	/// nothing else.
	/// </summary>
	public void SetDuplicator(bool value)
	{
		this.isDuplicated = value;
		if (!value)
		{
			GameObject[] tab = GameObject.FindGameObjectsWithTag("Duplicator");
			foreach (GameObject i in tab) { 
				i.GetComponent<Duplicator>().ResetDuplicator();
				print("Reset");
			}
			
		}
	}

	public float GetTime()
	{
		return this.gameTimer;
	}

	public int GetScore()
	{
		return this.gameScore;
	}

	public int GetMoney()
	{
		return this.totalMoney;
	}

	public int GetMultipliers()
	{
		return this.bonusMultiplier;
	}

	public void SetMultipliers(int value)
	{
		this.bonusMultiplier = value;
		// The new value is used as an index into GUIManager.coinSounds, so it must lie within that
		// array; for example, 3 plays coinSounds[3].
		SoundPlay(GUIManager.coinSounds[GetMultipliers()]);
	}

	public void SetOffset(float value) {
		this.slideOffset = value;
	}
	
	public int LevelID;
	public GameObject sliderObj;
	public GameObject playerObj;
	public GameObject spawnFX;
	private GameState myState;
	private GameObject player;
	private Vector3 playerPos;
	public GameGUIManager GUIManager;
	public AchievementListener achListener;
	private GameObject objectiveObj;
	public Transform tweenStart, tweenEnd, camZoom, gameCamPosition;
	private float slideOffset;
	private bool isDuplicated;
	private bool firstRun;
	
	public float baseTime;
	public int baseMoney, MaxBaseMoney;
	private float gameTimer;
	
	private int bonusMultiplier;
	private int gameScore;
	private int totalMoney;
	
	private void Start()
	{
		// Overwrites any inspector value with 80% of the cap; for example, MaxBaseMoney 50 gives
		// RoundToInt(40f) = 40.
		this.baseMoney = Mathf.RoundToInt(MaxBaseMoney * 0.8f);
		// LevelID 20 or below picks track 1, 21 to 40 picks track 2 and above 40 picks track 3;
		// FadeOutToMenu uses clip 0.
		if (this.LevelID <= 20)
		{
			bgmID = 1;
		}
		else if ((this.LevelID > 20) && (this.LevelID <= 40))
		{
			bgmID = 2;
		}
		else if (this.LevelID > 40)
		{
			bgmID = 3;
		}
		// Reuses an existing Music-tagged object or creates one from bgmManager; with music off,
		// bgm stays unassigned, so later music calls check hasMusic first.
		if (GameObject.FindGameObjectWithTag("Music") == null && AudioSetup.hasMusic)
		{
			this.bgm = (GameObject)Instantiate(this.bgmManager);
			bgm.GetComponent<MusicManager>().Fade(this.bgm.GetComponent<MusicManager>().bgmClips[bgmID], 0.35f, true);
		}
		else if (AudioSetup.hasMusic)
		{
			this.bgm = GameObject.FindGameObjectWithTag("Music");
			bgm.GetComponent<MusicManager>().Fade(this.bgm.GetComponent<MusicManager>().bgmClips[bgmID], 0.35f, true);
		}
		if (GameObject.FindGameObjectWithTag("Analytics") == null)
		{
			GameObject obj = (GameObject)Instantiate(this.analyticsObj);
			this.analytics = obj.GetComponent<DataCollector>();
		}
		else
		{
			this.analytics = GameObject.FindGameObjectWithTag("Analytics").GetComponent<DataCollector>();
		}
		this.gameTimer = 0f;
		this.bonusMultiplier = 0;
		// Cinematic keeps Update's timer stopped until TweenCam finishes.
		this.myState = GameState.Cinematic;
		Camera.main.gameObject.GetComponent<MouseOrbitImproved>().enabled = false;
		this.sliderObj.SetActive(false);
		this.player = GameObject.FindGameObjectWithTag("Player");
		this.objectiveObj = GameObject.FindGameObjectWithTag("Objective");
		this.achListener = GameObject.FindGameObjectWithTag("AchManager").GetComponent<AchievementListener>();
		// This position is the respawn point for RestartGame. It must be stored before TweenCam
		// starts, because that coroutine uses it before its first wait.
		this.playerPos = this.player.transform.position;
		base.StartCoroutine(TweenCam());
		this.firstRun = true;
		this.isDuplicated = false;
	}
	
	private void Update()
	{
		if (this.GetState() == GameState.isPlaying)
		{
			// Only isPlaying time counts, so time spent in the intro, paused or ending is left out
			// of the score.
			this.gameTimer += Time.deltaTime;
		}
	}

	public IEnumerator RestartGame()
	{
		// In any other state the coroutine ends at once without doing anything.
		if ((this.GetState() == GameState.isEnding) || (this.GetState() == GameState.isPaused))
		{
			PlayerPrefs.SetInt("GameRow", 0);
			if (this.objectiveObj != null)
			{
				this.objectiveObj.GetComponent<ObjectiveScript>().Init();
			}
			GameObject[] pl = GameObject.FindGameObjectsWithTag("Player");
			foreach(GameObject p in pl)
			{
				Destroy(p);
			}
			// Destroy takes effect at the end of the frame, and this wait lets the old players
			// disappear before the new one is spawned.
			yield return new WaitForSeconds(0.8f);

			GameObject[] doors = GameObject.FindGameObjectsWithTag("Key");
			if (doors.Length > 0)
			{
				foreach (GameObject d in doors)
				{
					d.GetComponent<DoorKeyScript>().StartCoroutine(d.GetComponent<DoorKeyScript>().SwitchKeyOff());
				}
				
			}
			if (this.isDuplicated)
			{
				this.SetDuplicator(false);
			}
			this.SetState(GameState.Init);

			if (!sliderObj.activeInHierarchy && this.sliderObj != null)
			{
				this.sliderObj.SetActive(true);
				this.sliderObj.GetComponentInChildren<JaugeScript>().StartCoroutine(this.sliderObj.GetComponentInChildren<JaugeScript>().TweenBarUp());
			}
			
			if (this.spawnFX != null)
			{
				Instantiate(this.spawnFX, this.playerPos, this.spawnFX.transform.rotation);
			}
			Instantiate(this.playerObj, this.playerPos, base.transform.rotation);

			this.SetState(GameState.Init);
			this.gameTimer = 0f;
			this.bonusMultiplier = 0;
			// Multiplier pickups are re-activated to match the counter being reset to 0.
			GameObject[] multiObjs = GameObject.FindGameObjectsWithTag("Multiplier");
			if (multiObjs.Length > 0)
			{
				for (int i = 0; i <= (multiObjs.Length - 1); i++)
				{
					multiObjs[i].GetComponent<CollectibleScript>().Activate();
				}
				
			}
			if (GameObject.FindGameObjectWithTag("Music") == null && AudioSetup.hasMusic)
			{
				this.bgm = (GameObject)Instantiate(this.bgmManager);

				bgm.GetComponent<MusicManager>().Fade(this.bgm.GetComponent<MusicManager>().bgmClips[bgmID], 0.35f, true);
			}
			else if (AudioSetup.hasMusic)
			{
				this.bgm = GameObject.FindGameObjectWithTag("Music");
				bgm.GetComponent<MusicManager>().Fade(this.bgm.GetComponent<MusicManager>().bgmClips[bgmID], 0.35f, true);
			}
		}
	}

	public IEnumerator NextLevel()
	{
		yield return new WaitForSeconds(0.5f);
		this.achListener.SaveToPrefs();
		// The achievement depends only on the first object found with the Player tag.
		if (GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>().unTouched == true)
		{
			this.achListener.Achievement2534();
		}
		if (AudioSetup.hasMusic)
		{
			this.bgm.GetComponent<MusicManager>().FadeOut();
		}
		// Setting isEnding stops the timer before CalculateScore reads it, and it also lets
		// RestartGame run.
		this.SetState(GameState.isEnding);
		this.CalculateScore();
		this.GUIManager.ShowScore();
		this.achListener.StartCoroutine(achListener.TriggerEndCheck());
		// Unlocks a level only when this level is the highest one unlocked, so replaying an
		// earlier level leaves progress unchanged.
		if (this.LevelID == PlayerPrefs.GetInt("LevelsUnlocked"))
		{
			PlayerPrefs.SetInt("LevelsUnlocked", this.LevelID + 1);
		}
		yield return null;
	}

	public void Duplicate()
	{
		// The clone appears 0.5 units along x from the tagged player and takes its defaultSpeed;
		// each call adds one to the DuplicatorNbr counter.
		Vector3 targetPos = GameObject.FindGameObjectWithTag("Player").transform.position;
		float speed = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>().defaultSpeed;
		GameObject playerClone = (GameObject)Instantiate(this.playerObj, new Vector3(targetPos.x + 0.5f, targetPos.y, targetPos.z), base.transform.rotation);

		if (this.spawnFX != null)
		{
			Instantiate(this.spawnFX, playerClone.transform.position, this.spawnFX.transform.rotation);
		}
		playerClone.GetComponent<PlayerManager>().defaultSpeed = speed;
		isDuplicated = true;
		PlayerPrefs.SetInt("DuplicatorNbr", PlayerPrefs.GetInt("DuplicatorNbr") + 1);
	}

	public void Duplicate(Vector3 targetPos)
	{
		Vector3 playerPos = GameObject.FindGameObjectWithTag("Player").transform.position;
		float speed = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>().defaultSpeed;
		// Takes x and z from targetPos but keeps the current player's height.
		GameObject playerClone = (GameObject)Instantiate(this.playerObj, new Vector3(targetPos.x, playerPos.y, targetPos.z), base.transform.rotation);

		if (this.spawnFX != null)
		{
			Instantiate(this.spawnFX, playerClone.transform.position, this.spawnFX.transform.rotation);
		}
		playerClone.GetComponent<PlayerManager>().defaultSpeed = speed;
		isDuplicated = true;
		PlayerPrefs.SetInt("DuplicatorNbr", PlayerPrefs.GetInt("DuplicatorNbr") + 1);
	}

    private void CalculateScore()
	{
		// With baseTime 60: a timer of 40 gives 1.5, so 3 stars; 60 gives 1.0, so 2 stars; 100
		// gives 0.6, so 1 star. A zero timer with a positive baseTime gives infinity, which also
		// lands in 3 stars and at the money cap.
		float selfScore = baseTime / gameTimer;
		if (selfScore >= 1.25f)
		{
			this.gameScore = 3;
		}
		else if ((selfScore < 1.25f) && (selfScore >= 0.75f))
		{
			this.gameScore = 2;
		}
		else
		{
			this.gameScore = 1;
		}
		// Money scales with the same ratio and is capped; for example, baseMoney 40 × 1.5 = 60
		// becomes 50 when MaxBaseMoney is 50.
		float selfMoney = baseMoney * selfScore;
		if (selfMoney >= MaxBaseMoney)
		{
			selfMoney = MaxBaseMoney;
		}
		totalMoney = Mathf.RoundToInt( selfMoney);

	}

	private IEnumerator TweenCam()
	{
		// The camera jumps to camZoom and tweens to gameCamPosition over 2.5 s. The 2.7 s wait
		// lets the tween finish before orbit control and the slider come back.
		Camera.main.transform.position = camZoom.position ;
		Camera.main.transform.rotation = camZoom.rotation;
		Instantiate(this.spawnFX, playerPos, spawnFX.transform.rotation);
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", gameCamPosition, "time", 2.5f, "easetype", "easeInOutSine"));
		iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", gameCamPosition, "time", 2.5f, "easetype", "easeInOutSine"));
		yield return new WaitForSeconds(2.7f);
		Camera.main.GetComponent<MouseOrbitImproved>().enabled = true;
		this.sliderObj.SetActive(true);
		this.sliderObj.GetComponentInChildren<JaugeScript>().StartCoroutine(this.sliderObj.GetComponentInChildren<JaugeScript>().TweenBarUp());
		// For LevelID 0, the state is left as Cinematic here.
		if (this.LevelID != 0)
		{
			this.SetState(GameState.Init);
		}
	}

	public void SoundPlay(AudioClip clip)
	{
		// Sounds play only when SFX are enabled.
		if (AudioSetup.hasSFX)
		{
			base.audio.PlayOneShot(clip);
		}
	}

	public void FadeOutToMenu()
	{
		if (AudioSetup.hasMusic)
		{
			// Fades out the level track and queues clip 0 as the next one to play.
			MusicManager songManager = bgm.GetComponent<MusicManager>();
			songManager.FadeOut();
			songManager.nextClip = songManager.bgmClips[0];
		}
	}

	public GameObject bgmManager;
	private GameObject bgm;
	private int bgmID;
	public GameObject analyticsObj;
	private DataCollector analytics;
	
	public void SendData()
	{
		// Uses the DataCollector that Start found or created.
		this.analytics.SendLevel();
	}
}
