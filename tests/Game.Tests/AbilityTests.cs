/*
 * Checks three armors' abilities in the tutorial scene. Each test equips an armor through Wearing
 * and drives time and input with Run. It then reads the armor component's state, the children it
 * spawns and unit health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AbilityTests : GameTest
{
    PlayerScript Wearing(string armor)
    {
        var p = Ready();
        // The prefab is looked up by its exact name, and First throws when none matches.
        p.PickUpArmor((GameObject)Object.Instantiate(Prefabs.armors.First(a => a.name == armor)));
        // One frame passes before the armor is checked.
        Run("frames 1");
        return p;
    }

    [Fact]
    public void DemonsRiseFromKillsAndShootASpottedTargetNearThePlayer()
    {
        var p = Wearing("DemonArmor");
        var armor = p.GetComponent<DemonArmor>();
        // Killing a held-still skeleton beside the player raises the first demon.
        Spawn(0, new Vector3(2, 0, 0)).TakeDamage(1000);
        var demon = armor.demonHolder.transform.GetChild(0);
        Run("wait 0.25");
        Assert.InRange(demon.position.y, 0.1f, 0.4f);
        var target = Spawn(0, new Vector3(0, 0, 4.5f), 100);
        Run("wait 0.5");
        Assert.True(target.spotted);
        Assert.Null(armor.target);
        // The target is spotted but not yet chosen; it becomes the armor's target only after the
        // player walks toward it for 0.6 seconds.
        Run("hold W", "wait 0.6", "release W");
        Assert.Same(target, armor.target);
        Run("wait 4");
        Assert.InRange(Vector3.Distance(demon.position, target.transform.position + Vector3.up * 0.5f), 0, 1.6f);
        // This needs at least two hits of 3 each: 100 - 6 = 94 and 94 % 3 == 1, so only health
        // lowered from 100 in whole steps of 3 passes.
        Assert.True(target.health <= 100 - 6 && target.health % 3 == 1);
        Assert.Equal(100, p.health);
    }

    [Fact]
    public void RogueArmorHidesThePlayerAfterFourQuietSeconds()
    {
        var p = Wearing("RogueArmor");
        Run("wait 3.9");
        Assert.False(p.invisible);
        Run("wait 0.2");
        Assert.True(p.invisible);
        var skeleton = Spawn(0, new Vector3(0, 0, 3), act: true);
        Run("wait 1");
        Assert.False(skeleton.spotted);
        Assert.Equal(new Vector3(0, 0, 3), skeleton.transform.position);
        Run("tap Mouse0", "frames 6");
        Assert.False(p.invisible);
        // The attack resets notHitTimer, compared to one decimal place.
        Assert.Equal(0, p.GetComponent<RogueArmor>().notHitTimer, 1);
    }

    [Fact]
    public void WizardRobesGrowOrbsThatBurstOnUnits()
    {
        var p = Wearing("WizardRobes");
        var robes = p.GetComponent<WizardRobes>();
        Run("wait 3.1");
        Assert.Equal(1, robes.wizardBallHolder.transform.childCount);
        var ball = robes.wizardBallHolder.transform.GetChild(0);
        Run("wait 1.5");
        Assert.InRange(Vector3.Distance(ball.position, p.transform.position + Vector3.up * 0.5f), 1.3f, 1.6f);
        Run("wait 30");
        // This expects exactly ten orbs at this point.
        Assert.Equal(10, robes.wizardBallHolder.transform.childCount);
        var skeleton = Spawn(0, p.transform.position + Vector3.forward * 1.5f, 100);
        Run("wait 1");
        // Each burst takes 20: one burst leaves 80, two leave 60, and any health off that 20 step
        // fails.
        Assert.True(skeleton.health <= 80 && skeleton.health % 20 == 0);
        Assert.True(robes.wizardBallHolder.transform.childCount < 10);
    }
}
