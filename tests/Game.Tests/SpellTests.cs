/*
 * Checks each spell the player can hold and the side effects of casting. These cover BurningHands'
 * flame collider and mana drain, FireBall's charge time and hit, IceExplosion's freeze, and Rage's
 * build-up and drain. They also cover cast effects driven through skillStats. Tests spawn
 * skeletons with a set health, then hold, tap or release Mouse1 and wait before reading unit
 * health and the magic bar width.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpellTests : GameTest
{
    /// <summary>
    /// Overload of Ready() that also picks up the named spell prefab; the plain Ready() is used
    /// where BurningHands is the spell under test.
    /// </summary>
    PlayerScript Ready(string spell)
    {
        var p = Ready();
        p.PickUpSpell((GameObject)Object.Instantiate(Prefabs.spells.First(s => s.name == spell)));
        return p;
    }

    /// <summary>
    /// Holding Mouse1 right after the level starts brings up no flame collider. Later, a 200-health
    /// skeleton loses 50 per burn, first to 150 and then to 100. Once mana reaches 0, casting stops
    /// and health stays at 100.
    /// </summary>
    [Fact]
    public void BurningHandsBurnsUnitsInTheFlamesWhileManaLasts()
    {
        var p = Ready();
        var hands = p.GetComponent<BurningHands>();
        Run("hold Mouse1", "wait 2");
        Assert.Null(p.playerBones.rightHand.GetComponentInChildren<BurningHands.BurningHandsColliderScript>());
        // Mana came back at 3 a second from the spell's start, 1 s into the level.
        Run("release Mouse1", "wait 3.5");
        Assert.InRange(p.hudObjects.magicBarSprite.width, 65, 67);
        var skeleton = Spawn(0, new Vector3(0, 0, 1.2f), 200);
        Run("hold Mouse1", "frames 2");
        Assert.NotNull(p.playerBones.rightHand.GetComponentInChildren<BurningHands.BurningHandsColliderScript>());
        Assert.True(p.casting && !p.inputAllowed);
        Run("wait 0.55");
        Assert.Equal(150, skeleton.health);
        Run("wait 0.5");
        Assert.Equal(100, skeleton.health);
        Run("wait 1");
        Assert.False(p.casting);
        Assert.Equal(100, skeleton.health);
        Assert.InRange(p.hudObjects.magicBarSprite.width, -1, 1);
        Run("release Mouse1", "wait 1.1");
        Assert.Null(p.playerBones.rightHand.GetComponentInChildren<BurningHands.BurningHandsColliderScript>());
        // A unit left in the flames when they went out is not burnt by the next cast.
        skeleton.transform.position = new Vector3(0, 0, -6);
        Run("wait 10", "hold Mouse1", "frames 2", "release Mouse1");
        Assert.True(p.casting);
        Assert.Equal(100, skeleton.health);
    }

    /// <summary>
    /// Holding Mouse1 charges for about 5 s: there is no Bolt at 4.9 s and one at 5.1 s. The bolt
    /// takes 40 of the skeleton's 100 health and empties the bar, which refills to 35–45 within 2
    /// s.
    /// </summary>
    [Fact]
    public void FireBallFliesAtTheFirstUnitAndRecharges()
    {
        var p = Ready("FireBall");
        var skeleton = Spawn(0, new Vector3(0, 0, 4), 100);
        Run("hold Mouse1", "wait 4.9");
        Assert.Null(Find<Bolt>());
        Run("wait 0.2");
        Assert.NotNull(Find<Bolt>());
        Run("release Mouse1", "wait 1");
        Assert.Equal(60, skeleton.health);
        Assert.Null(Find<Bolt>());
        Assert.Equal(0, p.hudObjects.magicBarSprite.width);
        Run("wait 2");
        Assert.InRange(p.hudObjects.magicBarSprite.width, 35, 45);
    }

    [Fact]
    public void IceExplosionFreezesUnitsItGrowsOver()
    {
        // The explosion freezes the skeleton 2 units away but not the one 7 away, and that freeze
        // wears off within the next 4.5 s.
        var p = Ready("IceExplosion");
        var near = Spawn(0, new Vector3(0, 0, 2));
        var far = Spawn(0, new Vector3(0, 0, 7));
        Run("wait 5.1", "tap Mouse1", "wait 1.2");
        Assert.True(near.frozen && near.iceBlock.activeSelf);
        Assert.False(far.frozen);
        Run("wait 4.5");
        Assert.False(near.frozen);
    }

    /// <summary>
    /// Three BuildRage calls fill the bar to 60. Casting then adds 5 bonus damage and doubles the
    /// model's scale, and both revert when rage ends between 2.5 and 3.1 s later.
    /// </summary>
    [Fact]
    public void RageBuildsFromHitsAndAddsDamageWhileItDrains()
    {
        var p = Ready("Rage");
        var rage = p.GetComponent<Rage>();
        for (int i = 0; i < 3; i++) rage.BuildRage();
        Run("frames 1");
        Assert.Equal(60, p.hudObjects.magicBarSprite.width);
        Run("hold Mouse1", "frames 2", "release Mouse1");
        Assert.True(rage.raging);
        Assert.Equal(5, p.bonusDamage);
        Assert.Equal(2, p.model.transform.localScale.x, 3);
        Run("wait 2.5");
        Assert.True(rage.raging);
        Run("wait 0.6");
        Assert.False(rage.raging);
        Assert.Equal(0, p.bonusDamage);
        Assert.Equal(1, p.model.transform.localScale.x, 3);
    }

    /// <summary>
    /// One cast clears invisibility and fires magicMissileAmount bolts. The skeleton's later loss
    /// of 5 health equals magicMissileDamage.
    /// </summary>
    [Fact]
    public void CastsMakeThePlayerVisibleFireMissilesAndBoostDamage()
    {
        var p = Ready("Rage");
        p.SetInvisibility(true);
        p.skillStats.magicMissileAmount = 3;
        p.skillStats.magicMissileAngle = 30;
        p.skillStats.magicMissileDamage = 5;
        p.skillStats.spellCastDamageBonus = 0.5f;
        p.skillStats.spellCastDamageBonusSeconds = 1;
        var skeleton = Spawn(0, new Vector3(0, 0, 2), 100);
        for (int i = 0; i < 3; i++) p.GetComponent<Rage>().BuildRage();
        Run("hold Mouse1", "frames 2", "release Mouse1");
        Assert.False(p.invisible);
        Assert.Equal(3, FindAll<PlayerScript.MultiCastBolt>().Length);
        // The cast boost is 0.5 of 10; rage then adds half of 10 + 5.
        Assert.Equal(5 + 8, p.bonusDamage);
        Run("wait 1");
        Assert.Equal(95, skeleton.health);
    }
}
