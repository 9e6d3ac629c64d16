using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>The tutorial with input allowed and the mouse straight ahead.</summary>
    PlayerScript Ready()
    {
        Load(1);
        Run("wait 6.5", "aim 0 20");
        return Player;
    }

    static Unit Spawn(int enemy, Vector3 at) =>
        ((GameObject)Object.Instantiate(Prefabs.enemies[enemy], at, Quaternion.Euler(0, 180, 0))).GetComponent<Unit>();

    [Fact]
    public void MovesInWorldAxesAndFacesTheMouse()
    {
        var p = Ready();
        Run("hold D", "wait 1");
        Assert.True(p.model.GetComponent<Animator>().GetBool("IsRunning"));
        Run("release D", "frames 1");
        Assert.Equal(3, p.transform.position.x, 1);
        Assert.Equal(0, Vector3.Angle(p.transform.forward, new Vector3(0, 0, 20) - p.transform.position), 0);
        Assert.True(p.model.GetComponent<Animator>().GetFloat("VelX") > 0.5f);

        Run("aim -10 0", "hold W", "hold A", "wait 1", "release W", "release A", "frames 1");
        Assert.Equal(3, Vector3.Distance(p.transform.position, new Vector3(3, 0, 0)), 1);
        Assert.True(p.transform.forward.x < -0.9f);
        Assert.False(p.model.GetComponent<Animator>().GetBool("IsRunning"));
    }

    [Fact]
    public void DoubleTapBlinksAlongTheAxisAndStopsShortOfWalls()
    {
        var p = Ready();
        // Each tap also walks one frame, 0.06.
        Run("tap D", "frames 2", "tap D", "frames 3");
        Assert.Equal(2.62f, p.transform.position.x, 2);
        Assert.False(Find<CameraFollow>().follow);
        Assert.Contains(FindAll<ParticleSystem>(), s => s.name == "BlinkParticles(Clone)");
        Run("tap D", "frames 2", "tap D", "frames 3");
        Assert.Equal(2.74f, p.transform.position.x, 2);
        Run("wait 0.5", "tap D", "frames 2", "tap D", "frames 3");
        Assert.Equal(5.36f, p.transform.position.x, 2);
        Run("tap A", "frames 15", "tap A", "frames 3");
        Assert.Equal(5.24f, p.transform.position.x, 2);

        LoadDungeon();
        p = Player;
        Run("wait 0.6");
        p.transform.position = new Vector3(1.5f, 0.1f, 1.5f);
        var wall = Physics.Linecast(p.transform.position, p.transform.position + Vector3.left * 2.5f, out var hit, 1 << Build.EnvironmentLayer);
        Run("tap A", "frames 2", "tap A", "frames 3");
        Assert.True(wall);
        Assert.Equal(hit.point.x + 0.2f, p.transform.position.x, 2);
    }

    [Fact]
    public void SwordSwingHitsWhatItSweepsThrough()
    {
        var p = Ready();
        var skeleton = Spawn(0, new Vector3(0, 0, 1));
        Run("frames 1");
        skeleton.stunTimer = 10;
        Run("tap Mouse0", "frames 1");
        Assert.True(p.IsAttacking());
        Assert.False(p.weaponColliderOn);
        Run("frames 6");
        Assert.True(p.weaponColliderOn && p.weaponGameObjects.swordTrailRenderer.enabled);
        Run("frames 10");
        Assert.Equal(skeleton.maxHealth - 10, skeleton.health);
        Assert.True(p.transform.position.z > 0.2f);
        Assert.Contains(FindAll<ParticleSystem>(), s => s.name == "Blood(Clone)");
    }
}
