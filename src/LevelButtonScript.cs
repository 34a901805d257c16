/*
 * Sets up one level-select button. It shows the star rating saved for levelID and looks open or
 * locked depending on how many levels are unlocked. GoToLevel loads the level scene only when the
 * button is open, fading the music first; GoToMenu returns to the world map. Click sounds follow
 * the shared sound setting in AudioSetup.
 */
using UnityEngine;
using System.Collections;

public class LevelButtonScript : MonoBehaviour {
    public tk2dSprite onStateButton;
    public tk2dSprite offStateButton;
    public tk2dSprite starSprite;
    public TextMesh levelNbr;
    public string onStateSprName;
    public string offStateSprName;
    public string lockedStateName;
    public int levelID;
    public AudioClip clickSound;

    private bool isOpen;
    private int score;
    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        InitScore();
        InitState();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void InitScore()
    {
        score = PlayerPrefs.GetInt("Level" + levelID + "Score");
        // The saved score is 0 to 3 stars. 0 hides the star sprite, and any other value leaves the
        // sprite as it was set in the scene.
        switch (score)
        {
            case 0:
                starSprite.renderer.enabled = false;
                break;
            case 1:
                starSprite.SetSprite("1star");
                break;
            case 2:
                starSprite.SetSprite("2star");
                break;
            case 3:
                starSprite.SetSprite("3star");
                break;
        }
    }
    void InitState()
    {
        levelNbr.text = levelID.ToString();

        // Levels up to LevelsUnlocked are open. If that key was never saved, GetInt gives 0, so
        // every button with levelID 1 or more starts locked.
        if (levelID <= PlayerPrefs.GetInt("LevelsUnlocked"))
        {
            onStateButton.SetSprite(onStateSprName);
            offStateButton.SetSprite(offStateSprName);
            
            levelNbr.renderer.enabled = true;
            
            isOpen = true;
        }
        else
        {
            onStateButton.SetSprite(lockedStateName);
            offStateButton.SetSprite(lockedStateName);
            
            levelNbr.renderer.enabled = false;          
            isOpen = false;
        }

    }
    public void GoToLevel()
    {
        if (isOpen)
        {
            SoundPlay(clickSound);         
            // The scene name is a fixed prefix plus the ID; for example levelID 4 loads
            // "Rimini_LevelDesign_tmp 4".
            StartCoroutine(loadAsync("Rimini_LevelDesign_tmp " + levelID));
        }  
    }

    public void GoToMenu()
    {
        SoundPlay(clickSound);        
        Application.LoadLevel("WorldMap");
    }

	private IEnumerator loadAsync(string lvl)
	{
        GameObject cam = GameObject.FindGameObjectWithTag("GUICamera");
        cam.transform.position = new Vector3(0f, -10f, -10f);

        GameObject bgm = GameObject.FindGameObjectWithTag("Music");
        // Music is faded only when it is enabled; otherwise the music object may not exist.
        if (AudioSetup.hasMusic)
        {
            bgm.GetComponent<MusicManager>().FadeOut();
        }
        AsyncOperation async = Application.LoadLevelAsync(lvl);
        async.allowSceneActivation = true;
        yield return async;
        if (async.isDone)
        {
            Application.LoadLevel(lvl);
        }	

	}

    public void SoundPlay(AudioClip clip)
    {
        if (AudioSetup.hasSFX)
        {
            audio.PlayOneShot(clip);
        }
        
    }

}//End LevelButtonScript
