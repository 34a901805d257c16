/*
 * Builds the trophy screen. On start it awards the count-based trophies, then lays out one button
 * per trophy in two rows inside a scrollable container. Progress is kept in PlayerPrefs under
 * "Achievement" plus an index, and each key is set to 1 once earned. Each spawned
 * AchievementsObject gets its ID and a CheckState call, and SelectedButton copies a chosen
 * object's title, description and reward into the three text fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager : MonoBehaviour {

    public TextMesh titleText;
    public TextMesh descriptionText;
    public tk2dTextMesh moneyReward;
    public tk2dTextMesh totalMoneyIndicator;
    /// <summary>
    /// Number of trophy buttons spawned; their IDs run from 1 to this value.
    /// </summary>
    public int AchievementNbr;


    public Transform startPos, startPos2, contrainer;
    public GameObject achObj;
    List<GameObject> achList;

	// Use this for initialization
	void Start () {


        // Lets the device sleep normally again, since the gameplay camera script sets NeverSleep.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        achList = new List<GameObject>();

        totalMoneyIndicator.text = PlayerPrefs.GetInt("Money").ToString();
        totalMoneyIndicator.Commit();

        descriptionText.text = "Selectionnez un Trophée pour lire sa description";

        // Must run before SpawnAchievements so that the buttons created there already see the
        // trophies unlocked here.
        CheckAchievements();
        SpawnAchievements();
	
	}
	
	// Update is called once per frame
	void Update () {
	}

    void BackToMenu()
    {
        // If no LastSceneID was ever saved, GetInt yields 0 and the first scene in the build
        // loads.
        Application.LoadLevel(PlayerPrefs.GetInt("LastSceneID"));
    }

    public void SelectedButton(AchievementsObject obj)
    {
        titleText.text = obj.achievementTitle;
        descriptionText.text = obj.achievementDescription;
        moneyReward.text = obj.moneyReward.ToString();
        moneyReward.Commit();
    }

    void SpawnAchievements()
    {
        // Every entry is the same prefab; the buttons differ only by the ID they are given below.
        for (int i = 1; i <= AchievementNbr; i++)
        {
            achList.Add(achObj);
        }

        for (int j = 0; j <= achList.Count - 1; j++)
        {
            // Indices 0 to 22 go in the first row from startPos and later ones in a second row
            // from startPos2; for example j = 24 becomes slot 1 of row two.
            if (j < 23)
            {
                GameObject ach = (GameObject)Instantiate(achList[j], startPos.position, startPos.rotation);
                ach.GetComponent<AchievementsObject>().achievementID = j + 1;
                ach.GetComponent<AchievementsObject>().CheckState();
                // Each slot sits one collider width plus a 1.25 gap further right than the one
                // before.
                ach.transform.position = startPos.position + new Vector3((ach.collider.bounds.size.x + 1.25f) * j, 0, 0);
                ach.transform.parent = contrainer;
            }
            else
            {
                GameObject ach = (GameObject)Instantiate(achList[j], startPos2.position, startPos2.rotation);
                ach.GetComponent<AchievementsObject>().achievementID = j + 1;
                ach.GetComponent<AchievementsObject>().CheckState();
                ach.transform.position = startPos2.position + new Vector3((ach.collider.bounds.size.x + 1.25f) * (j - 23), 0, 0);
                ach.transform.parent = contrainer;
            }

        }

        // Called after every button is parented, so the scrollable area measures the full length
        // of the rows.
        contrainer.transform.parent.GetComponent<tk2dUIScrollableArea>().MeasureContentLength();
        
    }

    void CheckAchievements()
    {
        if (PlayerPrefs.GetInt("Achievement45") != 1)
        {
            PlayerPrefs.SetInt("Achievement45", 1);
        }

        int total=0;

        // Counts all 45 keys, including Achievement45 just set and any of 7 to 10 already earned;
        // keys set below are only counted on the next visit.
        for (int i = 1; i <= 45; i++)
        {
            if (PlayerPrefs.GetInt("Achievement" + i.ToString()) == 1)
            {
                total++;
            }
        }

        if (total >= 10)
        {
            if (PlayerPrefs.GetInt("Achievement7") != 1)
            {
                PlayerPrefs.SetInt("Achievement7", 1);
            }
        }
        if (total >= 20)
        {
            if (PlayerPrefs.GetInt("Achievement8") != 1)
            {
                PlayerPrefs.SetInt("Achievement8", 1);
            }
        }
        if (total >= 30)
        {
            if (PlayerPrefs.GetInt("Achievement9") != 1)
            {
                PlayerPrefs.SetInt("Achievement9", 1);
            }
        }
        if (total >= 40)
        {
            if (PlayerPrefs.GetInt("Achievement10") != 1)
            {
                PlayerPrefs.SetInt("Achievement10", 1);
            }
        }

    }

}//End ACh Manager
