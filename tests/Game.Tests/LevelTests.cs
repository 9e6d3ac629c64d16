/*
 * Walks through the title menu, tutorial and dungeon scenes. Each test loads a scene, drives the
 * pointer and keys with Run, and checks loaded level numbers, spawned objects, generation log
 * lines and the player kept across levels. The dungeon tests use LoadDungeon to wait for
 * generation before asserting.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    [Fact]
    public void TitleMenuHoversStartsAndQuits()
    {
        Load(0);
        var arrow = Find<StartTitle>().arrow;
        // Hovering shows the arrow, and moving off hides it.
        Run("hover StartTitle on");
        Assert.True(arrow.activeSelf);
        Run("hover StartTitle off");
        Assert.False(arrow.activeSelf);

        // Options stays on the title. StartTitle fades in the splash, and level 1 loads between
        // 1.9 and 2.1 seconds later.
        Run("click Options", "frames 1");
        Assert.Equal(0, Application.loadedLevel);
        Run("click StartTitle", "frames 1");
        Assert.True(Game.Find("Splash").GetComponent<TweenAlpha>().enabled);
        Run("wait 1.9");
        Assert.Equal(0, Application.loadedLevel);
        Run("wait 0.2");
        Assert.Equal(1, Application.loadedLevel);

        // Reloading the title before each quit check tests Escape and Exit on their own.
        Load(0);
        Run("tap Escape");
        Assert.True(Host.quitRequested);
        Load(0);
        Run("click Exit");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void TutorialSetsUpThePlayerAndLeadsToTheDungeon()
    {
        Load(1);
        Assert.Single(FindAll<PlayerScript>());
        Assert.Same(Player.gameObject, Find<CameraFollow>().target);
        // After 1.1 seconds the player stands at the origin with the sword, cloth armor and
        // BurningHands, a 200-wide health bar and every panel closed.
        Run("wait 1.1");
        var p = Player;
        var hud = p.hudObjects;
        Assert.Equal(Vector3.zero, p.transform.position);
        Assert.Equal(PlayerScript.Weapons.Sword, p.weapon);
        Assert.Equal("ClothArmor", hud.armorSprite.spriteName);
        Assert.NotNull(p.GetComponent<BurningHands>());
        Assert.Equal(200, hud.healthBarMaxWidth);
        Assert.False(hud.loadingScreen.activeSelf || hud.skillTreeGameObject.activeSelf || hud.potionGameObject.activeSelf);
        var splash = Game.Find("Splash").GetComponent<TweenAlpha>();
        // The splash starts fading in between 2.9 and 3.1 seconds later.
        Run("wait 2.9");
        Assert.False(splash.enabled);
        Run("wait 0.2");
        Assert.True(splash.enabled);

        p.transform.position = new Vector3(3, 0, 1);
        // In the tutorial, a 500 damage hit resets the player to full health at the origin instead
        // of killing it.
        p.TakeDamage(500);
        Assert.Equal(100, p.health);
        Assert.Equal(Vector3.zero, p.transform.position);
        Assert.False(p.dead);

        // Walks diagonally to the tutorial exit and presses E. Level 2 loads between 0.9 and 1.1
        // seconds later, with a new player in place of the old one.
        Run("wait 2", "aim 5 5", "hold W", "hold D", "wait 2.4", "release W", "release D", "wait 1", "tap E", "wait 0.9");
        Assert.Equal(1, Application.loadedLevel);
        Run("wait 0.2");
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(p == null);
        Assert.Single(FindAll<PlayerScript>());
        NoErrors();
    }

    [Fact]
    public void DungeonGeneratesRoomsHallsEnemiesAndPlacesThePlayer()
    {
        LoadDungeon();
        // Each generation stage writes its name to the debug output, which Load routes into log.
        foreach (var step in new[] { "ROOMS CREATED", "ROOMS TILED", "ROOMS SPREAD", "ROOMS TRIANGULATED", "DELAUNARY TRIANGULATION COMPLETED",
                     "SPANNING TREE CREATED", "PLAYER PLACED", "HALLWAYS CREATED", "LIGHTS INSERTED", "ENEMIES PLACED" })
            Assert.Contains(step, log);
        // Five rooms, a door, lights, one dragon, exactly one chest of either kind, at least three
        // other units, one message box and the starting collider.
        Assert.Equal(5, FindAll<Transform>().Count(t => t.name.StartsWith("Room ")));
        Assert.Contains(FindAll<Transform>(), t => t.name == "Door(Clone)");
        Assert.NotEmpty(FindAll<Light>());
        Assert.Single(FindAll<Dragon>());
        Assert.Equal(1, FindAll<ChestScript>().Length + FindAll<BubbleChest>().Length);
        Assert.True(FindAll<Unit>().Count(u => !(u is PlayerScript) && !(u is Dragon)) >= 3);
        Assert.Single(FindAll<MessageBox>());
        Assert.NotNull(Game.Find("StartingCollider").GetComponent<DangerMeterCollider>());

        var trapDoor = Find<TrapDoor>().transform.position;
        // No environment floor lies under the trap door's center, while the player's start at (4,
        // 0.1, 3) has floor beneath it.
        Assert.False(Physics.Linecast(trapDoor + new Vector3(0.5f, 0.1f, 0.5f), trapDoor + new Vector3(0.5f, -0.1f, 0.5f), 1 << Build.EnvironmentLayer));
        Assert.True(Physics.Linecast(new Vector3(4, 0.1f, 3), new Vector3(4, -0.1f, 3), 1 << Build.EnvironmentLayer));

        var p = Player;
        Assert.Equal(new Vector3(4, 0.1f, 3), p.transform.position);
        Assert.True(p.inputAllowed && p.initialStart);
        NoErrors();
    }

    [Fact]
    public void TrapDoorLeadsToTheNextLevelWithTheSamePlayerAndRestartGivesANewOne()
    {
        LoadDungeon();
        var p = Player;
        var door = Find<TrapDoor>();
        // Clears the units within 8 of the trap door before the walk there.
        foreach (var u in FindAll<Unit>())
            if (!(u is PlayerScript) && Vector3.Distance(u.transform.position, door.transform.position) < 8) u.TakeDamage(10000);
        Run("aim 11.5 20", "hold D", "wait 2.5", "release D", "hold W", "wait 3.5", "release W");
        // A hinge angle past 260 degrees shows the door has opened.
        Assert.True(door.hinge.transform.eulerAngles.x > 260);
        var firstLetters = FindAll<UILabel>();
        // E drops the player through the floor with input off. A second later level 2 is reloaded
        // and levelsBeat is 1.
        Run("tap E", "frames 1");
        Assert.False(p.inputAllowed);
        Assert.True(p.transform.position.y < -1.5f);
        Run("wait 1");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(1, Find<LevelManager>().levelsBeat);
        Run("frames 2");
        // The new stage text letters slide toward their tween target from its left.
        var sliding = FindAll<UILabel>().Except(firstLetters).Single(l => l.name == "StageText(Clone)").transform;
        Assert.True(sliding.localPosition.x < sliding.GetComponent<TweenPosition>().to.x);
        Run("wait 0.5");
        Assert.Single(FindAll<LevelManager>());
        // One LevelManager remains, and the same player object carries over.
        Assert.Same(p, Player);

        for (int i = 0; i < 40 && !Find<DungeonGen>().levelLoaded; i++) Game.Wait(0.5f);
        Assert.Equal("Level 2", Find<NewStageScreen>().text);
        var at = p.transform.position;
        Run("hold D", "wait 0.5", "release D");
        // Half a second at speed 3 moves the player 1.5.
        Assert.Equal(at.x + 1.5f, p.transform.position.x, 1);
        var letters = FindAll<UILabel>().Except(firstLetters).Where(l => l.name == "StageText(Clone)");
        // The letters, ordered by x, spell the stage title without its space.
        Assert.Equal("Level2", string.Concat(letters.OrderBy(l => l.transform.localPosition.x).Select(l => l.text)));
        NoErrors();
        Find<LevelManager>().NextLevel();
        // Repeated NextLevel calls keep stageSceneNumber at 3.
        Assert.Equal(3, Find<LevelManager>().stageSceneNumber);
        Find<LevelManager>().NextLevel();
        Assert.Equal(3, Find<LevelManager>().stageSceneNumber);
        // Restart destroys the player, makes a new one and sets levelsBeat back to 0.
        p.Restart();
        Run("wait 0.5");
        Assert.True(p == null);
        Assert.Single(FindAll<PlayerScript>());
        Assert.Equal(0, Find<LevelManager>().levelsBeat);
    }
}
