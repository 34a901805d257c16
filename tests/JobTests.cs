/*
 * Drives the game end to end. Each test passes text commands to Run: load a scene, send a message
 * to a named object, wait some game seconds, hold a key, enter a trigger, tilt, tap or touch. It
 * then checks PlayerPrefs and the objects, sprites and texts the scenes leave. Play and Finish put
 * a level into play or carry it to its end before a test goes on. Each Run call sees the state
 * that earlier ones left, so the order of commands inside a test matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each job the game offers, through the host's scenes and commands.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void FirstRunDefaultsAndTextsAreWrittenAndKept()
    {
        // These defaults are already in PlayerPrefs before the first command runs.
        Assert.Equal(1, Pref("Part0"));
        Assert.True(Enumerable.Range(1, 60).All(i => PlayerPrefs.HasKey("Level" + i + "Score") && Pref("Level" + i + "Score") == 0));
        Assert.Equal("Trophée 45", PlayerPrefs.GetString("Ach_Title45"));
        Assert.Equal(450, Pref("Ach_Reward45"));
        Assert.Equal("Tenir la trappe pendant 10 secondes", PlayerPrefs.GetString("Ach_Desc44"));
        // Three keys are overwritten and MainMenu is reloaded. The two custom values stay, so
        // defaults are written only where a key is missing, but GameRow is set back to 0 on that
        // load.
        PlayerPrefs.SetString("Ach_Title1", "kept");
        PlayerPrefs.SetInt("Level2Score", 3);
        PlayerPrefs.SetInt("GameRow", 4);
        Run("scene MainMenu");
        Assert.Equal("kept", PlayerPrefs.GetString("Ach_Title1"));
        Assert.Equal(3, Pref("Level2Score"));
        Assert.Equal(0, Pref("GameRow"));
    }

    [Fact]
    public void MusicAndSoundTogglesFlipPrefsButtonsAndPlayback()
    {
        AudioSource music = Get<AudioSource>("Music");
        Assert.True(music.isPlaying);
        // ToggleMusic flips the Music pref, the toggle button and playback together.
        Run("send Buttons ToggleMusic");
        Assert.Equal(0, Pref("Music"));
        Assert.False(Get<tk2dUIToggleButton>("MusicButton").IsOn);
        Assert.False(music.isPlaying);
        // Turning music back on is checked only after 1.5 s of game time.
        Run("send Buttons ToggleMusic", "wait 1.5");
        Assert.Equal(1, Pref("Music"));
        Assert.True(music.isPlaying);
        Run("send Buttons ToggleAudio");
        Assert.Equal(0, Pref("Audio"));
        Assert.False(Get<tk2dUIToggleButton>("AudioButton").IsOn);
        // With Audio at 0, a part click in the wardrobe plays nothing on Top's AudioSource, so the
        // pref carries into scenes loaded later.
        Run("scene Customize", "send Body1 OnMouseUpAsButton");
        Assert.Empty(Get<AudioSource>("Top").played);
    }

    [Fact]
    public void LevelSelectorShowsStarsOpensUnlockedLevelsOnly()
    {
        // Two levels are unlocked and level 1 has two stars, so level 3 lies past the limit and
        // must show the locked sprite.
        PlayerPrefs.SetInt("LevelsUnlocked", 2);
        PlayerPrefs.SetInt("Level1Score", 2);
        Run("scene LevelSelector1");
        Assert.Equal("2star", Sprite("LevelButton#1/Stars"));
        Assert.Equal("level_locked", Sprite("LevelButton#3/On"));
        // GoToLevel on a locked button leaves the selector loaded. The SceneLoads count taken
        // before and after proves that unlocked level 2 loads its scene exactly once.
        Run("send LevelButton#3 GoToLevel", "wait 1");
        Assert.Equal("LevelSelector1", Application.loadedLevelName);
        int loads = Engine.SceneLoads;
        Run("send LevelButton#2 GoToLevel", "wait 1");
        Assert.Equal("Rimini_LevelDesign_tmp 2", Application.loadedLevelName);
        Assert.Equal(loads + 1, Engine.SceneLoads);
        // A plain GoToMenu from the first selector leads to WorldMap, not MainMenu.
        Run("scene LevelSelector1", "send LevelButton GoToMenu");
        Assert.Equal("WorldMap", Application.loadedLevelName);
    }

    [Fact]
    public void PlayingALevelRunsIntroGaugeTimerAndPickups()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        Run("scene Rimini_LevelDesign_tmp 3");
        // A level opens in Cinematic and reaches Init within 3 s. A 0.2 s Space hold then launches
        // the top.
        Assert.Equal(GameState.Cinematic, Controller.GetState());
        Run("wait 3");
        Assert.Equal(GameState.Init, Controller.GetState());
        Run("key Space 0.2");
        Assert.Equal(GameState.isPlaying, Controller.GetState());
        // Base speed 10 plus three default parts of speed 4, times the gauge factor 0.5.
        Assert.Equal(11, Get<PlayerManager>("Player").defaultSpeed, 3);
        // Entering the same multiplier twice counts once: its coin is hidden after the first
        // pickup and only one CoinFX is spawned.
        Run("enter Multiplier", "enter Multiplier");
        Assert.Equal(1, Controller.GetMultipliers());
        Assert.False(Get<Renderer>("Multiplier/Coin").enabled);
        Assert.Equal(1, Count("CoinFX(Clone)"));
        Quaternion before = Camera.main.transform.rotation;
        // Tilting turns the camera. One second later the CoinFX is gone and the timer has passed 1
        // s.
        Run("tilt 0 0.8 0", "wait 1");
        Assert.NotEqual(before, Camera.main.transform.rotation);
        Assert.Equal(0, Count("CoinFX(Clone)"));
        Assert.True(Controller.GetTime() > 1);
        Assert.Equal("Wall0", Get<Renderer>("WallMesh").material.name);
        Assert.StartsWith("30.00 FPS", Get<GUIText>("FPS").text);
    }

    [Fact]
    public void TheLevelsTopIsBuiltFromTheSavedSet()
    {
        // 1200 money covers the three set-2 parts. As in WardrobeChoosesBuysAndSaves, the first
        // SetSetting buys and the second saves the chosen IDs.
        PlayerPrefs.SetInt("Money", 1200);
        Run("scene Customize", "send Body2 OnMouseUpAsButton", "send Crou2 OnMouseUpAsButton",
            "send Mehmaz2 OnMouseUpAsButton", "send Top SetSetting", "send Top SetSetting");
        Assert.Equal(2, Pref("BodyID"));
        Run("scene Rimini_LevelDesign_tmp 0");
        // The level builds the top from the saved IDs in Body, Crou, Mehmaz order. Each set-2 part
        // adds 4 to the base mass 1 (giving 13) and 2 to the base speed 10 (giving 16), and the
        // full set gives Bounce 1.
        GameObject player = Obj("Player");
        Assert.Equal(new[] { "Body2(Clone)", "Crou2(Clone)", "Mehmaz2(Clone)" },
            player.GetComponentsInChildren<Part>().Select(p => p.gameObject.name));
        Assert.Equal(1 + 3 * 4, player.GetComponent<Rigidbody>().mass);
        Assert.Equal(10 + 3 * 2, player.GetComponent<PlayerManager>().defaultSpeed);
        Assert.Equal(1, player.GetComponent<PlayerManager>().Bounce);
    }

    [Fact]
    public void LevelEndScoresAndSaves()
    {
        // Starting from 50 money, a three-star finish of level 3 adds the +100 reward (150 in all)
        // and 100 to TotalScore. It stores the stars as Level3Score and the rounded play time as
        // TimeSpent, and unlocks level 4.
        PlayerPrefs.SetInt("Money", 50);
        Finish(3);
        Assert.Equal(GameState.isEnding, Controller.GetState());
        Assert.Equal("3star_score", Sprite("Stars"));
        Assert.Equal("+100", Get<TextMesh>("Reward").text);
        Assert.Equal(150, Pref("Money"));
        Assert.Equal(100, Pref("TotalScore"));
        Assert.Equal(3, Pref("Level3Score"));
        Assert.Equal(Mathf.RoundToInt(Controller.GetTime()), Pref("TimeSpent"));
        Assert.Equal(4, Pref("LevelsUnlocked"));
    }

    [Fact]
    public void PauseResumeAndReplay()
    {
        Play(3);
        // Each tap during play moves the PausePanel: to x 4 after the first tap, to x 6 after the
        // second.
        Run("wait 0.5", "tap", "wait 0.5");
        Assert.Equal(new Vector3(4, 0, 0), Obj("PausePanel").transform.position);
        Run("tap", "wait 0.5");
        Assert.Equal(new Vector3(6, 0, 0), Obj("PausePanel").transform.position);
        // After UnpauseGame the game is still paused at 2 s and is playing again by 4 s. The
        // Duplicator taken before the pause has left two players.
        Run("enter Multiplier", "enter Key", "enter Duplicator", "send GUI PauseGame");
        Assert.Equal(GameState.isPaused, Controller.GetState());
        Run("send GUI UnpauseGame", "wait 2");
        Assert.Equal(GameState.isPaused, Controller.GetState());
        Run("wait 2");
        Assert.Equal(GameState.isPlaying, Controller.GetState());
        Assert.Equal(2, Count("Player") + Count("Player(Clone)"));
        // ReplayLevel resets the run: one player, state Init, time 0, the multiplier coin shown
        // again and a Door present. The level can then be launched again, and reaching the
        // objective with two clones ends it.
        Run("send GUI PauseGame", "send GUI ReplayLevel", "wait 2");
        Assert.Equal(1, Count("Player(Clone)") + Count("Player"));
        Assert.Equal(GameState.Init, Controller.GetState());
        Assert.Equal(0, Controller.GetTime());
        Assert.True(Get<Renderer>("Multiplier/Coin").enabled);
        Assert.NotNull(Obj("Door"));
        Run("key Space 0.2", "enter Duplicator", "enter Objective", "wait 1");
        Assert.Equal(2, Count("Player(Clone)"));
        Assert.Equal(GameState.isEnding, Controller.GetState());
    }

    [Fact]
    public void LeavingALevel()
    {
        Finish(3);
        // NextLevel shows a loading screen whose tip starts with Astuce within 0.8 s, and has
        // level 4 loaded by 1.8 s. Moving on this way leaves GameRow at 1.
        Run("send GUI NextLevel", "wait 0.8");
        Assert.StartsWith("Astuce", Get<TextMesh>("LoadingScreen").text);
        Run("wait 1");
        Assert.Equal("Rimini_LevelDesign_tmp 4", Application.loadedLevelName);
        Assert.Equal(1, Pref("GameRow"));
        Finish(4);
        // From level 4, GoToMenu returns to LevelSelector1. Going to the wardrobe from level 5
        // stores LastSceneID as 8 plus the level, 13.
        Run("send GUI GoToMenu", "wait 1.5");
        Assert.Equal("LevelSelector1", Application.loadedLevelName);
        Finish(5);
        Run("send GUI GoToCustomizeScreen");
        Assert.Equal("Customize", Application.loadedLevelName);
        Assert.Equal(8 + 5, Pref("LastSceneID"));
    }

    [Fact]
    public void InPlayAchievementsAndEndTrophies()
    {
        Play(3);
        // A saw death in play opens trophy 41 and shows its banner. A second one 6 s later leaves
        // the AchievementPanel at y 6, and at the objective two trophies are listed while DeathSaw
        // has counted both deaths.
        Run("send AchManager isDead Saw", "wait 1.5");
        Assert.Equal(1, Pref("Achievement41"));
        Assert.Equal("Trophée 41", Get<TextMesh>("BannerTitle").text);
        Run("wait 6", "send AchManager isDead Saw", "wait 2");
        Assert.Equal(new Vector3(0, 6, 0), Obj("AchievementPanel").transform.position);
        Run("enter Objective", "wait 3");
        Assert.Equal(2, Count("Trophy(Clone)"));
        Assert.Equal(2, Pref("DeathSaw"));
        // Selecting the first trophy shows 41's texts. DeleteAchievementPanel then removes both
        // the listed trophies and the end panel.
        Run("send Trophy#1 Select");
        Assert.Equal("Trophée 41", Get<TextMesh>("EndTitle").text);
        Assert.Equal("Description du trophée 41", Get<TextMesh>("EndDesc").text);
        Run("send AchManager DeleteAchievementPanel");
        Assert.Equal(0, Count("Trophy(Clone)"));
        Assert.Null(Obj("EndAchievementPanel"));
    }

    [Fact]
    public void AchievementsMenuShowsOpenAndLockedTrophies()
    {
        // Opening the menu lists all 45 trophies and opens trophy 45 itself. Trophy 3, set open
        // beforehand, shows its number as sprite, while trophy 2 shows the locked one.
        PlayerPrefs.SetInt("Achievement3", 1);
        PlayerPrefs.SetInt("LastSceneID", 5);
        Run("scene AchievementsMenu");
        Assert.Equal(45, Count("Trophy(Clone)"));
        Assert.Equal(1, Pref("Achievement45"));
        Assert.Equal("3", Sprite("Trophy#3"));
        Assert.Equal("locked", Sprite("Trophy#2"));
        // The reward of 30 for trophy 3, like 450 for trophy 45, is ten times the number. With
        // LastSceneID 5 the back button goes to Customize.
        Run("send Trophy#3 Select");
        Assert.Equal("Trophée 3", Get<TextMesh>("Title").text);
        Assert.Equal("Description du trophée 3", Get<TextMesh>("Description").text);
        Assert.Equal("30", Get<tk2dTextMesh>("Reward").shown);
        Run("send MainCamera BackToMenu");
        Assert.Equal("Customize", Application.loadedLevelName);
    }

    [Fact]
    public void WardrobeChoosesBuysAndSaves()
    {
        // Clicking Body1 moves the speed slider and shows its price, 100. After F the money reads
        // 400, and buying leaves 300, marks Part1 owned and opens trophies 26 and 29. A second
        // SetSetting saves BodyID 1 and goes to MainMenu.
        Run("scene Customize");
        float speedPos = Obj("SpeedSlider").transform.position.x;
        Run("send Body1 OnMouseUpAsButton");
        Assert.NotEqual(speedPos, Obj("SpeedSlider").transform.position.x);
        Assert.Equal("- 100", Get<TextMesh>("PriceText").text);
        Run("key F 0.1");
        Assert.Equal(400, Pref("Money"));
        Run("send Top SetSetting");
        Assert.Equal(1, Pref("Part1"));
        Assert.Equal(300, Pref("Money"));
        Assert.Equal(1, Pref("Achievement26"));
        Assert.Equal(1, Pref("Achievement29"));
        Run("send Top SetSetting");
        Assert.Equal(1, Pref("BodyID"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void SharingALevelAndATrophy()
    {
        // The share texts reach Console.Out, so it is captured here and restored in finally even
        // when an assert fails.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Finish(3);
            Run("send GUI FBShare", "wait 0.2");
            // Sharing a level opens trophy 39; sharing a trophy opens 38.
            Assert.Equal(1, Pref("Achievement39"));
            Assert.Contains(Environment.UserName + " à remporté le niveau 3 en", output.ToString());
            Run("send Trophy FBshare", "wait 0.2");
            Assert.Equal(1, Pref("Achievement38"));
            Assert.Contains(Environment.UserName + " à débloqué un trophée !!", output.ToString());
        }
        finally { Console.SetOut(console); }
    }

    [Fact]
    public void StatsArePostedEncrypted()
    {
        // The stats handler is wrapped so that each post records the decoded byte length of field
        // q, then the call is passed on unchanged.
        var blocks = new List<int>();
        var receive = WWW.handlers["stats.example"];
        WWW.handlers["stats.example"] = (url, fields) =>
        {
            blocks.Add(Convert.FromBase64String(fields["q"]).Length);
            return receive(url, fields);
        };
        Finish(3);
        Run("send GUI GoToMenu", "wait 1.5");
        // Leaving after a finish without a share posts nothing. After FBShare one 512-byte block
        // is posted, SendAuth posts two more and stores the user name as Name.
        Assert.Empty(blocks);
        Finish(3);
        Run("send GUI FBShare", "send GUI GoToMenu", "wait 1.5");
        Assert.Equal(new[] { 512 }, blocks);
        Run("send Analytics SendAuth", "wait 0.2");
        Assert.Equal(new[] { 512, 512, 512 }, blocks);
        Assert.Equal(Environment.UserName, PlayerPrefs.GetString("Name"));
    }

    [Fact]
    public void CreditsShowTheirText()
    {
        Run("scene Credits");
        Assert.StartsWith("Trombiya est un jeu 100% marocain", Get<TextMesh>("Credits").text);
    }

    [Fact]
    public void CornersArePinnedToTheScreen()
    {
        // With the camera placed on CamZoom, Bord1 and Bord2 sit at the bottom screen corners, 8
        // units deep, with 800 as the right edge's x.
        Run("scene Rimini_LevelDesign_tmp 1");
        Camera cam = Camera.main;
        Transform zoom = Obj("CamZoom").transform;
        cam.transform.position = zoom.position;
        cam.transform.rotation = zoom.rotation;
        Assert.Equal(cam.ScreenToWorldPoint(new Vector3(0, 0, 8)), Obj("Bord1").transform.position);
        Assert.Equal(cam.ScreenToWorldPoint(new Vector3(800, 0, 8)), Obj("Bord2").transform.position);
    }
}
