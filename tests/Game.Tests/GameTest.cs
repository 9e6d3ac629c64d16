using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the example host with a fixed seed and keeps the log.</summary>
public abstract class GameTest
{
    protected readonly List<string> log = new List<string>();

    protected void Load(int scene, int seed = 3)
    {
        Debug.output = log.Add;
        Game.Start(scene, seed);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Game.Run(c);
    }

    protected static PlayerScript Player => Object.FindObjectOfType<PlayerScript>();

    /// <summary>The tutorial with input allowed and the mouse straight ahead.</summary>
    protected PlayerScript Ready()
    {
        Load(1);
        Run("wait 6.5", "aim 0 20");
        return Player;
    }

    /// <summary>An enemy facing the player after its first frame, held still unless it is to act.</summary>
    protected static Unit Spawn(int enemy, Vector3 at, int health = 0, bool act = false)
    {
        var u = ((GameObject)Object.Instantiate(Prefabs.enemies[enemy], at, Quaternion.Euler(0, 180, 0))).GetComponent<Unit>();
        Game.Frames(1);
        if (!act) u.stunTimer = 1000;
        if (health > 0) u.health = u.maxHealth = health;
        return u;
    }
    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    protected static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>Loads a dungeon stage and waits until it has generated and placed the player.</summary>
    protected void LoadDungeon(int seed = 3)
    {
        Load(2, seed);
        for (int i = 0; i < 40 && !(Find<DungeonGen>()?.levelLoaded ?? false); i++) Game.Wait(0.5f);
        Assert.True(Find<DungeonGen>().levelLoaded);
    }

    /// <summary>A generated dungeon with its units taken out, the player in the starting room.</summary>
    protected PlayerScript EmptyDungeon()
    {
        LoadDungeon();
        foreach (var u in FindAll<Unit>()) if (!(u is PlayerScript)) Object.DestroyImmediate(u.gameObject);
        return Player;
    }

    protected void NoErrors() => Assert.DoesNotContain(log, l => l.StartsWith("ERROR"));
}
