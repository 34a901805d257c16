/*
 * Drives one trophy icon in either the "AchievementsMenu" scene or a level's end screen, and
 * behaves differently in each. CheckState picks the sprite and texts from PlayerPrefs. Select
 * slides out a share button on the tapped trophy and tweens every other trophy's button back home.
 * The share path logs in through the FB SDK if needed, fetches the user's name, posts a feed story
 * and sets achievement 38.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public enum AchievementStates {isLocked, isOpen};

public class AchievementsObject : MonoBehaviour
{
    /// <summary>
    /// Set by the code that creates the trophy, for example TriggerEndCheck, before it calls
    /// CheckState.
    /// </summary>
    public int achievementID;
    public string moneyReward;
    public string achievementTitle;
    public string achievementDescription;
    public tk2dSprite achievementSprite;
    public GameObject FBShareButton;
    public Vector3 FBTweenPos;
    /// <summary>
    /// The share button's resting position, which TweenOff returns it to. In the menu, Select
    /// resets it from each trophy's current position.
    /// </summary>
    private Vector3 FBInitPos;

    private AchievementStates state;
    private AchievementsManager controller;
    private GameManager gameController;

    public AchievementStates GetState()
    {
        return state;
    }

    /// <summary>
    /// Outside the menu, the button's rest spot is 0.1 below the trophy. Only the controller for
    /// the current scene is looked up, so just one of controller and gameController is set. Select
    /// relies on this to pick its branch.
    /// </summary>
    private void Start()
    {
        if (FBShareButton != null)
        {
            FBInitPos = this.transform.position;
            if (Application.loadedLevelName.Equals("AchievementsMenu") == false)
            {
                FBInitPos = new Vector3(FBInitPos.x, FBInitPos.y - 0.1f, FBInitPos.z);
            }
            FBShareButton.transform.position = FBInitPos;
            FBTweenPos = FBInitPos + new Vector3(1, 1, 0);
        }

        if (Application.loadedLevelName.Equals("AchievementsMenu"))
        {
            controller = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AchievementsManager>();
            state = AchievementStates.isLocked;
        }
        else
        {
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
            state = AchievementStates.isOpen;
        }
    }

    /// <summary>
    /// In the menu, a flag of 1 shows the sprite named by the ID and marks the trophy open, and any
    /// other value shows "locked". If the key is missing, the sprite and state are left unchanged.
    /// Outside the menu, the trophy is always open. A locked trophy gets a fixed title, while the
    /// description and reward are read either way.
    /// </summary>
    public void CheckState()
    {
        if (Application.loadedLevelName.Equals("AchievementsMenu"))
        {
            if (PlayerPrefs.HasKey("Achievement" + achievementID.ToString()))
            {
                if (PlayerPrefs.GetInt("Achievement" + achievementID.ToString()) == 1)
                {
                    state = AchievementStates.isOpen;
                    achievementSprite.SetSprite(achievementID.ToString());
                }
                else
                {
                    achievementSprite.SetSprite("locked");
                    state = AchievementStates.isLocked;
                }
            }
        }
        else
        {
            achievementSprite.SetSprite(achievementID.ToString());
            state = AchievementStates.isOpen;
        }
        if (state == AchievementStates.isOpen)
        {
            achievementTitle = PlayerPrefs.GetString("Ach_Title" + achievementID.ToString());
        }
        else if (state == AchievementStates.isLocked)
        {
            achievementTitle = "Trophée Verrouillé ";
        }
            achievementDescription = PlayerPrefs.GetString("Ach_Desc" + achievementID.ToString());
            moneyReward = PlayerPrefs.GetInt("Ach_Reward" + achievementID.ToString()).ToString();
    }

    /// <summary>
    /// In the menu, this reports the tap to AchievementsManager, resets every trophy's FBInitPos to
    /// its current position, tweens all buttons home, then moves this button by (1, 1, 0). On the
    /// end screen, it shows the texts through the listener and moves the button by (0.8, 0, 0.8).
    /// </summary>
    public void Select()
    {
        if (controller != null && Application.loadedLevelName.Equals("AchievementsMenu"))
        {
            controller.SelectedButton(this);
            GameObject[] achievements = GameObject.FindGameObjectsWithTag("AchievementObject");
            for (int i = 0; i <= achievements.Length - 1; i++)
            {
                achievements[i].GetComponent<AchievementsObject>().FBInitPos = achievements[i].transform.position;
                achievements[i].GetComponent<AchievementsObject>().TweenOff();
            }
            TweenOn(FBInitPos + new Vector3(1, 1, 0));
        }
        else if (Application.loadedLevelName.Equals("AchievementsMenu") == false)
        {
            gameController.achListener.SetTexts(achievementID);
            GameObject[] achievements = GameObject.FindGameObjectsWithTag("AchievementObject");
            for (int i = 0; i <= achievements.Length - 1; i++)
            {
                achievements[i].GetComponent<AchievementsObject>().TweenOff();
            }
            TweenOn(FBInitPos + new Vector3(0.8f, 0, 0.8f));
        }
    }

    /// <summary>
    /// Does nothing for a trophy showing the "locked" sprite. Otherwise it disables the trophy's
    /// own collider and enables the button's collider, so the next tap reaches the button.
    /// </summary>
    public void TweenOn(Vector3 vec)
    {
        if (achievementSprite.spriteId != achievementSprite.GetSpriteIdByName("locked"))
        {
            this.gameObject.collider.enabled = false;
            FBShareButton.collider.enabled = true;
            iTween.MoveTo(FBShareButton, iTween.Hash("position", vec,
                                                        "time", 0.35f,
                                                        "easetype", iTween.EaseType.easeOutBack));
            Debug.Log("Tween the Fuck out");
        }
    }

    /// <summary>
    /// Reverses TweenOn: the trophy's collider is enabled again and the button's collider is
    /// disabled.
    /// </summary>
    public void TweenOff()
    {
        iTween.MoveTo(FBShareButton, iTween.Hash("position", FBInitPos,
                                                    "time", 0.35f,
                                                    "easetype", iTween.EaseType.easeInBack));
        this.gameObject.collider.enabled = true;
        FBShareButton.collider.enabled = false;
    }

    /// <summary>
    /// If the user is already logged in, this goes straight to getName. Otherwise the login
    /// callback calls FBshare again on success, so the chain ends either in getName or in a logged
    /// error.
    /// </summary>
    public void FBshare()
    {
        Debug.Log("FUUUCK");
        if (FB.IsLoggedIn)
        {
            StartCoroutine(getName());
        }
        else
        {
            CallFBLogin();
        }
    }

    private void CallFBLogin()
    {
        if(!FB.IsLoggedIn)
        {
            FB.Login("public_profile, email", Callback);
        }
    }

    private void Callback(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            FBshare();
        }
        else
        {
            Debug.Log("Error Login");
        }
    }
    /// <summary>
    /// Filled by getName from the "name" field of the profile JSON before the feed post uses it.
    /// </summary>
    string UserName;

    /// <summary>
    /// Gets the player's name from the Graph API, posts a feed story with this trophy, then grants
    /// Achievement38. The flag is set once the feed call is made, whatever the share result; a failed
    /// profile request ends it before the feed.
    /// </summary>
    private IEnumerator getName()
    {
        string url = "https://graph.facebook.com/" + FB.UserId;
        url += "?access_token=" + FB.AccessToken;
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) yield break;
        JSONObject json = JSONObject.Parse(www.text);
        UserName = json.GetString("name");

        // The arguments are positional, and the story's picture address is built from
        // achievementID.
        FB.Feed(
                  "",
                  "http://game.example",
                  achievementTitle,
                  UserName + " à débloqué un trophée !!",
                  achievementDescription,
                  "http://media.example/trombiya/" + achievementID.ToString() + ".png",
                  "",
                  "",
                  "",
                  "",
                  null,
                  null
         );
        if (PlayerPrefs.GetInt("Achievement38") != 1)
        {
            PlayerPrefs.SetInt("Achievement38", 1);
        }
    }
}
