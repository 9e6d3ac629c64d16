/*
 * Covers world interaction and helper scripts: the cloaked figure's message box, pointers to
 * distant targets, and the camera that follows, bumps and eases back after a blink. It also covers
 * helpers for animated materials, fading walls, key labels, blood cleanup and objects kept across
 * a level load. Destroyed Unity objects are checked with == null, because Unity's overloaded
 * equality reports them as null while the C# reference still exists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// E does nothing from the spawn point. Half a unit from the figure, the pressE prompt appears.
    /// E then opens the message at timeScale 0 and removes the exclamation, and a second E closes
    /// the message and restores a timeScale of 1.
    /// </summary>
    [Fact]
    public void CloakedFigureTalksOnEAndPausesWhileItsMessageIsUp()
    {
        LoadDungeon();
        var p = Player;
        var figure = Find<MessageBox>();
        Assert.Equal(new Vector3(2, 0, 4), figure.transform.position);
        Run("tap E");
        Assert.Null(Game.Find("Message(Clone)"));
        p.transform.position = new Vector3(2.5f, 0.1f, 4);
        Run("frames 2");
        Assert.True(p.hudObjects.pressE.activeSelf);
        Run("tap E");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Find the trapdoor and go down.", Game.Find("Message(Clone)").GetComponentInChildren<UILabel>().text);
        Assert.True(figure.exclamation == null);
        Run("tap E");
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Game.Find("Message(Clone)"));
        p.transform.position = new Vector3(5, 0.1f, 1);
        Run("frames 2");
        Assert.False(p.hudObjects.pressE.activeSelf);
    }

    /// <summary>
    /// Three targets carry a PointToLocation. A far target's arrow stays within 40% of the screen
    /// width and height from the centre, is rotated to its atan2 angle plus 90, and is hidden once
    /// the player is near. Killing the dragon or opening the chest destroys that target's pointer.
    /// </summary>
    [Fact]
    public void PointersShowFarTargetsAndEndWithThem()
    {
        LoadDungeon();
        var p = Player;
        Run("frames 2");
        var pointers = FindAll<PointToLocation>();
        Assert.Equal(3, pointers.Length);
        var door = Find<TrapDoor>().GetComponent<PointToLocation>();
        Assert.True(door.pointer.activeSelf);
        var at = door.pointer.transform.localPosition;
        Assert.InRange(Mathf.Abs(at.x), 0, Screen.width * 0.4f + 0.01f);
        Assert.InRange(Mathf.Abs(at.y), 0, Screen.height * 0.4f + 0.01f);
        // Past both a side and the top edge, the arrow still points the way it is placed.
        p.transform.position = door.transform.position + new Vector3(-30, 0.1f, -20);
        Run("frames 3");
        at = door.pointer.transform.localPosition;
        Assert.Equal(Screen.width * 0.4f, at.x, 1);
        Assert.Equal(Mathf.Atan2(at.y, at.x) * Mathf.Rad2Deg + 90, door.pointer.transform.localEulerAngles.z, 1);
        p.transform.position = door.transform.position + new Vector3(3, 0.1f, 0);
        Run("frames 2");
        Assert.False(door.pointer.activeSelf);
        var dragon = Find<Dragon>();
        var dragonPointer = dragon.GetComponent<PointToLocation>().pointer;
        dragon.TakeDamage(100000);
        Run("frames 1");
        Assert.True(dragonPointer == null);
        Assert.Equal(2, FindAll<PointToLocation>().Length);

        // Once the dragon's pointer is gone, the chest is the only remaining pointer without a
        // TrapDoor.
        var chest = FindAll<PointToLocation>().Single(x => x.GetComponent<TrapDoor>() == null);
        var chestPointer = chest.pointer;
        p.AddKeys(10);
        p.transform.position = chest.transform.position;
        Run("wait 1.1", "tap E", "frames 1");
        Assert.True(chestPointer == null);
    }

    /// <summary>
    /// The camera rests at the player plus (0, 8, -5). BumpCamera is called up to ten times until
    /// the rotation changes; the tilt must then be 2.9–5.3° and settle back within 0.5 s. Two D
    /// taps cause a blink that leaves the camera lerping more than 1 unit off, and it returns to
    /// following within 2 s.
    /// </summary>
    [Fact]
    public void CameraFollowsBumpsAndEasesBackAfterABlink()
    {
        Load(1);
        Run("wait 6.5", "aim 0 20");
        var p = Player;
        var cam = Find<CameraFollow>();
        Run("hold D", "wait 0.5", "release D", "frames 1");
        Assert.Equal(p.transform.position + new Vector3(0, 8, -5), cam.transform.position);
        var rest = cam.transform.rotation;
        for (int i = 0; i < 10 && cam.transform.rotation == rest; i++) cam.BumpCamera();
        Assert.InRange(Quaternion.Angle(rest, cam.transform.rotation), 2.9f, 5.3f);
        Run("wait 0.5");
        Assert.True(cam.transform.rotation == rest);
        Run("tap D", "frames 2", "tap D", "frames 2");
        Assert.True(cam.lerp);
        Assert.True(Vector3.Distance(cam.transform.position, p.transform.position + new Vector3(0, 8, -5)) > 1);
        Run("wait 2");
        Assert.True(cam.follow);
        Assert.Equal(p.transform.position + new Vector3(0, 8, -5), cam.transform.position);
    }

    /// <summary>
    /// The flame material's offset moves within 0.1 s at a 0.25 × 0.5 texture scale. The nearest
    /// wall's alpha is (2 − d) / 2, for example 0.5 at a distance of 1. Key labels show the key
    /// count and take the camera's pitch, and blood is gone after 2.1 s. After level 3 loads, the
    /// player, the LevelManager and the robes' ball holder survive, but the dropped sword does not.
    /// </summary>
    [Fact]
    public void HelpersAnimateFaceTheCameraFadeWallsAndKeepWhatMustStay()
    {
        LoadDungeon();
        var p = Player;
        var flame = FindAll<AnimatedMat>().First().GetComponent<Renderer>().sharedMaterial;
        var offset = flame.GetTextureOffset("_MainTex");
        Run("wait 0.1");
        Assert.Equal(new Vector2(0.25f, 0.5f), flame.GetTextureScale("_MainTex"));
        Assert.NotEqual(offset, flame.GetTextureOffset("_MainTex"));

        p.transform.position = new Vector3(1.2f, 0.1f, 1.5f);
        var wall = FindAll<SpaceWalls>().OrderBy(w => Vector3.Distance(w.transform.position, p.transform.position)).First();
        Run("frames 1");
        float dist = Vector3.Distance(p.transform.position, wall.transform.position);
        Assert.True(dist < 2);
        Assert.Equal((2 - dist) / 2, wall.GetComponent<Renderer>().material.color.a, 3);

        p.AddKeys(3);
        var sword = (GameObject)Object.Instantiate(Prefabs.weapons[1], new Vector3(6, 0, 2), Quaternion.identity);
        Run("frames 2");
        var label = sword.GetComponentInChildren<KeyLabel>();
        Assert.All(label.textMesh, t => Assert.Equal("3", t.text));
        Assert.Equal(Camera.main.transform.eulerAngles.x, label.transform.eulerAngles.x, 2);

        var blood = (GameObject)Object.Instantiate(Resources.Load("Blood"));
        Run("wait 2.1");
        Assert.True(blood == null);

        p.PickUpArmor((GameObject)Object.Instantiate(Prefabs.armors[4]));
        Run("frames 2");
        var holder = p.GetComponent<WizardRobes>().wizardBallHolder;
        var manager = Find<LevelManager>();
        Application.LoadLevel(3);
        Run("frames 2");
        Assert.Equal(3, Application.loadedLevel);
        Assert.Same(p, Player);
        Assert.Same(manager, Find<LevelManager>());
        Assert.True(holder != null);
        Assert.True(sword == null);
    }
}
