// The game's scenes, built in code as the engine's editor would have saved them: the objects the
// scripts look up, with their names, tags and every field they read. Art and sound are blank
// placeholders.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Build order sets the scene indices that Application.loadedLevel reports. MainMenu is 0, the
    /// scene Host loads first; WorldMap is 1; LevelSelector1 to 3 are 2 to 4; Customize is 5;
    /// AchievementsMenu is 6; Credits is 7. Level n is 8 + n, so level 60 is 68.
    /// </summary>
    public static void Register()
    {
        Engine.AddScene("MainMenu", MainMenu);
        // WorldMap builds nothing, so loading it leaves only the objects kept across loads.
        Engine.AddScene("WorldMap", () => { });
        for (int world = 1; world <= 3; world++)
        {
            // The copy matters: a for loop's variable is one variable shared by every lambda, so
            // capturing world directly would make every selector build world 4.
            int w = world;
            Engine.AddScene("LevelSelector" + w, () => LevelSelector(w));
        }
        Engine.AddScene("Customize", Customize);
        Engine.AddScene("AchievementsMenu", AchievementsMenu);
        // Credits is a single object holding a TextEdit and a TextMesh.
        Engine.AddScene("Credits", () => Add<TextEdit>(Obj("Credits")).gameObject.AddComponent<TextMesh>());
        for (int level = 0; level <= 60; level++)
        {
            // This is the same capture copy as above; without it, every level scene would get id
            // 61.
            int id = level;
            Engine.AddScene("Rimini_LevelDesign_tmp " + id, () => Level(id));
        }
    }

    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    /// <summary>
    /// The tag is set only when one is given. The position is applied after parenting, so it is
    /// local to the parent; the default puts the object at the parent's origin, or at the world
    /// origin when there is no parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, string tag = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = position;
        return go;
    }

    static T Add<T>(GameObject go) where T : Component, new() { return go.AddComponent<T>(); }

    static TextMesh Text(string name, GameObject parent, Vector3 position = default) { return Add<TextMesh>(Obj(name, parent, null, position)); }

    /// <summary>
    /// The sprite name is set only when given; otherwise the sprite keeps whatever a new tk2dSprite
    /// starts with.
    /// </summary>
    static tk2dSprite Sprite(string name, GameObject parent, string sprite = null)
    {
        tk2dSprite s = Add<tk2dSprite>(Obj(name, parent));
        if (sprite != null) s.SetSprite(sprite);
        return s;
    }

    /// <summary>
    /// Makes count clips named name0, name1 and so on, so Clips("coin", 5) gives coin0 to coin4.
    /// </summary>
    static AudioClip[] Clips(string name, int count) { return Enumerable.Range(0, count).Select(i => new AudioClip(name + i)).ToArray(); }

    static Camera MainCamera() { return Add<Camera>(Obj("Main Camera", null, "MainCamera", V(0, 1, -10))); }

    /// <summary>
    /// Each call builds a new music prefab, out of the scene, with clips in the order menu, world1,
    /// world2, world3. The main menu and every level make their own.
    /// </summary>
    static GameObject MusicPrefab()
    {
        GameObject music = Obj("Music", null, "Music");
        Add<AudioSource>(music);
        Add<MusicManager>(music).bgmClips = new[] { new AudioClip("menu"), new AudioClip("world1"), new AudioClip("world2"), new AudioClip("world3") };
        return Engine.MakePrefab(music);
    }

    static void MainMenu()
    {
        MainCamera();
        AchievementsLoader loader = Add<AchievementsLoader>(Obj("Loader"));
        // The title, description and reward arrays have 46 entries, indices 0 to 45. Reward i is
        // 10 * i, so entry 3 pays 30.
        loader.achievementsNumber = 45;
        loader.achievementTitle = Enumerable.Range(0, 46).Select(i => "Trophée " + i).ToArray();
        loader.achievementDesc = Enumerable.Range(0, 46).Select(i => "Description du trophée " + i).ToArray();
        loader.achievementReward = Enumerable.Range(0, 46).Select(i => 10 * i).ToArray();
        GameObject buttons = Obj("Buttons");
        AudioSetup setup = Add<AudioSetup>(buttons);
        setup.musicButton = Add<tk2dUIToggleButton>(Obj("MusicButton", buttons, null, V(-1, 0, 0))).gameObject;
        setup.audioButton = Add<tk2dUIToggleButton>(Obj("AudioButton", buttons, null, V(1, 0, 0))).gameObject;
        setup.bmgManager = MusicPrefab();
    }

    /// <summary>
    /// Lays out twenty level buttons in five columns and four rows, 2 apart. Button k sits at x 2 *
    /// (k % 5) and y -2 * (k / 5), so k = 7 is at (4, -2). levelID is (world - 1) * 20 + k + 1, so
    /// world 1 covers 1 to 20 and world 3 ends at 60.
    /// </summary>
    static void LevelSelector(int world)
    {
        Add<Camera>(Obj("GUICamera", null, "GUICamera"));
        for (int k = 0; k < 20; k++)
        {
            GameObject b = Obj("LevelButton", null, null, V(k % 5 * 2, -(k / 5) * 2, 0));
            Add<AudioSource>(b);
            Add<Collider>(b);
            LevelButtonScript s = Add<LevelButtonScript>(b);
            s.levelID = (world - 1) * 20 + k + 1;
            s.onStateButton = Sprite("On", b);
            s.offStateButton = Sprite("Off", b);
            s.starSprite = Sprite("Stars", b);
            s.levelNbr = Text("Number", b);
            s.onStateSprName = "level_on";
            s.offStateSprName = "level_off";
            s.lockedStateName = "level_locked";
            s.clickSound = new AudioClip("click");
        }
    }

    /// <summary>
    /// This order is the order of the parts arrays a level builds, and Player reads those arrays by
    /// this index.
    /// </summary>
    static readonly ButtonType[] partTypes = { ButtonType.Body, ButtonType.Crou, ButtonType.Mehmaz };

    /// <summary>The part behind wardrobe button k of a type: the first of each type is part 0 (free),
    /// the others are priced by their part id, the second has the fall bonus and a magnet weakness
    /// and the third is of set 1 with the bounce bonus.</summary>
    static int PartID(ButtonType type, int k) { return k == 0 ? 0 : 1 + 2 * (int)type + k - 1; }
    /// <summary>
    /// Parts get heavier and slower as k rises: k = 0 has mass 2 and speed 4, and k = 2 has mass 4
    /// and speed 2.
    /// </summary>
    static int Mass(int k) { return 2 + k; }
    static int Speed(int k) { return 4 - k; }
    /// <summary>
    /// k = 1 gets noFall and k = 2 gets noBounce; any other k gets disabled. The weakness is
    /// disabled for every k but 1.
    /// </summary>
    static TopFlags Bonus(int k) { return k == 2 ? TopFlags.noBounce : k == 1 ? TopFlags.noFall : TopFlags.disabled; }
    static TopFlags Weakness(int k) { return k == 1 ? TopFlags.weakMagnet : TopFlags.disabled; }

    /// <summary>The part prefabs of one type, shared by Customize and the levels: element k is
    /// what button k chooses.</summary>
    static GameObject[] Parts(ButtonType type)
    {
        return Enumerable.Range(0, 3).Select(k =>
        {
            GameObject go = Obj(type.ToString() + k);
            Part p = Add<Part>(go);
            p.partID = PartID(type, k);
            p.objectMass = Mass(k);
            p.objectSpeed = Speed(k);
            p.bonusFlag = Bonus(k);
            p.weaknessFlag = Weakness(k);
            Add<MeshFilter>(go).mesh = new Mesh(type.ToString() + k);
            Add<MeshRenderer>(go).material = new Material(type.ToString() + k);
            return Engine.MakePrefab(go);
        }).ToArray();
    }

    static void Customize()
    {
        MainCamera();
        // Tagged Player, like the in-level player.
        GameObject top = Obj("Top", null, "Player");
        Add<AudioSource>(top);
        customMeshLoader loader = Add<customMeshLoader>(top);
        loader.bodyPos = Obj("BodyPos", top, null, V(0, 1, 0)).transform;
        loader.crouPos = Obj("CrouPos", top, null, V(0, 0.5f, 0)).transform;
        loader.mehmazPos = Obj("MehmazPos", top).transform;
        loader.parent = top.transform;
        loader.speedSlider = Slider("SpeedSlider");
        loader.weightSlider = Slider("WeightSlider");
        loader.bonusText = Text("BonusText", null, V(3, 1, 0));
        loader.weakText = Text("WeakText", null, V(3, 0, 0));
        loader.priceText = Text("PriceText", null, V(3, -1, 0));
        loader.moneyIndicator = Text("MoneyText", null, V(3, 2, 0));
        loader.saveBuyButton = Sprite("SaveBuyButton", null, "save_buy");
        loader.saveButton = Obj("SaveButton", null, null, V(3, -2, 0));
        loader.buyButton = Obj("BuyButton", null, null, V(3, -2, 0));
        loader.BodyParts = Parts(ButtonType.Body);
        loader.CrouParts = Parts(ButtonType.Crou);
        loader.MehmazParts = Parts(ButtonType.Mehmaz);
        // Meshes are taken only for the body; crou and mehmaz parts contribute materials alone.
        // All are read back from the part prefabs, so element k matches button k.
        loader.BodyMeshes = loader.BodyParts.Select(p => p.GetComponent<MeshFilter>().mesh).ToArray();
        loader.BodyMaterials = loader.BodyParts.Select(p => p.renderer.material).ToArray();
        loader.CrouMaterials = loader.CrouParts.Select(p => p.renderer.material).ToArray();
        loader.MehmazMaterials = loader.MehmazParts.Select(p => p.renderer.material).ToArray();
        loader.rotatingSpeed = 30;
        loader.achievementPanel = Obj("AchievementPanel", null, null, V(0, 6, 0));
        loader.titleText = Text("AchievementTitle", loader.achievementPanel);
        loader.achievementFinalPosition = V(0, 3, 0);
        loader.clickSound = new AudioClip("click");
        loader.buySound = new AudioClip("buy");
        loader.errorSound = new AudioClip("error");
        foreach (ButtonType type in partTypes)
            for (int k = 0; k < 3; k++) PartButton(type, k);
    }

    static SliderScript Slider(string name)
    {
        // Only the slider named SpeedSlider sits at y 1; any other name, such as WeightSlider,
        // sits at y 0. Both get value bounds 0 to 15 and position bounds -1 to 1.
        SliderScript s = Add<SliderScript>(Obj(name, null, null, V(-3, name == "SpeedSlider" ? 1 : 0, 0)));
        s.minValue = 0;
        s.maxValue = 15;
        s.minPos = -1;
        s.maxPos = 1;
        return s;
    }

    static void PartButton(ButtonType type, int k)
    {
        // One wardrobe button per type and index. x is -2, 0 or 2 for k = 0, 1, 2, and the row is
        // y -2 - (int)type, so types with distinct values land on distinct rows.
        GameObject b = Obj(type.ToString() + k, null, "PartButton", V(-2 + 2 * k, -2 - (int)type, 0));
        Add<Collider>(b);
        ButtonScript s = Add<ButtonScript>(b);
        s.buttonType = type;
        s.objectID = k;
        // With (int)type as t, PartID gives 0 for k = 0, 1 + 2t for k = 1 and 2 + 2t for k = 2, so
        // each type owns two consecutive ids. The price is 100 per id, so the k = 0 part costs 0.
        s.partID = PartID(type, k);
        s.price = 100 * s.partID;
        s.mass = Mass(k);
        s.speed = Speed(k);
        s.bonusFlag = Bonus(k);
        s.weakFlag = Weakness(k);
        // Only body button 1 is golden, and only the third button of each type (k = 2) belongs to
        // set 1.
        s.isGolden = type == ButtonType.Body && k == 1;
        s.setID = k == 2 ? 1 : 0;
        s.backgroundSprite = Sprite("Background", b, "holder");
        s.thumbSprite = Sprite("Thumb", b);
        s.lockedSpriteName = "locked_thumb";
        // The unlocked thumbnail name is the type and index followed by _thumb, for example
        // Body0_thumb.
        s.unlockedSpriteName = type.ToString() + k + "_thumb";
        s.savedBackground = "savedHolder";
        s.onHoverSprite = "selectedHolder";
        s.onReleaseSprite = "holder";
        GameObject priceTag = Obj("PriceTag", b);
        s.priceText = Text("Price", priceTag);
        s.priceObject = s.priceText.gameObject;
        s.ownedSprite = Sprite("Owned", b, "owned").gameObject;
    }

    /// <summary>A trophy: its icon, and the share button that slides out of it.</summary>
    static GameObject TrophyPrefab()
    {
        GameObject trophy = Obj("Trophy", null, "AchievementObject");
        Add<Collider>(trophy);
        AchievementsObject a = Add<AchievementsObject>(trophy);
        a.achievementSprite = Add<tk2dSprite>(trophy);
        a.FBShareButton = Add<Collider>(Obj("ShareButton", trophy)).gameObject;
        // The share button's collider starts disabled.
        a.FBShareButton.collider.enabled = false;
        return Engine.MakePrefab(trophy);
    }

    static void AchievementsMenu()
    {
        Camera cam = MainCamera();
        // The manager sits on the main camera rather than on an object of its own.
        AchievementsManager m = Add<AchievementsManager>(cam.gameObject);
        m.titleText = Text("Title", null, V(0, 3, 0));
        m.descriptionText = Text("Description", null, V(0, 2.5f, 0));
        m.moneyReward = Add<tk2dTextMesh>(Obj("Reward", null, null, V(0, 2, 0)));
        m.totalMoneyIndicator = Add<tk2dTextMesh>(Obj("Money", null, null, V(4, 3, 0)));
        m.AchievementNbr = 45;
        m.startPos = Obj("StartPos", null, null, V(-4, 1, 0)).transform;
        m.startPos2 = Obj("StartPos2", null, null, V(-4, -1, 0)).transform;
        GameObject area = Obj("ScrollArea");
        m.contrainer = Obj("Container", area).transform;
        // The scroll area's content container is the same Container transform the manager holds in
        // contrainer.
        Add<tk2dUIScrollableArea>(area).contentContainer = m.contrainer;
        m.achObj = TrophyPrefab();
    }
}
