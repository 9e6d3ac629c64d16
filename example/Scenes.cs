/*
 * Creates the objects of a scene in code from its index, using the Build helpers and the shared
 * Prefabs. Load picks the builder. The tutorial and dungeon builders both begin with
 * CameraAndMouse, so they share one camera and one mouse plane before adding their own floor, UI
 * and managers. Every title menu entry goes through TitleButton, which lets the caller set script
 * fields before Button hooks the script up. The dungeon builder makes no floor or walls itself; it
 * only fills in settings on LevelManager and DungeonGen.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// Builds each scene's objects as blank placeholders: 0 title, 1 tutorial, 2 to 4 dungeon stages.
/// They stand in for the engine's scene files.
/// </summary>
public static class Scenes
{
    public static readonly string[] Names = { "Title", "Tutorial", "Stage1", "Stage2", "Stage3" };

    public static void Load(int index)
    {
        // Only 0 and 1 are tested, so every other index builds a dungeon, including negative ones
        // and ones past the end of Names.
        if (index == 0) Title();
        else if (index == 1) Tutorial();
        else Dungeon(index);
    }

    /// <summary>
    /// The wire callback runs after the script is added but before Button receives it, so fields
    /// such as arrow are already filled in when the button is hooked up.
    /// </summary>
    static GameObject TitleButton<T>(GameObject root, string name, float y, System.Action<T, GameObject> wire) where T : MonoBehaviour
    {
        var g = Obj(name, root, new Vector3(0, y, 0));
        Add<UISprite>(g, s => s.spriteName = name);
        var arrow = Obj(name + "Arrow", g, new Vector3(-120, 0, 0), false);
        Add<UISprite>(arrow, s => s.spriteName = "Arrow");
        var script = Add<T>(g);
        wire(script, arrow);
        Button(g, script, "ButtonClicked");
        return g;
    }

    static void Title()
    {
        var root = Obj("Title UI");
        var splash = Obj("Splash", root);
        // The splash starts fully transparent and its fade-in is left disabled, so nothing shows
        // on load; StartTitle is handed this object in its wiring below.
        Add<UISprite>(splash, s => { s.spriteName = "Splash"; s.alpha = 0; });
        Add<TweenAlpha>(splash, t => { t.from = 0; t.to = 1; t.duration = 2; t.enabled = false; });
        // The y values 100, 0 and -100 stack the three entries 100 units apart, start on top and
        // exit at the bottom.
        TitleButton<StartTitle>(root, "StartTitle", 100, (s, a) => { s.arrow = a; s.splash = splash; });
        TitleButton<Options>(root, "Options", 0, (s, a) => s.arrow = a);
        TitleButton<Exit>(root, "Exit", -100, (s, a) => s.arrow = a);
        Add<ExitEsc>(Obj("ExitEsc"));
    }

    static void CameraAndMouse()
    {
        var cam = Obj("Main Camera", null, new Vector3(0, 8, -5));
        cam.tag = "MainCamera";
        cam.transform.eulerAngles = new Vector3(58, 0, 0);
        Add<Camera>(cam);
        Add<AudioSource>(cam);
        Add<AudioListener>(cam);
        Add<Animation>(cam, a => { a.clips.Add(new AnimationClip("FPSCam", 1)); a.clips.Add(new AnimationClip("FPSCamBack", 1)); });
        Add<CameraFollow>(cam, c => c.zoomSpeed = 1);

        // The plane the mouse points at: ignored by line casts, hit only by its own Raycast.
        var detector = Obj("MouseDetector");
        detector.layer = IgnoreRaycastLayer;
        // Read as centre and size, like the floor's box, the plane's top face sits at -0.005 +
        // 0.01 / 2 = 0, the height the player stands on.
        Box(detector, new Vector3(0, -0.005f, 0), new Vector3(2000, 0.01f, 2000));
        Add<MouseDetector>(detector);
    }

    static void Tutorial()
    {
        CameraAndMouse();
        // The floor's top sits just under y 0, where the player stands, so lines along the ground pass over it.
        var floor = Obj("Floor");
        floor.layer = EnvironmentLayer;
        // With centre -0.06 and height 0.1, the top face lands at -0.06 + 0.05 = -0.01.
        Box(floor, new Vector3(0, -0.06f, 0), new Vector3(30, 0.1f, 30));
        Mesh(floor);
        var ui = Obj("Tutorial UI");
        TweenAlpha Splash(string name) => Add<TweenAlpha>(Obj(name, ui), t => { t.from = 1; t.to = 0; t.duration = 1; t.enabled = false; });
        var splashBG = Splash("SplashBG");
        var splash = Splash("Splash");
        // The layer is passed as a bitmask with one bit set at the EnvironmentLayer position, not
        // as the layer number.
        Add<TutorialScript>(Obj("Tutorial"), t => { t.environmentLayer = 1 << EnvironmentLayer; t.splashBG = splashBG; t.splash = splash; });
        Object.Instantiate(Prefabs.trapDoor, new Vector3(5, 0, 5), Quaternion.identity);
    }

    static void Dungeon(int stage)
    {
        CameraAndMouse();
        var manager = Obj("LevelManager");
        Add<LevelManager>(manager, m =>
        {
            m.cloakedFigure = Prefabs.cloakedFigure;
            m.levelsPerStage = 2;
            m.bonusChallengPointsPerLevel = 1;
            m.cloakedFigures = new List<LevelManager.CloakedFigure>
            {
                new LevelManager.CloakedFigure { level = 1, position = new Vector2(2, 4), dialog = "Find the trapdoor and go down." },
                new LevelManager.CloakedFigure { level = 2, position = new Vector2(6, 4), dialog = "The dragon guards the deep." },
            };
        });
        Add<DontDestroy>(manager);
        Add<DungeonGen>(Obj("DungeonGen"), d =>
        {
            d.roomAmount = 4;
            d.roomMinSize = 4;
            d.roomMaxSize = 8;
            d.addedPathsPercent = 0.2f;
            d.dungeonTiles.Add(Prefabs.tile);
            d.dungeonWalls.Add(Prefabs.wall);
            d.dungeonDoors.Add(Prefabs.door);
            d.dungeonWallLights.Add(Prefabs.wallLight);
            d.storeRoom = true;
            // GetRange(1, 3) takes the entries at indices 1, 2 and 3, leaving out index 0, and
            // throws unless the list holds at least four items; the spells list has the same need.
            d.storeItemsPrefabs.AddRange(Prefabs.weapons.GetRange(1, 3));
            d.storeItemsPrefabs.AddRange(Prefabs.spells.GetRange(1, 3));
            d.trapDoor = Prefabs.trapDoor;
            d.dragon = Prefabs.dragon;
            d.chests.AddRange(Prefabs.chests);
            d.environmentLayer = 1 << EnvironmentLayer;
            d.chestAmount = 1;
            d.enemyUnits.AddRange(Prefabs.enemies);
            d.startingChallenge = 3;
        });
        Add<NewStageScreen>(Obj("NewStageScreen"), s => s.text = "Level");
    }
}
