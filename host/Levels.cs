// The level scenes "Rimini_LevelDesign_tmp 0" to "Rimini_LevelDesign_tmp 60": one builder, the
// level's number from its scene name. Placeholder art and sound are blank.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Makes a throwaway effect template. The object carries AutoDestruct with the given life, and
    /// Engine.MakePrefab takes it out of the scene, so it is neither found nor updated until a
    /// script copies it. SpawnFX gets a life of 1 and each CoinFX gets 0.5.
    /// </summary>
    static GameObject Prefab(string name, float life)
    {
        GameObject fx = Obj(name);
        Add<AutoDestruct>(fx).life = life;
        return Engine.MakePrefab(fx);
    }

    /// <summary>
    /// Assembles a player with its MeshLoader. parts must hold one prefab array per entry of
    /// partTypes, in that order: parts[0] feeds BodyParts, parts[1] CrouParts and parts[2]
    /// MehmazParts. Reordering partTypes would hand the loader the wrong parts.
    /// </summary>
    static GameObject Player(GameObject[][] parts)
    {
        // The Player tag is what Host.Find and the enter command's default second object match. A
        // y of 0.5 puts the player at the height of the triggers placed below.
        GameObject player = Obj("Player", null, "Player", V(0, 0.5f, 0));
        Add<PlayerManager>(player).defaultSpeed = 10;
        Add<Rigidbody>(player);
        Add<Collider>(player);
        MeshLoader loader = Add<MeshLoader>(player);
        // The three anchors are children, so their positions are relative to the player: body at
        // local y 1, crou at 0.5 and mehmaz at the player's own origin.
        loader.bodyPos = Obj("BodyPos", player, null, V(0, 1, 0)).transform;
        loader.crouPos = Obj("CrouPos", player, null, V(0, 0.5f, 0)).transform;
        loader.mehmazPos = Obj("MehmazPos", player).transform;
        loader.parent = player.transform;
        loader.BodyParts = parts[0];
        loader.CrouParts = parts[1];
        loader.MehmazParts = parts[2];
        return player;
    }

    static GameObject Trigger(string name, string tag, Vector3 position)
    {
        GameObject go = Obj(name, null, tag, position);
        Add<Collider>(go);
        return go;
    }

    /// <summary>
    /// Builds one level scene. id is only written to GameManager.LevelID, so all 61 level scenes
    /// get this same layout and differ only in that number.
    /// </summary>
    static void Level(int id)
    {
        // The loading screen is made a prefab and filed as the resource "LoadingScreen".
        // AddResource replaces any entry under that path, so each level build leaves its newest
        // copy there.
        GameObject loading = Obj("LoadingScreen");
        Add<TextMesh>(loading);
        Add<LoadingScreen>(loading).hints = new[] { "Astuce 1", "Astuce 2", "Astuce 3" };
        Engine.AddResource("LoadingScreen", Engine.MakePrefab(loading));

        // Built once and passed to both Player calls, so the player prefab and the live player
        // choose from the same part prefabs.
        GameObject[][] parts = partTypes.Select(Parts).ToArray();
        GameObject controllerObj = Obj("GameController", null, "GameController");
        Add<AudioSource>(controllerObj);
        GameManager controller = Add<GameManager>(controllerObj);
        controller.LevelID = id;
        controller.baseTime = 60;
        controller.MaxBaseMoney = 100;
        // The controller keeps a prefab player that is out of the scene. The live player further
        // down is a separate object built from the same parts.
        controller.playerObj = Engine.MakePrefab(Player(parts));
        controller.spawnFX = Prefab("SpawnFX", 1);
        controller.bgmManager = MusicPrefab();
        GameObject analytics = Obj("Analytics", null, "Analytics");
        Add<DataCollector>(analytics);
        controller.analyticsObj = Engine.MakePrefab(analytics);
        // camZoom and gameCamPosition are bare scene objects used only for their transforms.
        // gameCamPosition sits behind and above the origin and is pitched 20 degrees about x.
        controller.camZoom = Obj("CamZoom", null, null, V(0, 2, -4)).transform;
        controller.gameCamPosition = Obj("GameCamPosition", null, null, V(0, 5, -10)).transform;
        controller.gameCamPosition.rotation = Quaternion.Euler(20, 0, 0);

        Camera cam = MainCamera();
        // The orbit script goes on the main camera with a CameraTarget object at the origin as its
        // target, and xMinLimit and xMaxLimit bound it to -30 and 30.
        MouseOrbitImproved orbit = Add<MouseOrbitImproved>(cam.gameObject);
        orbit.target = Obj("CameraTarget").transform;
        orbit.xMinLimit = -30;
        orbit.xMaxLimit = 30;
        // GUIText positions are viewport fractions, so (0.02, 0.95) is near the top-left corner of
        // the screen.
        GameObject fps = Obj("FPS", null, null, V(0.02f, 0.95f, 0));
        Add<GUIText>(fps);
        Add<InputDebug>(fps);

        controller.GUIManager = GUI();
        // The controller does not reference the achievement listener; it is reachable only by its
        // AchManager tag or name.
        AchListener();

        GameObject slider = Obj("Slider", null, null, V(0, -6, 0));
        controller.sliderObj = slider;
        // The Jauge starts at local x -2, the same as xMin, so it begins at the left end of its -2
        // to 2 range.
        GameObject jaugeObj = Obj("Jauge", slider, null, V(-2, 0, 0));
        Add<AudioSource>(jaugeObj);
        Add<Collider>(jaugeObj);
        JaugeScript jauge = Add<JaugeScript>(jaugeObj);
        jauge.xMin = -2;
        jauge.xMax = 2;
        jauge.DepthMask = Add<tk2dUIMask>(Obj("Mask", slider));
        jauge.finalPosition = V(0, -3, 0);
        jauge.whoosh = new AudioClip("whoosh");
        jauge.sliderSound = new AudioClip("slider");

        // This is the live player. Its return value is dropped, so it is reached only by lookup,
        // by its Player name or tag.
        Player(parts);
        Add<ObjectiveScript>(Trigger("Objective", "Objective", V(0, 0.5f, 20)));
        // Places three multiplier coins at z 5, 10 and 15 (5 + 5 * i for i = 0, 1, 2). Each has a
        // Coin child with a renderer, its own CoinFX prefab and a rotationSpeed of 90.
        for (int i = 0; i < 3; i++)
        {
            GameObject multiplier = Trigger("Multiplier", "Multiplier", V(0, 0.5f, 5 + 5 * i));
            CollectibleScript c = Add<CollectibleScript>(multiplier);
            c.meshTransform = Obj("Coin", multiplier).transform;
            Add<MeshRenderer>(c.meshTransform.gameObject);
            c.feedbackObject = Prefab("CoinFX", 0.5f);
            c.rotationSpeed = 90;
        }
        Add<Duplicator>(Trigger("Duplicator", "Duplicator", V(2, 0.5f, 8)));
        // The door has no tag, so lookups find it only by the name "Door". The key at z 12 comes
        // before the door at z 16, which comes before the objective at z 20, and the key holds the
        // door in its door field.
        GameObject door = Trigger("Door", null, V(0, 0.5f, 16));
        Add<MeshRenderer>(door);
        Add<DoorKeyScript>(Trigger("Key", "Key", V(-2, 0.5f, 12))).door = door;
        WallTexParser walls = Add<WallTexParser>(Obj("Walls"));
        // Nine wall materials, named Wall0 to Wall8 and indexed 0 to 8.
        walls.WallTextures = Enumerable.Range(0, 9).Select(i => new Material("Wall" + i)).ToArray();
        walls.mesh = Obj("WallMesh", walls.gameObject);
        Add<MeshFilter>(walls.mesh);
        Add<MeshRenderer>(walls.mesh);
        walls.meshObject = new Mesh("Walls");
        Add<bord>(Obj("Bord1")).type = 1;
        Add<bord>(Obj("Bord2")).type = 2;
    }

    /// <summary>
    /// Builds the HUD and end screen, returned for GameManager.GUIManager. Each panel starts away
    /// from the final position stored for it: the GUI object at y 10 with finalPosition at the
    /// origin, the pause panel at x 6 with 4 as its final x, and the workshop panel at y -10 with
    /// -3 as its final y.
    /// </summary>
    static GameGUIManager GUI()
    {
        GameObject gui = Obj("GUI", null, null, V(0, 10, 0));
        Add<AudioSource>(gui);
        GameGUIManager g = Add<GameGUIManager>(gui);
        g.finalPosition = V(0, 0, 0);
        g.starSprites = Sprite("Stars", gui);
        g.rewardCoinsText = Text("Reward", gui, V(0, -1, 0));
        g.totalCoinsText = Text("TotalCoins", gui, V(0, -2, 0));
        g.gameTimer = Text("Timer", gui, V(0, 1, 0));
        // levelTitle has no parent, so it does not follow the GUI object when that moves.
        g.levelTitle = Text("LevelTitle", null, V(0, 3, 0));
        // Five multiplier slots showing multiplier_holder; the fifth, index 4, starts hidden.
        g.MultiplierSprites = Enumerable.Range(0, 5).Select(i => Sprite("MultiplierSlot" + i, gui, "multiplier_holder")).ToArray();
        g.MultiplierSprites[4].gameObject.SetActive(false);
        g.CameraFade = Add<tk2dSlicedSprite>(Obj("CameraFade"));
        // Alpha is 0, so the fade starts fully transparent.
        g.CameraFade.color = new Color(0, 0, 0, 0);
        g.pausePanel = Obj("PausePanel", null, null, V(6, 0, 0));
        g.pauseFinalPosition = V(4, 0, 0);
        g.pauseWindow = Obj("PauseWindow");
        g.pauseWindow.SetActive(false);
        g.workshopPanel = Obj("WorkshopPanel", null, null, V(0, -10, 0));
        g.workshopFinalPosition = V(0, -3, 0);
        g.FBButtonPanel = Obj("FBButtonPanel", null, null, V(0, -12, 0));
        // Four star effects and five multiplier effects, all children of the GUI, all made
        // inactive right after.
        g.starScoreFeedback = Enumerable.Range(0, 4).Select(i => Obj("StarFX" + i, gui)).ToArray();
        g.multipliersFeedback = Enumerable.Range(0, 5).Select(i => Obj("MultiplierFX" + i, gui)).ToArray();
        foreach (GameObject fx in g.starScoreFeedback.Concat(g.multipliersFeedback)) fx.SetActive(false);
        // The next-level and resume buttons share the spot (2, -3); only the next-level one starts
        // active.
        g.nextLevelButton = Obj("NextButton", gui, null, V(2, -3, 0));
        Add<Collider>(g.nextLevelButton);
        g.nextLevelSprite = Add<tk2dSprite>(g.nextLevelButton);
        g.resumeButton = Obj("ResumeButton", gui, null, V(2, -3, 0));
        g.resumeButton.SetActive(false);
        g.pauseSprite = Sprite("PauseCounter", null, "3");
        // Clips yields star0 to star3 and coin0 to coin4.
        g.starSounds = Clips("star", 4);
        g.coinSounds = Clips("coin", 5);
        g.moneySound = new AudioClip("money");
        g.stampSound = new AudioClip("stamp");
        g.pauseCounterSound = new AudioClip("counter");
        g.clickSound = new AudioClip("click");
        g.panelWhooshSound = new AudioClip("panel");
        g.pauseWhooshSound = new AudioClip("pauseWhoosh");
        g.FBPanelSound = new AudioClip("fb");
        return g;
    }

    /// <summary>
    /// Builds the achievement banner and the end-of-level trophy panel under an object tagged
    /// AchManager. The banner starts at y 6 with 4 as its final position. The end panel and its
    /// title and description texts all start inactive, and achObject is the trophy template.
    /// </summary>
    static void AchListener()
    {
        AchievementListener a = Add<AchievementListener>(Obj("AchManager", null, "AchManager"));
        a.achievementPanel = Obj("AchievementPanel", null, null, V(0, 6, 0));
        a.titleText = Text("BannerTitle", a.achievementPanel);
        a.DescText = Text("BannerDesc", a.achievementPanel, V(0, -0.5f, 0));
        a.achievementFinalPosition = V(0, 4, 0);
        a.endAchievementPanel = Obj("EndAchievementPanel", null, null, V(0, -2, 0));
        a.achTitleText = Text("EndTitle", a.endAchievementPanel, V(0, 1, 0));
        a.achDescText = Text("EndDesc", a.endAchievementPanel, V(0, 0.5f, 0));
        a.achTitleText.gameObject.SetActive(false);
        a.achDescText.gameObject.SetActive(false);
        a.startPos = Obj("TrophyStart", a.endAchievementPanel, null, V(-4, -1, 0)).transform;
        a.container = Obj("TrophyContainer", a.endAchievementPanel).transform;
        a.endAchievementPanel.SetActive(false);
        a.achObject = TrophyPrefab();
        a.achievementSFX = new AudioClip("achievement");
        a.closePanel = new AudioClip("close");
    }
}
