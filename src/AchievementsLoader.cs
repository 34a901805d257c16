/*
 * Seeds PlayerPrefs with defaults for every achievement flag, progress counter and level score
 * that the other scripts read. Most keys are written only when missing, so existing progress is
 * kept. Start runs the seeding once, then SetData copies the inspector-supplied titles,
 * descriptions and rewards into per-ID keys.
 */
using UnityEngine;

public class AchievementsLoader : MonoBehaviour
{
    /// <summary>
    /// The highest achievement ID. The arrays are indexed by ID directly, so each needs at least
    /// achievementsNumber + 1 entries, and index 0 is never read.
    /// </summary>
    public int achievementsNumber;
    public string[] achievementTitle;
    public string[] achievementDesc;
    public int[] achievementReward;
    /// <summary>
    /// Set to 0 in Start and never changed in this class.
    /// </summary>
    private int gameRow;

    private void Start()
    {
        gameRow = 0;
        LoadAchievements();
    }

    private void LoadAchievements()
    {
        for (int i = 1; i <= achievementsNumber; i++)
        {
            if (PlayerPrefs.HasKey("Achievement" + i.ToString()) == false)
            {
                PlayerPrefs.SetInt("Achievement" + i.ToString(), 0);
            }
        }
        if (PlayerPrefs.HasKey("TimeSpent") == false)
        {
            PlayerPrefs.SetInt("TimeSpent", 0);
        }
        if (PlayerPrefs.HasKey("TotalScore") == false)
        {
            PlayerPrefs.SetInt("TotalScore", 0);
        }
        if (PlayerPrefs.HasKey("TotalDeaths") == false)
        {
            PlayerPrefs.SetInt("TotalDeaths", 0);
        }
        if (PlayerPrefs.HasKey("DeathHole") == false)
        {
            PlayerPrefs.SetInt("DeathHole", 0);
        }
        if (PlayerPrefs.HasKey("DeathMagnet") == false)
        {
            PlayerPrefs.SetInt("DeathMagnet", 0);
        }
        if (PlayerPrefs.HasKey("DeathSaw") == false)
        {
            PlayerPrefs.SetInt("DeathSaw", 0);
        }
        if (PlayerPrefs.HasKey("FirstHole") == false)
        {
            PlayerPrefs.SetInt("FirstHole", 0);
        }
        if (PlayerPrefs.HasKey("FirstMagnet") == false)
        {
            PlayerPrefs.SetInt("FirstMagnet", 0);
        }
        if (PlayerPrefs.HasKey("FirstSaw") == false)
        {
            PlayerPrefs.SetInt("FirstSaw", 0);
        }
        if (PlayerPrefs.HasKey("BumpTimes") == false)
        {
            PlayerPrefs.SetInt("BumpTimes", 0);
        }
        if (PlayerPrefs.HasKey("MultipliersNbr") == false)
        {
            PlayerPrefs.SetInt("MultipliersNbr", 0);
        }
        if (PlayerPrefs.HasKey("ButtonsCounter") == false)
        {
            PlayerPrefs.SetInt("ButtonsCounter", 0);
        }
        if (PlayerPrefs.HasKey("DuplicatorNbr") == false)
        {
            PlayerPrefs.SetInt("DuplicatorNbr", 0);
        }
        if (PlayerPrefs.HasKey("MinSpeedAch") == false)
        {
            PlayerPrefs.SetInt("MinSpeedAch", 0);
        }
        if (PlayerPrefs.HasKey("MaxSpeedAch") == false)
        {
            PlayerPrefs.SetInt("MaxSpeedAch", 0);
        }
        // Defaults to 1, unlike the other keys here.
        if (PlayerPrefs.HasKey("Part0") == false)
        {
            PlayerPrefs.SetInt("Part0", 1);
        }
        for (int i = 1; i <= 60; i++)
        {
            if (PlayerPrefs.HasKey("Level" + i.ToString() + "Score") == false)
            {
                PlayerPrefs.SetInt("Level" + i.ToString() + "Score", 0);
            }
        }
        // Unlike the other keys, "GameRow" is overwritten when it already exists, using gameRow
        // (0), so it reads 0 after every load. EndCheck's achievement 31 needs it to reach 5 or
        // more.
        if (PlayerPrefs.HasKey("GameRow") == false)
        {
            PlayerPrefs.SetInt("GameRow", 0);
        }
        else
        {
            PlayerPrefs.SetInt("GameRow", gameRow);
        }
        SetData();
    }

    /// <summary>
    /// Texts and rewards are stored only when the key is missing, so editing the inspector arrays
    /// later does not change values already saved.
    /// </summary>
    private void SetData()
    {
        for (int i = 1; i <= achievementsNumber; i++)
        {
            if (PlayerPrefs.HasKey("Ach_Title" + i.ToString()) == false)
            {
                PlayerPrefs.SetString("Ach_Title" + i.ToString(), achievementTitle[i]);
            }
            if (PlayerPrefs.HasKey("Ach_Desc" + i.ToString()) == false)
            {
                PlayerPrefs.SetString("Ach_Desc" + i.ToString(), achievementDesc[i]);
            }
            if (PlayerPrefs.HasKey("Ach_Reward" + i.ToString()) == false)
            {
                PlayerPrefs.SetInt("Ach_Reward" + i.ToString(), achievementReward[i]);
            }
        }

        // Written on every load, so this description replaces any stored value for ID 44.
        PlayerPrefs.SetString("Ach_Desc44", "Tenir la trappe pendant 10 secondes");
    }
}
