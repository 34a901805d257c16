/*
 * Restores the music and sound-effect switches from the PlayerPrefs keys "Music" and "Audio", with
 * both on by default. It mirrors them onto two tk2d toggle buttons and onto the static flags
 * hasMusic and hasSFX, which other scripts check before playing music or one-shot sounds. Music
 * also drives a persistent object tagged "Music". When music is on, one is created from the prefab
 * or an existing one is faded to the first clip; when it is off, an existing one is stopped. The
 * toggles save the new value, and the music toggle then re-runs InitAudio so the player follows
 * it.
 */
using UnityEngine;

public class AudioSetup : MonoBehaviour {
    //Audio Setup Class////////////////////////////////////////////
    //Ce script doit être attaché au Buttons Gameobject (apparition et changement Tweeneur de première scene
    
    /*//////////////////////////////////////////////////////////////////////////////
    ////// ETATS MUSIC/AUDIO SONT LES SEULS À ÊTRE SAUVEGARDÉS EN PLAYERPREFS //////
    /////////////////////////////////////////////////////////////////////////////*/ 
    
    //Objets
    public GameObject audioButton;
    public GameObject musicButton;
    public GameObject bmgManager;

    //Statics: Chopés par les MusicPlayers pour setup la track
    public static bool hasMusic = true;
    /// <summary>
    /// Static, so the values stay set across scene loads until InitAudio or a toggle changes them.
    /// </summary>
    public static bool hasSFX = true;


    void Start()
    {
        InitAudio();
    }

    void InitAudio()
    {
        //Initialiser la musique
        if (PlayerPrefs.HasKey("Music") == false)
        {
            PlayerPrefs.SetInt("Music", 1);
            hasMusic = true;
            musicButton.GetComponent<tk2dUIToggleButton>().IsOn = true;

            // Only one music object is wanted, so a new one is made from the prefab only when none
            // carrying the tag exists.
            if (GameObject.FindGameObjectWithTag("Music") == null)
            {
                GameObject bgm = (GameObject)Instantiate(bmgManager);
                bgm.GetComponent<MusicManager>().Fade(bgm.GetComponent<MusicManager>().bgmClips[0], 0.35f, true);
            }
            else
            {
                GameObject bgm = GameObject.FindGameObjectWithTag("Music");
                // Skips the fade when the player is already on, or heading to, the first clip, so
                // coming back to this scene does not restart the track.
                if (bgm.GetComponent<MusicManager>().nextClip != bgm.GetComponent<MusicManager>().bgmClips[0])
                {
                    bgm.GetComponent<MusicManager>().nextClip = bgm.GetComponent<MusicManager>().bgmClips[0];
                    bgm.GetComponent<MusicManager>().FadeToNextClip();
                }
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                hasMusic = true;
                musicButton.GetComponent<tk2dUIToggleButton>().IsOn = true;

                if (GameObject.FindGameObjectWithTag("Music") == null)
                {
                    GameObject bgm = (GameObject)Instantiate(bmgManager);
                    bgm.GetComponent<MusicManager>().Fade(bgm.GetComponent<MusicManager>().bgmClips[0], 0.35f, true);
                }
                else
                {
                    GameObject bgm = GameObject.FindGameObjectWithTag("Music");
                    if (bgm.GetComponent<MusicManager>().nextClip != bgm.GetComponent<MusicManager>().bgmClips[0])
                    {
                        bgm.GetComponent<MusicManager>().nextClip = bgm.GetComponent<MusicManager>().bgmClips[0];
                        bgm.GetComponent<MusicManager>().FadeToNextClip();
                    }
                }
            }
            else
            {
                hasMusic = false;
                musicButton.GetComponent<tk2dUIToggleButton>().IsOn = false;

                GameObject bgm = GameObject.FindGameObjectWithTag("Music");
                // The music object may not exist yet, for example when music has been off since
                // launch.
                if (bgm != null)
                {
                    bgm.GetComponent<MusicManager>().Stop();
                }
                    
            }
        }

       if (PlayerPrefs.HasKey("Audio") == false)
        {
            PlayerPrefs.SetInt("Audio", 1);
            hasSFX = true;
            audioButton.GetComponent<tk2dUIToggleButton>().IsOn = true;
        }
        else
        {
            if( PlayerPrefs.GetInt("Audio") == 1)
            {
                hasSFX = true;
                audioButton.GetComponent<tk2dUIToggleButton>().IsOn = true;
            }
            else
            {
                hasSFX = false;
                audioButton.GetComponent<tk2dUIToggleButton>().IsOn = false;
            }

        }

        Debug.Log("Music: " + hasMusic + " Audio: " + hasSFX);
    }

    void ToggleMusic()
    {   
        if (musicButton.GetComponent<tk2dUIToggleButton>().IsOn == true)
        {
            musicButton.GetComponent<tk2dUIToggleButton>().IsOn = false;
            PlayerPrefs.SetInt("Music", 0);
            hasMusic = false;
            // InitAudio reads the value just saved and starts or stops the music object; it also
            // sets IsOn again to the same value.
            InitAudio();
        }
        else
        {
            musicButton.GetComponent<tk2dUIToggleButton>().IsOn = true;
            PlayerPrefs.SetInt("Music", 1);
            hasMusic = true;
            InitAudio();
        }
    }

    void ToggleAudio()
    {
        if (audioButton.GetComponent<tk2dUIToggleButton>().IsOn == true)
        {
            audioButton.GetComponent<tk2dUIToggleButton>().IsOn = false;
            PlayerPrefs.SetInt("Audio", 0);
            // Unlike ToggleMusic, nothing else is updated here; sounds check hasSFX at the moment
            // they play.
            hasSFX = false;
        }
        else
        {
            audioButton.GetComponent<tk2dUIToggleButton>().IsOn = true;
            PlayerPrefs.SetInt("Audio", 1);
            hasSFX = true;
        }
    }
}
