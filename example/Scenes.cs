/*
 * Builds every scene in code and registers the builders in build order, which
 * Application.LoadLevel indexes: Introduction 0, main menu 1, Cutscene 2, Tutorial 3, Stage1 to
 * Stage9 at 4 to 12, Ending 13 and Credits 14. Each builder makes objects through small helpers
 * that set the name, position and parent. It then attaches components and wires their public
 * fields to one another. Awake runs on the built objects only after the builder returns. The
 * tutorial and the nine stages share one layout. The tutorial differs in its flag, its
 * MovementController, its NextButton and its single flower.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes in build order, built in code as the engine would load them. Missing art stays blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are layer numbers. The masks built from them are 1 &lt;&lt; 8 = 256 for cuttable
    /// pieces and 1 &lt;&lt; 10 = 1024 for pins.
    /// </summary>
    public const int Cuttable = 8, Pin = 10;

    public static void Register()
    {
        // Clearing first keeps a second Register from duplicating scenes and shifting every build
        // index.
        Engine.Scenes.Clear();
        Add("Introduction", Introduction);
        Add(GameCommon.SCENE_MAINMENU, MainMenu);
        Add("Cutscene", Cutscene);
        Add("Tutorial", () => Stage(true));
        // All nine stages use the same builder, with no per-number data. The lambda captures no
        // loop variable.
        for (int i = 1; i <= 9; i++) Add("Stage" + i, () => Stage(false));
        Add(GameCommon.SCENE_ENDING, Ending);
        Add(GameCommon.SCENE_CREDITS, Credits);
    }

    static void Add(string name, Action build) { Engine.Scenes.Add(new KeyValuePair<string, Action>(name, build)); }

    /// <summary>
    /// The position is set after parenting, so x and y are world coordinates whatever the parent; z
    /// is 0.
    /// </summary>
    static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    static AnimationCurve Rise() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); }

    static Image Overlay(string name, Color color)
    {
        Image image = Obj(name).AddComponent<Image>();
        image.color = color;
        return image;
    }

    static Camera MainCamera(float x = 0, float y = 0, float size = 5f)
    {
        GameObject g = Obj("Main Camera", x, y);
        g.tag = "MainCamera";
        // This overrides Obj's z of 0, putting the camera in front of the z = 0 plane it looks
        // along +z toward.
        g.transform.position = new Vector3(x, y, -10);
        Camera camera = g.AddComponent<Camera>();
        camera.orthographicSize = size;
        return camera;
    }

    static PolygonCollider2D Box(GameObject g, float width, float height, bool trigger)
    {
        PolygonCollider2D box = g.AddComponent<PolygonCollider2D>();
        // Points are local and centred on the object. For example, width 0.5 and height 1 give
        // corners from (-0.25, -0.5) to (0.25, 0.5), and the transform's scale then stretches
        // them.
        float w = width / 2, h = height / 2;
        box.points = new[] { new Vector2(-w, -h), new Vector2(w, -h), new Vector2(w, h), new Vector2(-w, h) };
        box.isTrigger = trigger;
        return box;
    }

    static TutorialBox HintBox(string name, bool showing)
    {
        GameObject g = Obj(name);
        g.AddComponent<Image>();
        // A box made hidden stays inactive, so its scripts get no Awake until it is shown.
        g.SetActive(showing);
        return g.AddComponent<TutorialBox>();
    }

    static void Introduction()
    {
        MainCamera();
        GameObject music = Obj("MusicManager");
        // Base volumes as authored; the managers scale them by the saved settings.
        for (int i = 0; i < (int)Music.Count; i++) music.AddComponent<AudioSource>().volume = 0.8f;
        music.AddComponent<MusicManager>();
        GameObject sfx = Obj("SFXManager");
        for (int i = 0; i < (int)SFX.Count; i++) sfx.AddComponent<AudioSource>().volume = 1f;
        sfx.AddComponent<SFXManager>();

        IntroductionUI ui = Obj("Introduction").AddComponent<IntroductionUI>();
        ui.fadeCurve1 = Rise();
        ui.fadeCurve2 = Rise();
        // The logos start fully transparent.
        ui.logo1 = Overlay("Logo1", new Color(1, 1, 1, 0));
        ui.logo2 = Overlay("Logo2", new Color(1, 1, 1, 0));
    }

    static void MainMenu()
    {
        MainCamera();
        GameObject title = Obj("TitleScreen");
        Obj("NewGameButton", 0, -1, title.transform).AddComponent<NewGameButton>();
        GameObject options = Obj("OptionsScreen");
        MainMenuUI ui = Obj("MainMenuUI").AddComponent<MainMenuUI>();
        ui.blackOverlay = Overlay("BlackOverlay", Color.black).gameObject;
        ui.titleScreen = title;
        ui.optionsScreen = options;
        ui.sfxSlider = Obj("SFXSlider", 0, 1, options.transform);
        ui.sfxSlider.AddComponent<Slider>();
        ui.musicSlider = Obj("MusicSlider", 0, -1, options.transform);
        ui.musicSlider.AddComponent<Slider>();
        // The options screen is filled before it is hidden, so its sliders exist but start
        // inactive.
        options.SetActive(false);

        MovingCloudsBehaviour cloud = Obj("Cloud", 8, 3).AddComponent<MovingCloudsBehaviour>();
        cloud.speed = 10f;

        GameObject path = Obj("ButterflyPath");
        Obj("Node0", -4, 2, path.transform);
        Obj("Node1", 0, 3, path.transform);
        Obj("Node2", 4, 2, path.transform);
        Obj("Node3", 0, 0, path.transform);
        // The path nodes are the path object's children, in this order. The butterfly starts on
        // Node0 at (-4, 2).
        Obj("Butterfly", -4, 2).AddComponent<ButterflyEffect>().path = path.AddComponent<SplineInterpolator>();
    }

    static void Cutscene()
    {
        MainCamera();
        BeginningCutsceneUI ui = Obj("CutsceneUI").AddComponent<BeginningCutsceneUI>();
        ui.fadeCurve = Rise();
        ui.overlay = Overlay("Overlay", new Color(0, 0, 0, 0));
        ui.mainMenuOverlay = Overlay("MainMenuOverlay", Color.black);
        // Only the first hint box starts showing. The black MainMenuOverlay starts opaque.
        ui.box1 = HintBox("Box1", true);
        ui.box2 = HintBox("Box2", false);
        ui.box3 = HintBox("Box3", false);
        ui.tapToContinue = HintBox("TapToContinue", false);
    }

    static void Ending()
    {
        MainCamera();
        EndingUI ui = Obj("EndingUI").AddComponent<EndingUI>();
        ui.fadeCurve = Rise();
        ui.backgroundOverlay = Overlay("BackgroundOverlay", new Color(1, 1, 1, 0));
        // The ending keeps only the prompt's GameObject, not its TutorialBox.
        ui.tapToContinue = HintBox("TapToContinue", false).gameObject;
    }

    static void Credits()
    {
        MainCamera();
        Obj("CreditsUI").AddComponent<CreditsUI>();
        GameObject label = Obj("CollectedFlowers");
        label.AddComponent<Text>();
        label.AddComponent<CollectedFlowersUI>();
        GameObject reward = Obj("Reward");
        reward.AddComponent<SpriteRenderer>();
        reward.AddComponent<HideFlowerBehaviour>();
    }

    /// <summary>
    /// One stage, laid out in world units (see the README): ground from x -4 to 4 with its top at y 0 and its
    /// left end an edge; a step from x 4 to 12 with its top at y 0.3; the tree at x 10 on the step with its
    /// pin at its foot; the goal at x 8; the flowers at x 1.5, 3 and 6 (the tutorial has the first only).
    /// </summary>
    static void Stage(bool tutorial)
    {
        GameObject manager = Obj("StageManager");
        // The StageManager, CutController and StageNavigationManager share one object.
        manager.AddComponent<StageManager>().tutorial = tutorial;
        CutController cut = manager.AddComponent<CutController>();
        // The cut and the pieces use the same cuttable mask, so every piece built by Piece can be
        // cut.
        cut.cuttableLayer = 1 << Cuttable;
        cut.pinLayer = 1 << Pin;
        manager.AddComponent<StageNavigationManager>();

        GameObject guide = Obj("CutGuide");
        // The guide is three sprites: the trail object itself, a line segment and an end marker.
        cut.cuttingGuideObject = guide.AddComponent<CutTrailEffect>();
        guide.AddComponent<SpriteRenderer>();
        cut.cuttingGuideObject.lineSegment = Obj("CutLine");
        cut.cuttingGuideObject.lineSegment.AddComponent<SpriteRenderer>();
        cut.cuttingGuideObject.endObject = Obj("CutEnd");
        cut.cuttingGuideObject.endObject.AddComponent<SpriteRenderer>();

        PlayerController player = Player();
        cut.player = player;
        // Only the tutorial gets a MovementController.
        if (tutorial) manager.AddComponent<MovementController>().player = player;

        GameObject border = Obj("StageBorder", 4, 1);
        // The unit trigger box scaled 18 by 10 around (4, 1) spans x -5 to 13 and y -4 to 6. This
        // covers the ground, the step and the air above them.
        border.transform.localScale = new Vector3(18, 10, 1);
        border.tag = GameCommon.TAG_IGNORE_PLAYER_MOVEMENT;
        Box(border, 1, 1, true);
        border.AddComponent<StageBorderBehaviour>();

        // The camera starts at the player's x and y. With size 3 it shows 6 units high and about
        // 10.7 wide.
        CameraBehaviour follow = MainCamera(-1, 0.5f, 3f).gameObject.AddComponent<CameraBehaviour>();
        follow.stageBorder = border;
        follow.followTarget = player.gameObject;
        follow.followMode = CameraFollowMode.Smooth;

        // The ground is centred at (0, -1), 8 by 2, spanning x -4 to 4 and y -2 to 0.
        Piece("Ground", 0, -1, 8, 2, new Vector2(3, 0), null);
        // The step is centred at (8, -0.85), 8 by 2.3, spanning x 4 to 12 and y -2 to 0.3.
        Piece("Step", 8, -0.85f, 8, 2.3f, new Vector2(-3, 0), null);

        GameObject group = Obj("TreeGroup");
        RespawnTreeGroupBehaviour trees = group.AddComponent<RespawnTreeGroupBehaviour>();
        // The tree is centred at (10, 1.3), 0.6 by 2, so it spans y 0.3 to 2.3 and stands on the
        // step. Its pivot sits 0.9 below its centre, near its foot.
        trees.respawnObject = Piece("Tree", 10, 1.3f, 0.6f, 2, new Vector2(0, -0.9f), group.transform);
        trees.respawnObject.GetComponent<CuttableObjectBehaviour>().respawnable = true;
        // The pin box spans y 0.25 to 0.55 and straddles the step's top at 0.3.
        trees.pinObject = Obj("Pin", 10, 0.4f, group.transform);
        trees.pinObject.layer = Pin;
        trees.pinObject.tag = GameCommon.TAG_IGNORE_PLAYER_MOVEMENT;
        Box(trees.pinObject, 0.3f, 0.3f, true);
        trees.pinObject.AddComponent<Animator>();
        trees.pinObject.AddComponent<PinBehaviour>().attachedTreeGroup = trees;

        // Each flower floats 0.5 above the surface under it: 0 for the ground, 0.3 for the step at
        // x 6.
        Flower(1.5f, 0.5f, SFX.OrigamiCollected1);
        if (!tutorial)
        {
            Flower(3f, 0.5f, SFX.OrigamiCollected2);
            Flower(6f, 0.8f, SFX.OrigamiCollected3);
        }

        // The goal trigger spans y 0.3 to 1.3, resting on the step.
        GameObject goal = Obj("Goal", 8, 0.8f);
        goal.tag = GameCommon.TAG_IGNORE_PLAYER_MOVEMENT;
        Box(goal, 0.5f, 1, true);
        goal.AddComponent<EndPointBehaviour>();

        GameObject count = Obj("FlowerCount");
        count.AddComponent<Text>();
        count.AddComponent<ShowOrigamiCount>();
        // Game's button command reaches these through the ResetButton and TutorialButton types.
        Obj("ResetButton").AddComponent<ResetButton>();
        if (tutorial) Obj("NextButton").AddComponent<TutorialButton>();
    }

    static PlayerController Player()
    {
        // The box spans y 0 to 1, so the feet start on the ground's top.
        GameObject g = Obj("Player", -1, 0.5f);
        g.tag = GameCommon.TAG_PLAYER;
        g.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        Box(g, 0.5f, 1, false);
        PlayerController player = g.AddComponent<PlayerController>();
        // Ground checks reach from the feet down a step's height ahead; jump checks sit ahead at the height
        // of a low step.
        player.rightMovementCheck = Check("RightMoveCheck", 0.45f, -0.7f, 0.5f, g.transform);
        player.leftMovementCheck = Check("LeftMoveCheck", -0.45f, -0.7f, 0.5f, g.transform);
        // For example, RightMoveCheck lands at (-0.55, -0.2) and spans y -0.45 to 0.05.
        // RightJumpCheck sits at y 0.15 and spans 0.05 to 0.25, below the step's 0.3 top.
        player.rightJumpCheck = Check("RightJumpCheck", 0.4f, -0.35f, 0.2f, g.transform);
        player.leftJumpCheck = Check("LeftJumpCheck", -0.4f, -0.35f, 0.2f, g.transform);
        player.kirieModel = Obj("Model", -1, 0.5f, g.transform);
        player.kirieModel.AddComponent<SpriteRenderer>();
        player.kirieModel.AddComponent<Animator>();
        player.starsObject = Obj("Stars", -1, 1f, g.transform);
        player.starsObject.AddComponent<ParticleSystem>();
        // The markers become prefabs outside the scene, so only their copies run or appear in
        // Show.
        player.goodMove = Marker("GoodMove");
        player.badMove = Marker("BadMove");
        return player;
    }

    static MovementCheckBehaviour Check(string name, float x, float y, float height, Transform player)
    {
        // The offsets are added to the player's world position, because Obj takes world
        // coordinates.
        GameObject g = Obj(name, player.position.x + x, player.position.y + y, player);
        g.AddComponent<SpriteRenderer>();
        Box(g, 0.2f, height, true);
        return g.AddComponent<MovementCheckBehaviour>();
    }

    static GameObject Marker(string name)
    {
        GameObject g = Obj(name);
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<CrossEffect>();
        Engine.MakePrefab(g);
        return g;
    }

    static GameObject Piece(string name, float x, float y, float width, float height, Vector2 pivot, Transform parent)
    {
        GameObject g = Obj(name, x, y, parent);
        g.layer = Cuttable;
        SpriteRenderer sprite = g.AddComponent<SpriteRenderer>();
        // The material declares _Color, which Show reads for the piece's colour. Having a material
        // at all is what Show uses to tell pieces from plain sprites.
        sprite.material = new Material("_ABCS1", "_ABCS2", "_ABCS3", "_ABCS4", "_ABCS5", "_ABCS6", "_Color");
        Box(g, width, height, false);
        // Freezing position and rotation keeps every piece static under physics.
        g.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
        CuttableObjectBehaviour piece = g.AddComponent<CuttableObjectBehaviour>();
        piece.cuttableLayer = 1 << Cuttable;
        piece.usePivot = true;
        piece.pivotPoint = pivot;
        return g;
    }

    static void Flower(float x, float y, SFX sound)
    {
        // The name uses the sound's last character: OrigamiCollected1 gives Flower1.
        GameObject g = Obj("Flower" + sound.ToString().Substring(sound.ToString().Length - 1), x, y);
        g.tag = GameCommon.TAG_IGNORE_PLAYER_MOVEMENT;
        g.AddComponent<SpriteRenderer>();
        Box(g, 0.4f, 0.4f, true);
        g.AddComponent<CollectableOrigamiBehaviour>().FlowerSound = sound;
    }
}
