/*
 * Tracks achievement progress during a level and shows unlocks in two places: a sliding popup
 * during play and a row of trophy objects on the end screen. Game code reports deaths and special
 * events through isDead and the AchievementNN methods. Start polls Listen once a second through
 * ListenRealTime, and Listen queues any achievement whose condition is now met. Each unlock writes
 * "AchievementN" = 1 to PlayerPrefs, so an achievement is granted at most once across sessions.
 * achQueue feeds the popup coroutine one entry at a time, achEndScreen collects everything
 * unlocked in this level for TriggerEndCheck, and DeleteAchievementPanel empties both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchievementListener : MonoBehaviour
{
    /// <summary>
    /// The scene's GameManager, found by the "GameController" tag in Start. It supplies the game
    /// state, play time, level ID and sound playback.
    /// </summary>
    private GameManager controller;
    /// <summary>
    /// Achievements waiting for the in-game popup. TriggerAchievement shows index 0 and removes it
    /// only after the slide-out finishes.
    /// </summary>
    private List<Achievement> achQueue;
    /// <summary>
    /// Everything unlocked during this level, including achievements granted only at the end.
    /// TriggerEndCheck builds trophy objects from this list.
    /// </summary>
    private List<Achievement> achEndScreen;
    /// <summary>
    /// True while a popup coroutine runs. ListenRealTime checks it so it never starts a second
    /// popup, which makes queued entries show one after another.
    /// </summary>
    private bool isShown;

    public GameObject achievementPanel;
    public TextMesh titleText;
    public TextMesh DescText;
    public Vector3 achievementFinalPosition;
    /// <summary>
    /// Captured in Start from the panel's scene position and used as the hidden spot the panel
    /// slides back to.
    /// </summary>
    private Vector3 achievementInitPosition;

    public TextMesh achTitleText;
    public TextMesh achDescText;
    public GameObject endAchievementPanel;
    public Transform startPos;
    public GameObject achObject;
    public Transform container;

    /// <summary>
    /// deathCount is reset to 0 in Start, so it covers only this component's lifetime. The three
    /// per-element counters start from saved totals and are written back only by SaveToPrefs.
    /// </summary>
    private int deathCount;
    private int deathHole;
    private int deathMagnet;
    private int deathSaw;

    public AudioClip achievementSFX;
    public AudioClip closePanel;

    /// <summary>
    /// Records a death with no element. "TotalDeaths" is compared before it is incremented. With
    /// the stored value at 500, this call raises it to 501, and the next death finds it above 500
    /// and grants achievement 12. Once "Achievement12" is 1, the total is no longer updated.
    /// </summary>
    public void isDead()
    {
        deathCount += 1;
        if (PlayerPrefs.GetInt("Achievement12") != 1)
        {
            if (PlayerPrefs.GetInt("TotalDeaths") <= 500)
            {
                PlayerPrefs.SetInt("TotalDeaths", PlayerPrefs.GetInt("TotalDeaths") + 1);
            }
            else
            {
                achQueue.Add(new Achievement(12, "500 death", "500 deaths", 5));
                achEndScreen.Add(new Achievement(12, "500 death", "500 deaths", 5));
                PlayerPrefs.SetInt("Achievement12", 1);
            }
        }
    }

    /// <summary>
    /// Works like isDead() but also bumps the counter for "Hole", "Saw" or "Magnet". Any other
    /// string counts only toward the totals. A null element throws on the first Equals call.
    /// </summary>
    public void isDead(string element)
    {
        deathCount += 1;
        if (element.Equals("Hole"))
        {
            deathHole += 1;
        }
        if (element.Equals("Saw"))
        {
            deathSaw += 1;
        }
        if (element.Equals("Magnet"))
        {
            deathMagnet += 1;
        }
        if (PlayerPrefs.GetInt("Achievement12") != 1)
        {
            if (PlayerPrefs.GetInt("TotalDeaths") <= 500)
            {
                PlayerPrefs.SetInt("TotalDeaths", PlayerPrefs.GetInt("TotalDeaths") + 1);
            }
            else
            {
                achQueue.Add(new Achievement(12, "500 death", "500 deaths", 5));
                achEndScreen.Add(new Achievement(12, "500 death", "500 deaths", 5));
                PlayerPrefs.SetInt("Achievement12", 1);
            }
        }
    }

    /// <summary>
    /// The lists must exist before the first ListenRealTime call. InvokeRepeating with delay 0 and
    /// period 1 runs it right away and then every second while the component lives.
    /// </summary>
    private void Start()
    {
        this.isShown = false;
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
        this.achievementInitPosition = this.achievementPanel.transform.position;
        achQueue = new List<Achievement>();
        achEndScreen = new List<Achievement>();
        deathCount = 0;
        deathMagnet = PlayerPrefs.GetInt("DeathMagnet");
        deathHole = PlayerPrefs.GetInt("DeathHole");
        deathSaw = PlayerPrefs.GetInt("DeathSaw");
        InvokeRepeating("ListenRealTime", 0, 1);
    }

    /// <summary>
    /// Checks the conditions that are polled every second. A block is skipped once its flag is 1,
    /// so a condition met later is queued only on its first check, and several achievements can be
    /// queued in one call. Each test reads one of three sources: the in-memory death counters,
    /// PlayerPrefs counters written elsewhere, or controller.GetTime().
    /// </summary>
    private void Listen()
    {
        if (PlayerPrefs.GetInt("Achievement13") != 1)
        {
            if (deathHole >= 50)
            {
                achQueue.Add(new Achievement(13, "Teyaa7", "50 Death by Hole", 5));
                achEndScreen.Add(new Achievement(13, "Teyaa7", "50 Death by Hole", 5));
                PlayerPrefs.SetInt("Achievement13", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement14") != 1)
        {
            if (deathSaw >= 50)
            {
                achQueue.Add(new Achievement(14, "Mchiti fiha Kefta", "50 Death by Saw", 5));
                achEndScreen.Add(new Achievement(14, "Mchiti fiha Kefta", "50 Death by Saw", 5));
                PlayerPrefs.SetInt("Achievement14", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement15") != 1)
        {
            if (deathMagnet >= 50)
            {
                achQueue.Add(new Achievement(15, "Mchiti fiha Kefta", "50 Death by Saw", 5));
                achEndScreen.Add(new Achievement(15, "Mchiti fiha Kefta", "50 Death by Saw", 5));
                PlayerPrefs.SetInt("Achievement15", 1);
            }
        }
        // deathCount starts at 0 in every Start, so all ten deaths must happen within this
        // component's lifetime.
        if (PlayerPrefs.GetInt("Achievement17") != 1)
        {
            if (deathCount >= 10)
            {
                achQueue.Add(new Achievement(17, "Beddel Sa3a b'Khra", "Die 10 Times", 5));
                achEndScreen.Add(new Achievement(17, "Beddel Sa3a b'Khra", "Die 10 Times", 5));
                PlayerPrefs.SetInt("Achievement17", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement18") != 1)
        {
            if (PlayerPrefs.GetInt("BumpTimes") >= 50)
            {
                achQueue.Add(new Achievement(18, "Bump 50", "bump 50", 5));
                achEndScreen.Add(new Achievement(18, "Bump 50", "bump 50", 5));
                PlayerPrefs.SetInt("Achievement18", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement19") != 1)
        {
            if (PlayerPrefs.GetInt("MultipliersNbr") >= 42)
            {
                achQueue.Add(new Achievement(19, "The Answer", "The Answer", 5));
                achEndScreen.Add(new Achievement(19, "The Answer", "The Answer", 5));
                PlayerPrefs.SetInt("Achievement19", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement20") != 1)
        {
            if (PlayerPrefs.GetInt("ButtonsCounter") >= 50)
            {
                achQueue.Add(new Achievement(20, "The Answer", "The Answer", 5));
                achEndScreen.Add(new Achievement(20, "The Answer", "The Answer", 5));
                PlayerPrefs.SetInt("Achievement20", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement21") != 1)
        {
            if (PlayerPrefs.GetInt("DuplicatorNbr") >= 50)
            {
                achQueue.Add(new Achievement(21, "The Answer", "The Answer", 5));
                achEndScreen.Add(new Achievement(21, "The Answer", "The Answer", 5));
                PlayerPrefs.SetInt("Achievement21", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement22") != 1)
        {
            if (PlayerPrefs.GetInt("MaxSpeedAch") >= 50)
            {
                achQueue.Add(new Achievement(22, "The Answer", "The Answer", 5));
                achEndScreen.Add(new Achievement(22, "The Answer", "The Answer", 5));
                PlayerPrefs.SetInt("Achievement22", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement23") != 1)
        {
            if (PlayerPrefs.GetInt("MinSpeedAch") >= 50)
            {
                achQueue.Add(new Achievement(23, "The Answer", "The Answer", 5));
                achEndScreen.Add(new Achievement(23, "The Answer", "The Answer", 5));
                PlayerPrefs.SetInt("Achievement23", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement32") != 1)
        {
            if (controller.GetTime() >= 360)
            {
                achQueue.Add(new Achievement(32, "The Answer", "The Answer", 5));
                achEndScreen.Add(new Achievement(32, "The Answer", "The Answer", 5));
                PlayerPrefs.SetInt("Achievement32", 1);
            }
        }
        // The element counters include saved totals, so achievements 41 to 43 are granted on the
        // first recorded death by each element, or on the first poll if saved deaths already
        // exist.
        if (PlayerPrefs.GetInt("Achievement41") != 1)
        {
            if (deathSaw >= 1)
            {
                achQueue.Add(new Achievement(41, "", "", 0));
                achEndScreen.Add(new Achievement(41, "", "", 0));
                PlayerPrefs.SetInt("Achievement41", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement42") != 1)
        {
            if (deathHole >= 1)
            {
                achQueue.Add(new Achievement(42, "", "", 0));
                achEndScreen.Add(new Achievement(42, "", "", 0));
                PlayerPrefs.SetInt("Achievement42", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement43") != 1)
        {
            if (deathMagnet >= 1)
            {
                achQueue.Add(new Achievement(43, "", "", 0));
                achEndScreen.Add(new Achievement(43, "", "", 0));
                PlayerPrefs.SetInt("Achievement43", 1);
            }
        }
    }

    /// <summary>
    /// Checks conditions that are evaluated only when a level ends. These unlocks go to
    /// achEndScreen only and never to the popup queue. A "LevelsUnlocked" value of 20, 40 or 60
    /// grants achievements 1, 2 and 3 respectively.
    /// </summary>
    private void EndCheck()
    {
        if (PlayerPrefs.GetInt("LevelsUnlocked") >= 20)
        {
            if (PlayerPrefs.GetInt("Achievement1") != 1)
            {
                achEndScreen.Add(new Achievement(1, "Clear 15 Levels", "You have Finished 15 Levels", 500));
                PlayerPrefs.SetInt("Achievement1", 1);
            }
        }
        if (PlayerPrefs.GetInt("LevelsUnlocked") >= 40)
        {
            if (PlayerPrefs.GetInt("Achievement2") != 1)
            {
                achEndScreen.Add(new Achievement(2, "Clear 30 Levels", "You have Finished 30 Levels", 500));
                PlayerPrefs.SetInt("Achievement2", 1);
            }
        }
        if (PlayerPrefs.GetInt("LevelsUnlocked") >= 60)
        {
            if (PlayerPrefs.GetInt("Achievement3") != 1)
            {
                achEndScreen.Add(new Achievement(3, "Clear 45 Levels", "You have Finished 45 Levels", 500));
                PlayerPrefs.SetInt("Achievement3", 1);
            }
        }
        // Counts levels 1 to 20 whose stored score is exactly 3. All 20 must match. The blocks for
        // achievements 5 and 6 do the same for levels 21 to 40 and 41 to 60, and achievement 11
        // needs all 60 levels.
        if (PlayerPrefs.GetInt("Achievement4") != 1)
        {
            int counter = 0;
            for (int i = 1; i <= 20; i++)
            {
                if (PlayerPrefs.GetInt("Level" + i.ToString() + "Score") == 3)
                {
                    counter++;
                }
            }
            if (counter >= 20)
            {
                achEndScreen.Add(new Achievement(4, "World 1 - 3 Stars", "Congratz", 500));
                PlayerPrefs.SetInt("Achievement4", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement5") != 1)
        {
            int counter = 0;
            for (int i = 21; i <= 40; i++)
            {
                if (PlayerPrefs.GetInt("Level" + i.ToString() + "Score") == 3)
                {
                    counter++;
                }
            }
            if (counter >= 20)
            {
                achEndScreen.Add(new Achievement(5, "World 2 - 3 Stars", "Congratz", 500));
                PlayerPrefs.SetInt("Achievement5", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement6") != 1)
        {
            int counter = 0;
            for (int i = 41; i <= 60; i++)
            {
                if (PlayerPrefs.GetInt("Level" + i.ToString() + "Score") == 3)
                {
                    counter++;
                }
            }
            if (counter >= 20)
            {
                achEndScreen.Add(new Achievement(6, "World 3 - 3 Stars", "Congratz", 500));
                PlayerPrefs.SetInt("Achievement6", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement11") != 1)
        {
            int counter = 0;
            for (int i = 1; i <= 60; i++)
            {
                if (PlayerPrefs.GetInt("Level" + i.ToString() + "Score") == 3)
                {
                    counter++;
                }
            }
            if (counter >= 60)
            {
                achEndScreen.Add(new Achievement(11, "Full Game - 3 Stars", "Congratz", 500));
                PlayerPrefs.SetInt("Achievement11", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement31") != 1)
        {
            if (PlayerPrefs.GetInt("GameRow") >= 5)
            {
                achEndScreen.Add(new Achievement(31, "", "", 0));
                PlayerPrefs.SetInt("Achievement31", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement33") != 1)
        {
            if (PlayerPrefs.GetInt("TimeSpent") >= 3600)
            {
                achEndScreen.Add(new Achievement(33, "", "", 500));
                PlayerPrefs.SetInt("Achievement33", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement35") != 1)
        {
            // Achievement 35 is granted when the level that just ended has ID 1.
            if (controller.LevelID == 1)
            {
                achEndScreen.Add(new Achievement(35, "", "", 500));
                PlayerPrefs.SetInt("Achievement35", 1);
            }
        }
        if (PlayerPrefs.GetInt("Achievement36") != 1)
        {
            if (PlayerPrefs.GetInt("Money") >= 5000)
            {
                achEndScreen.Add(new Achievement(36, "", "", 500));
                PlayerPrefs.SetInt("Achievement36", 1);
            }
        }
    }

    /// <summary>
    /// Does nothing while the game is in the Init state. Otherwise it runs Listen, then starts a
    /// popup if anything is queued and no popup is already showing.
    /// </summary>
    private void ListenRealTime()
    {
        if (controller.GetState() != GameState.Init)
        {
            Listen();
            if (achQueue.Count > 0 && isShown == false)
            {
                StartCoroutine(TriggerAchievement());
            }
        }
    }

    /// <summary>
    /// The texts come from the "Ach_Title"/"Ach_Desc" + ID keys that AchievementsLoader stores, not
    /// from the strings inside the Achievement object. Timing: the panel slides in over 0.4 s,
    /// starts sliding out 3.5 s after it began, and the coroutine waits 2 s more, so each popup
    /// holds the queue for about 5.5 s.
    /// </summary>
    private IEnumerator TriggerAchievement()
    {
        titleText.text = PlayerPrefs.GetString("Ach_Title" + achQueue[0].GetID().ToString());
        DescText.text = PlayerPrefs.GetString("Ach_Desc" + achQueue[0].GetID().ToString());
        isShown = true;
        controller.SoundPlay(achievementSFX);
        iTween.MoveTo(achievementPanel, iTween.Hash("position", achievementFinalPosition,
                                                    "time", 0.4f,
                                                    "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(3.5f);
        iTween.MoveTo(achievementPanel, iTween.Hash("position", achievementInitPosition,
                                                    "time", 0.4f,
                                                    "easetype", iTween.EaseType.easeInBack));
        yield return new WaitForSeconds(2);
        // The entry leaves the queue only here, so index 0 stays the achievement being shown for
        // the whole display.
        achQueue.RemoveAt(0);
        isShown = false;
    }

    /// <summary>
    /// A public coroutine that the caller must start with StartCoroutine. It runs EndCheck first so
    /// the end-only achievements are included. If anything was unlocked, it waits 1 s, opens the
    /// panel, waits 0.5 s more, then builds the trophies.
    /// </summary>
    public IEnumerator TriggerEndCheck()
    {
        EndCheck();
        Debug.Log("Unlocked " + achEndScreen.Count.ToString() + " Achievements");
        if (achEndScreen.Count > 0)
        {
            yield return new WaitForSeconds(1);
            endAchievementPanel.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i <= achEndScreen.Count - 1; i++)
            {
                // Only entries 0 to 4 get a trophy object, and any later entries are skipped. Each
                // trophy sits to the right of startPos by i times (collider width + 1.25). For
                // example, a width of 2 gives x offsets of 0, 3.25 and 6.5.
                if (i <= 4)
                {
                    GameObject go = Instantiate(achObject, this.startPos.position, this.startPos.rotation) as GameObject;
                    go.GetComponent<AchievementsObject>().achievementID = achEndScreen[i].GetID();
                    // The ID must be set before CheckState, which uses it to choose the sprite and
                    // texts. Outside the achievements menu scene, CheckState shows the trophy as
                    // open.
                    go.GetComponent<AchievementsObject>().CheckState();
                    go.transform.position = startPos.position + new Vector3((go.collider.bounds.size.x + 1.25f) * i, 0, 0);
                    Debug.Log("Unlocked Achievement " + go.GetComponent<AchievementsObject>().achievementID.ToString());
                    // Parenting the trophy to container lets DeleteAchievementPanel find and
                    // destroy it.
                    go.transform.parent = container;
                }
            }
            achTitleText.text = "Trophée Débloqué !";
            achDescText.text = "Cliquer sur un trophée pour le decouvrir !";
            achTitleText.gameObject.SetActive(true);
            achDescText.gameObject.SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// Called by game code when its event happens. It queues the achievement for both the popup and
    /// the end screen and sets the flag, so later calls do nothing. Achievement24, Achievement40
    /// and Achievement44 follow the same pattern.
    /// </summary>
    public void Achievement16()
    {
        if (PlayerPrefs.GetInt("Achievement16") != 1)
        {
            achQueue.Add(new Achievement(16, "Sgaa3", "Loose in 2 first seconds", 5));
            achEndScreen.Add(new Achievement(16, "Sgaa3", "Loose in 2 first seconds", 5));
            PlayerPrefs.SetInt("Achievement16", 1);
        }
    }

    public void Achievement24()
    {
        if (PlayerPrefs.GetInt("Achievement24") != 1)
        {
            achQueue.Add(new Achievement(24, "Sgaa3", "Loose in 2 first seconds", 5));
            achEndScreen.Add(new Achievement(24, "Sgaa3", "Loose in 2 first seconds", 5));
            PlayerPrefs.SetInt("Achievement24", 1);
        }
    }

    /// <summary>
    /// Grants only when neither flag 25 nor flag 34 is set. It adds only ID 25 to the end screen
    /// but sets both flags, so once either flag is 1 this method does nothing.
    /// </summary>
    public void Achievement2534()
    {
        if (PlayerPrefs.GetInt("Achievement25") != 1 && PlayerPrefs.GetInt("Achievement34") != 1)
        {
            achEndScreen.Add(new Achievement(25, "", "", 0));
            PlayerPrefs.SetInt("Achievement25", 1);
            PlayerPrefs.SetInt("Achievement34", 1);
        }
    }

    public void Achievement40()
    {
        if (PlayerPrefs.GetInt("Achievement40") != 1)
        {
            achQueue.Add(new Achievement(40, "x", "x", 5));
            achEndScreen.Add(new Achievement(40, "x", "x", 5));
            PlayerPrefs.SetInt("Achievement40", 1);
        }
    }

    public void Achievement44()
    {
        if (PlayerPrefs.GetInt("Achievement44") != 1)
        {
            achQueue.Add(new Achievement(44, "", "", 0));
            achEndScreen.Add(new Achievement(44, "", "", 0));
            PlayerPrefs.SetInt("Achievement44", 1);
        }
    }

    /// <summary>
    /// Persists the element counters that Start loaded and isDead incremented. Any deaths since
    /// Start that are not saved here are lost. "TotalDeaths" is written directly in isDead, so it
    /// is not saved here.
    /// </summary>
    public void SaveToPrefs()
    {
        PlayerPrefs.SetInt("DeathSaw", deathSaw);
        PlayerPrefs.SetInt("DeathHole", deathHole);
        PlayerPrefs.SetInt("DeathMagnet", deathMagnet);
    }

    /// <summary>
    /// Called from AchievementsObject.Select on the end screen to show the tapped trophy's stored
    /// title and description.
    /// </summary>
    public void SetTexts(int ID)
    {
        achTitleText.gameObject.SetActive(true);
        achDescText.gameObject.SetActive(true);
        achTitleText.text = PlayerPrefs.GetString("Ach_Title" + ID.ToString());
        achDescText.text = PlayerPrefs.GetString("Ach_Desc" + ID.ToString());
    }

    /// <summary>
    /// Closes the end-screen panel. Unity defers Destroy to the end of the frame, so childCount
    /// does not shrink during the loop and the index walk reaches every child. Clearing both lists
    /// means the next TriggerEndCheck starts empty.
    /// </summary>
    private void DeleteAchievementPanel()
    {
        controller.SoundPlay(closePanel);
        for (int i = 0; i <= container.childCount - 1; i++)
        {
            Destroy(container.GetChild(i).gameObject);
        }
        achTitleText.text = "Trophée Débloqué !";
        achDescText.text = "Cliquer sur un trophée pour le decouvrir";
        endAchievementPanel.SetActive(false);
        achEndScreen.Clear();
        achQueue.Clear();
    }
}
