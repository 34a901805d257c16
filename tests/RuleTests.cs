/*
 * Pins down the numbers and branches behind the jobs: star and money formulas, the launch gauge
 * floor, wall ranges, angle and slider arithmetic, trophy counters, part purchases and set
 * bonuses, music fades and where each exit leads. Most tests work through Run commands on loaded
 * scenes. ClampAngle and SliderScript are called directly, the slider on a bare GameObject made in
 * the test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void StarsMoneyAndStampFollowTheTimeRatioAndMultipliers()
    {
        // About 1.6 s of play: a base time of 4 is a ratio near 2.5, 1.6 near 1 and 0.8 near 0.5.
        foreach (var (baseTime, stars) in new[] { (4f, 3), (1.6f, 2), (0.8f, 1) })
        {
            // baseTime is set right after the load and before the launch, so the score at the
            // objective uses it.
            PlayerPrefs.SetInt("LevelsUnlocked", 3);
            Run("scene Rimini_LevelDesign_tmp 3");
            Controller.baseTime = baseTime;
            Run("wait 3", "key Space 0.2", "wait 1", "enter Objective", "wait 8");
            Assert.Equal(stars, Controller.GetScore());
            // Money is 80 times the ratio, clamped to 100 and rounded. Over about 1.6 s, base 4
            // gives 200, clamped to 100; base 1.6 gives about 80 and base 0.8 about 40.
            Assert.Equal(Mathf.RoundToInt(Mathf.Clamp(80 * baseTime / Controller.GetTime(), 0, 100)), Controller.GetMoney());
        }
        Play(3);
        // With three multipliers the count reads 4 and slot 4 shows the stamp. The +200 reward is
        // twice the +100 of LevelEndScoresAndSaves.
        Run("enter Multiplier#1", "enter Multiplier#2", "enter Multiplier#3", "enter Objective", "wait 8");
        Assert.Equal(4, Controller.GetMultipliers());
        Assert.Equal("stamp", Sprite("MultiplierSlot4"));
        Assert.Equal("+200", Get<TextMesh>("Reward").text);
    }

    [Fact]
    public void GaugeFactorHasAFloorAndTouchLaunchesAreCounted()
    {
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        // A 0.03 s Space hold gets the floor factor 0.3 (speed 6.6) and is not counted toward
        // MinSpeedAch. A touch at 0 gets the same floor and is counted. A touch at 5 held 0.5 s
        // gives 0.9375 (20.625) and counts MaxSpeedAch.
        Run("scene Rimini_LevelDesign_tmp 3", "wait 3", "key Space 0.03");
        Assert.Equal(22 * 0.3f, Get<PlayerManager>("Player").defaultSpeed, 3);
        Assert.Equal(0, Pref("MinSpeedAch"));
        Run("scene Rimini_LevelDesign_tmp 3", "wait 3", "touch Jauge 0 0.2");
        Assert.Equal(GameState.isPlaying, Controller.GetState());
        Assert.Equal(22 * 0.3f, Get<PlayerManager>("Player").defaultSpeed, 3);
        Assert.Equal(1, Pref("MinSpeedAch"));
        Run("scene Rimini_LevelDesign_tmp 3", "wait 3", "touch Jauge 5 0.5");
        Assert.Equal(22 * 0.9375f, Get<PlayerManager>("Player").defaultSpeed, 3);
        Assert.Equal(1, Pref("MaxSpeedAch"));
    }

    [Fact]
    public void WallMaterialFollowsTheLevelRanges()
    {
        // Pairs 6/7 and 20/21 check both sides of the first two boundaries; later levels sample
        // the other ranges, and Wall4 and Wall7 are not sampled.
        var expected = new[] { (6, "Wall0"), (7, "Wall1"), (20, "Wall2"), (21, "Wall3"), (40, "Wall5"), (46, "Wall6"), (53, "Wall8") };
        foreach (var (level, wall) in expected)
        {
            Run("scene Rimini_LevelDesign_tmp " + level);
            Assert.Equal(wall, Get<Renderer>("WallMesh").material.name);
        }
    }

    [Fact]
    public void ClampAngleWrapsOneTurnThenClamps()
    {
        // One turn of 360 is added or removed before clamping. -400 becomes -40 and 400 becomes
        // 40, while -800 becomes -440, which the clamp raises to -90.
        Assert.Equal(-40, MouseOrbitImproved.ClampAngle(-400, -90, 90));
        Assert.Equal(40, MouseOrbitImproved.ClampAngle(400, -90, 90));
        Assert.Equal(-90, MouseOrbitImproved.ClampAngle(-800, -90, 90));
    }

    [Fact]
    public void SliderMapsTheValueRangeOntoThePositionRange()
    {
        // Value 5 lies halfway through 0 to 10, so x lies halfway from -1 to 1, at 0. Value 10
        // lands on maxPos, 1.
        SliderScript slider = new GameObject("Slider").AddComponent<SliderScript>();
        slider.minValue = 0;
        slider.maxValue = 10;
        slider.minPos = -1;
        slider.maxPos = 1;
        slider.SetSlider(5);
        Assert.Equal(0, slider.transform.localPosition.x);
        slider.SetSlider(10);
        Assert.Equal(1, slider.transform.localPosition.x);
    }

    [Fact]
    public void TheFiveHundredDeathsTrophyComesAfterFiveHundredAndOne()
    {
        // Starting at 500, a death without a cause reaches 501 but does not open trophy 12. A Hole
        // death opens it, and a further death leaves TotalDeaths at 501.
        PlayerPrefs.SetInt("TotalDeaths", 500);
        Play(3);
        Run("send AchManager isDead");
        Assert.Equal(501, Pref("TotalDeaths"));
        Assert.Equal(0, Pref("Achievement12"));
        Run("send AchManager isDead Hole");
        Assert.Equal(1, Pref("Achievement12"));
        Run("send AchManager isDead");
        Assert.Equal(501, Pref("TotalDeaths"));
    }

    [Fact]
    public void MilestoneTrophiesCountTheOpenOnes()
    {
        // Nine trophies set open (1 to 6 and 11 to 13) open milestone 7 but not 8. Thirty more (14
        // to 43) open 8, 9 and 10.
        foreach (int i in Enumerable.Range(1, 6).Concat(Enumerable.Range(11, 3))) PlayerPrefs.SetInt("Achievement" + i, 1);
        Run("scene AchievementsMenu");
        Assert.Equal(1, Pref("Achievement7"));
        Assert.Equal(0, Pref("Achievement8"));
        foreach (int i in Enumerable.Range(14, 30)) PlayerPrefs.SetInt("Achievement" + i, 1);
        Run("scene AchievementsMenu");
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Pref("Achievement8"), Pref("Achievement9"), Pref("Achievement10") });
    }

    [Fact]
    public void SetSettingSavesOwnedPartsAndRefusesWithoutMoney()
    {
        // With default parts and LastSceneID 6, SetSetting saves three zero IDs and leaves for
        // AchievementsMenu. Picking Mehmaz2 with no money plays the error clip, writes no Part6
        // key and stays in Customize.
        PlayerPrefs.SetInt("LastSceneID", 6);
        Run("scene Customize", "send Top SetSetting");
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Pref("BodyID"), Pref("CrouID"), Pref("MehmazID") });
        Assert.Equal("AchievementsMenu", Application.loadedLevelName);
        Run("scene Customize", "send Mehmaz2 OnMouseUpAsButton", "send Top SetSetting");
        Assert.Equal("error", Get<AudioSource>("Top").played.Last().name);
        Assert.False(PlayerPrefs.HasKey("Part6"));
        Assert.Equal("Customize", Application.loadedLevelName);
    }

    [Fact]
    public void SetFlagsNeedThreeMatchingPartsAndWeaknessesCountDown()
    {
        // A full set 1 gives Bounce 0, Magnet -1 and Fall 1. Moving only MehmazID to 2 breaks the
        // set, and all three return to 0.
        foreach (string key in new[] { "BodyID", "CrouID", "MehmazID" }) PlayerPrefs.SetInt(key, 1);
        Run("scene Rimini_LevelDesign_tmp 0");
        PlayerManager top = Get<PlayerManager>("Player");
        Assert.Equal(new[] { 0, -1, 1 }, new[] { top.Bounce, top.Magnet, top.Fall });
        PlayerPrefs.SetInt("MehmazID", 2);
        Run("scene Rimini_LevelDesign_tmp 0");
        top = Get<PlayerManager>("Player");
        Assert.Equal(new[] { 0, 0, 0 }, new[] { top.Bounce, top.Magnet, top.Fall });
    }

    [Fact]
    public void MusicManagerFadesStopsAndQueues()
    {
        MusicManager music = Get<MusicManager>("Music");
        AudioSource source = music.audio;
        // Fade starts the clip at volume 0 and reaches 1 after its 1 s, looping. FadeOut stops
        // playback within 1.5 s, or switches to nextClip when one is queued.
        music.Fade(music.bgmClips[1], 1, true);
        Assert.Equal(0, source.volume);
        Run("wait 1.1");
        Assert.Equal(1, source.volume);
        Assert.True(source.isPlaying && source.loop);
        music.FadeOut();
        Run("wait 1.5");
        Assert.False(source.isPlaying);
        music.FadeOut();
        music.nextClip = music.bgmClips[0];
        Run("wait 1.5");
        Assert.Equal("menu", source.clip.name);
        // FadeToNextClip keeps the current clip until its fade ends, then switches. Stop halts
        // playback and clears the queue.
        music.nextClip = music.bgmClips[2];
        music.FadeToNextClip();
        Assert.Equal("menu", source.clip.name);
        Run("wait 1.5");
        Assert.Equal("world2", source.clip.name);
        music.Stop();
        Assert.False(source.isPlaying);
        Assert.Null(music.nextClip);
    }

    [Fact]
    public void LeavingRoutesDependOnTheLevel()
    {
        // 1.5 s after the objective, GoToMenu does not leave level 3, whereas after Finish it
        // does.
        Play(3);
        Run("enter Objective", "wait 1.5", "send GUI GoToMenu", "wait 1.5");
        Assert.Equal("Rimini_LevelDesign_tmp 3", Application.loadedLevelName);
        // NextLevel goes to WorldMap after level 20 and to Credits after 60. GoToMenu from 21
        // leads to LevelSelector2.
        foreach (var (level, next) in new[] { (20, "WorldMap"), (60, "Credits") })
        {
            Finish(level);
            Run("send GUI NextLevel", "wait 1.5");
            Assert.Equal(next, Application.loadedLevelName);
        }
        Finish(21);
        Run("send GUI GoToMenu", "wait 1.5");
        Assert.Equal("LevelSelector2", Application.loadedLevelName);
        // Level 0 goes straight into play within 3 s at the full speed of 22, with no gauge
        // factor. Its GoToMenu leads to MainMenu.
        Run("scene Rimini_LevelDesign_tmp 0", "wait 3");
        Assert.Equal(GameState.isPlaying, Controller.GetState());
        Assert.Equal(22, Get<PlayerManager>("Player").defaultSpeed);
        Run("send GUI GoToMenu", "wait 1.5");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
