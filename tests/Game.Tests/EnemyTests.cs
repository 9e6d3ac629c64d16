/*
 * Exercises each enemy type in the tutorial or an emptied dungeon. A unit is spawned from its
 * prefab, Run advances frames and seconds, and the tests assert on positions, health, flags and
 * spawned objects such as bolts, webs and missiles. Spawn<T> here picks a prefab by exact Unit
 * type and leaves the unit free to act, unlike the base Spawn, which holds it stunned. Several
 * tests poll frame by frame in a capped loop until an event happens, then check what follows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    static T Spawn<T>(Vector3 at) where T : Unit
    {
        // Matches on the exact runtime type of the Unit component, so a prefab whose unit is a
        // subclass of T is not taken. The dragon prefab is appended to the search, and First
        // throws when nothing matches.
        var prefab = Prefabs.enemies.Concat(new[] { Prefabs.dragon }).First(e => e.GetComponent<T>() != null && e.GetComponent<Unit>().GetType() == typeof(T));
        // A 180 degree turn about y faces the unit toward negative z.
        var u = ((GameObject)Object.Instantiate(prefab, at, Quaternion.Euler(0, 180, 0))).GetComponent<T>();
        // One frame passes before the unit is returned; no stun is set, so it can act at once.
        Game.Frames(1);
        return u;
    }

    [Fact]
    public void UnitsSpotInSightHideFarAwayStunFreezeAndDie()
    {
        var p = Ready();
        var far = Spawn<Skeleton>(new Vector3(0, 0, 12));
        var wall = (GameObject)Object.Instantiate(Prefabs.wall, new Vector3(-2, 0, 2.5f), Quaternion.identity);
        var hidden = Spawn<Skeleton>(new Vector3(-4, 0, 4));
        var seen = Spawn<Skeleton>(new Vector3(4, 0, 4));
        Run("frames 2");
        // The skeleton at z 12 has its model hidden and is not spotted, and the one behind the
        // wall is not spotted either.
        Assert.False(far.model.activeSelf || far.spotted);
        Assert.False(hidden.spotted);
        Assert.True(seen.spotted);
        Run("wait 1");
        // The unspotted unit stays put, while the spotted one has walked to within 4.5 of the
        // player.
        Assert.Equal(new Vector3(0, 0, 12), far.transform.position);
        Assert.True(Vector3.Distance(seen.transform.position, p.transform.position) < 4.5f);

        seen.GetHit(p);
        // A hit stuns for half a second, and the unit does not move during that time.
        Assert.Equal(0.5f, seen.stunTimer);
        var at = seen.transform.position;
        Run("wait 0.4");
        Assert.Equal(at, seen.transform.position);
        // Half a second into Freeze(1) the unit is still frozen in its ice block, and by 1.1
        // seconds both are cleared.
        seen.Freeze(1);
        Run("wait 0.5");
        Assert.True(seen.frozen && seen.iceBlock.activeSelf);
        Assert.Equal(at, seen.transform.position);
        Run("wait 0.6");
        Assert.False(seen.frozen || seen.iceBlock.activeSelf);

        p.skillStats.deathExplosionOn = true;
        p.skillStats.deathExplosionDamage = 7;
        seen.TakeDamage(1000);
        Assert.True(seen.dead);
        Assert.NotNull(Find<XPParticles>());
        // With deathExplosionOn, the kill releases four bolts, each carrying the
        // deathExplosionDamage of 7.
        Assert.Equal(4, FindAll<Bolt>().Length);
        Assert.All(FindAll<Bolt>(), b => Assert.Equal(7, b.damage));
        // The dead unit's object is destroyed between 2.9 and 3.1 seconds after death, and a
        // destroyed Unity object compares equal to null.
        Run("wait 2.9");
        Assert.False(seen == null);
        Run("wait 0.2");
        Assert.True(seen == null);
    }

    [Fact]
    public void SkeletonWalksUpAndStrikesOnceASecond()
    {
        var p = Ready();
        var skeleton = Spawn<Skeleton>(new Vector3(0, 0, 3));
        var hits = new System.Collections.Generic.List<float>();
        // Polls one frame at a time for at most 250 frames, recording the time of each change to
        // player health until two strikes land.
        for (int i = 0; i < 250 && hits.Count < 2; i++)
        {
            int before = p.health;
            Run("frames 1");
            if (p.health != before) hits.Add(Time.time);
        }
        // Two strikes of 5 take the player from 100 to 90.
        Assert.Equal(90, p.health);
        // Subtracting the 6.5 seconds that Ready waits puts the first strike 1.2 to 1.6 seconds
        // later, and the second comes at least a second after the first.
        Assert.InRange(hits[0] - 6.5f, 1.2f, 1.6f);
        Assert.True(hits[1] - hits[0] >= 1);
    }

    [Fact]
    public void SpiderShootsPoisonAndWebsThatSlowUntilLeft()
    {
        var p = Ready();
        var spider = Spawn<Spider>(new Vector3(0, 0, 5));
        // The spider places one web as soon as it is spawned.
        Assert.Single(FindAll<Spider.SpiderWeb>());
        Run("wait 2.2");
        Assert.NotNull(Find<Spider.PoisonBolt>());
        Run("wait 1.3");
        // The poison bolt takes 5 and is gone once it has hit.
        Assert.Equal(95, p.health);
        Assert.Null(Find<Spider.PoisonBolt>());
        Run("wait 1.5");
        // The web lands where the player stood when it was shot, before the poison pushed it back.
        Assert.Equal(2, FindAll<Spider.SpiderWeb>().Length);
        // Off the web the player keeps a speed of 3. Moved onto the web at the origin, the speed
        // halves to 1.5, and walking off restores 3.
        Assert.Equal(3, p.speed, 3);
        p.transform.position = Vector3.zero;
        Run("frames 2");
        Assert.Equal(1.5f, p.speed, 3);
        Run("hold D", "wait 1.5", "release D", "frames 1");
        Assert.Equal(3, p.speed, 3);

        // With noSlow set, webs under the player leave its speed at 3, and five more placements
        // leave websAllowed + 1 webs in the scene.
        p.skillStats.noSlow = true;
        for (int i = 0; i < 5; i++) spider.PlaceWeb(p.transform.position);
        Run("frames 2");
        Assert.Equal(3, p.speed, 3);
        Assert.Equal(spider.websAllowed + 1, FindAll<Spider.SpiderWeb>().Length);

        var skeleton = Spawn<Skeleton>(new Vector3(-3, 0, 0));
        skeleton.stunTimer = 100;
        // Places an active web copy at the skeleton's spot, just above the floor.
        GameObject Web()
        {
            var w = (GameObject)Object.Instantiate(spider.web, new Vector3(-3, 0.01f, 0), Quaternion.identity);
            w.SetActive(true);
            return w;
        }
        Web();
        var web = Web();
        Run("frames 2");
        // Two stacked webs halve the skeleton's 1.5 twice: 1.5 × 0.5 × 0.5 = 0.375.
        Assert.Equal(0.375f, skeleton.speed, 3);
        // Leaving both stacked webs in one frame undoes both slows.
        skeleton.transform.position = new Vector3(-3, 0, -2);
        Run("frames 2");
        Assert.Equal(1.5f, skeleton.speed, 3);
        skeleton.transform.position = new Vector3(-3, 0, 0);
        Run("frames 2");
        // Destroying one of the two webs under the skeleton leaves one slow: 1.5 × 0.5 = 0.75.
        Object.Destroy(web);
        Run("frames 2");
        Assert.Equal(0.75f, skeleton.speed, 3);
    }

    [Fact]
    public void WizardGlowsWhenItSpotsAndFiresAFanOfMissiles()
    {
        var p = Ready();
        var wizard = Spawn<Wizard>(new Vector3(0, 0, 5));
        Run("frames 1");
        // Spotting the player turns on the wizard's magic particles.
        Assert.True(wizard.magicParticles.activeSelf);
        Run("wait 3");
        Assert.Equal(3, FindAll<Wizard.MagicMissileScript>().Length);
        var angles = FindAll<Wizard.MagicMissileScript>().Select(m => m.transform.eulerAngles.y).OrderBy(a => a).ToArray();
        // Three missiles fan out 22 degrees to either side of 180, the wizard's facing.
        Assert.Equal(new[] { 158f, 180f, 202f }, angles.Select(a => Mathf.Round(a)));
        Run("wait 1.6");
        // One missile hit takes 5.
        Assert.Equal(95, p.health);
        // Missiles of a wizard that is dead and gone are removed when they reach the player.
        Run("wait 1.5");
        p.transform.position = new Vector3(0, 0, -8);
        wizard.TakeDamage(1000);
        Run("wait 5");
        // Moved away and with the wizard dead, the player loses no more health, while two missiles
        // still exist five seconds later.
        Assert.Equal(95, p.health);
        Assert.Equal(2, FindAll<Wizard.MagicMissileScript>().Length);
        NoErrors();
    }

    [Fact]
    public void IceManSmashesTheGroundAheadAndSplitsIntoSmallOnes()
    {
        var p = Ready();
        var iceMan = Spawn<IceMan>(new Vector3(0, 0, 4));
        // Freeze has no effect on the ice man.
        iceMan.Freeze(5);
        Assert.False(iceMan.frozen);
        Run("wait 3");
        Assert.True(p.health < 100);
        // Smashes take health only in whole tens.
        Assert.True(p.health % 10 == 0);
        // A hit during its swing neither stuns it nor cuts the swing.
        var anim = iceMan.model.GetComponent<Animator>();
        // Steps up to 100 frames until the base layer is in the Attack state, so the hit lands
        // mid-swing.
        for (int i = 0; i < 100 && !anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"); i++) Run("frames 1");
        p.HitUnit(iceMan);
        iceMan.GetHit(p);
        int health = p.health;
        Run("wait 2");
        Assert.True(p.health < health);
        iceMan.TakeDamage(1000);
        Run("wait 0.55");
        // Half a second after the ice man's death, three small ice men exist.
        var small = FindAll<IceManSmall>();
        Assert.Equal(3, small.Length);
        // The one nearest the dead ice man holds still for two frames, then moves within a second.
        var first = small.OrderBy(s => Vector3.Distance(s.transform.position, iceMan.transform.position)).First();
        var at = first.transform.position;
        Run("frames 2");
        Assert.Equal(at, first.transform.position);
        Run("wait 1");
        Assert.NotEqual(at, first.transform.position);
    }

    [Fact]
    public void GasManLeavesACloudThatHurtsUnitsEverySecond()
    {
        var p = Ready();
        var gasMan = Spawn<GasMan>(new Vector3(0, 0, 2));
        Run("wait 1");
        // Contact with the gas man costs 5 in the first second.
        Assert.Equal(95, p.health);
        gasMan.TakeDamage(1000);
        // Death turns on both the burst and the lingering cloud.
        Assert.True(gasMan.posionExplosion.activeSelf && gasMan.poisonGasCloud.activeSelf);
        var skeleton = Spawn<Skeleton>(gasMan.transform.position + Vector3.right);
        // The stunned skeleton stays in the cloud. Its first damage comes between 1.95 and 2.05
        // seconds, then 1 more each second.
        skeleton.stunTimer = 100;
        Run("wait 1.95");
        Assert.Equal(skeleton.maxHealth, skeleton.health);
        Run("wait 0.1");
        Assert.Equal(skeleton.maxHealth - 1, skeleton.health);
        Run("wait 1");
        Assert.Equal(skeleton.maxHealth - 2, skeleton.health);
        Run("wait 6");
        // The cloud is destroyed within nine seconds of the death.
        Assert.True(gasMan.poisonGasCloud == null);
    }

    [Fact]
    public void ScareOrChargesToTheWallAndHurtsOnlyWhileCharging()
    {
        var p = EmptyDungeon();
        // The player first stands at z 4 so the charge heads toward positive z, then steps aside.
        var scareOr = Spawn<ScareOr>(new Vector3(4, 0.5f, 1));
        p.transform.position = new Vector3(4, 0.1f, 4);
        Run("wait 0.7");
        p.transform.position = new Vector3(1, 0.1f, 1);
        Run("wait 1");
        // Having missed the player, it stops near the wall at about z 5 without doing harm.
        Assert.InRange(scareOr.transform.position.z, 4.8f, 5.1f);
        Assert.Equal(100, p.health);

        // The next charge runs at the player, and hitting it ends the charge.
        for (int i = 0; i < 150 && p.health == 100; i++) Run("frames 1");
        // A charge that reaches the player takes 10, and afterwards the unit holds still for 0.3
        // seconds.
        Assert.Equal(90, p.health);
        var at = scareOr.transform.position;
        Run("wait 0.3");
        Assert.Equal(at, scareOr.transform.position);

        p.transform.position = new Vector3(7, 0.1f, 1);
        // Waits for the next charge to start moving, then hits it; the unit stops where it was
        // hit.
        for (int i = 0; i < 100 && scareOr.transform.position == at; i++) Run("frames 1");
        scareOr.GetHit(p);
        at = scareOr.transform.position;
        Run("wait 0.4");
        Assert.Equal(at, scareOr.transform.position);
    }

    [Fact]
    public void KnightWindsUpStrikesFromItsBoxAndIsPushedBackWhenBlocking()
    {
        var p = EmptyDungeon();
        var knight = Spawn<GoodKnight>(new Vector3(4, 0.1f, 5));
        var anim = knight.model.GetComponent<Animator>();
        bool woundUp = false;
        // Polls until the knight lands a hit, checking that it is never blocking while in WindUp.
        for (int i = 0; i < 150 && p.health == 100; i++)
        {
            Run("frames 1");
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("WindUp"))
            {
                woundUp = true;
                Assert.False(knight.IsBlocking());
            }
        }
        Assert.True(woundUp);
        // The strike takes 8, and the knight is back to blocking afterwards.
        Assert.Equal(92, p.health);
        Assert.True(knight.IsBlocking());
        var at = knight.transform.position;
        // Block() pushes the knight back more than 0.5 within 0.6 seconds.
        knight.Block();
        Run("wait 0.6");
        Assert.True(Vector3.Distance(at, knight.transform.position) > 0.5f);

        // At z 0.6, facing positive z, the push back ends with z still above 0.05.
        knight.transform.position = new Vector3(4, 0.1f, 0.6f);
        knight.transform.rotation = Quaternion.identity;
        knight.Block();
        Run("wait 0.6");
        Assert.True(knight.transform.position.z > 0.05f);
    }

    [Fact]
    public void DragonTurnsBreathesFireUpCloseAndDropsMeteorsFarAway()
    {
        var p = Ready();
        // Spawned with identity rotation, the dragon faces away from the player and has to turn.
        var dragon = ((GameObject)Object.Instantiate(Prefabs.dragon, new Vector3(0, 0, 6), Quaternion.identity)).GetComponent<Dragon>();
        Run("frames 5");
        Assert.True(dragon.spotted);
        Run("wait 0.5");
        // Within half a second it has turned 50 to 58 degrees.
        Assert.InRange(Quaternion.Angle(Quaternion.identity, dragon.transform.rotation), 50, 58);
        // Polls until a meteor is active; the flame shot warning then sits at the player's x.
        for (int i = 0; i < 150 && !dragon.meteor.activeSelf; i++) Run("frames 1");
        Assert.True(dragon.flameShotWarning.activeSelf);
        Assert.Equal(p.transform.position.x, dragon.flameShotWarning.transform.position.x, 2);
        Run("wait 1.9");
        Assert.Equal(100, p.health);
        // The meteor lands after the warning and takes 60, from 100 to 40.
        for (int i = 0; i < 20 && p.health == 100; i++) Run("frames 1");
        Assert.Equal(40, p.health);

        dragon.transform.position = p.transform.position + new Vector3(0, 0, 2.5f);
        p.bonusMaxHealth = 200;
        // GainHealth(200) with bonusMaxHealth at 200 lifts health from 40 to 240.
        p.GainHealth(200);
        // Freeze has no effect on the dragon.
        dragon.Freeze(3);
        Assert.False(dragon.frozen);
        Run("wait 0.9");
        // Up close, the breath warning shows before the breath, which takes 50: 240 to 190.
        Assert.True(dragon.flameBreathWarning.activeSelf);
        Assert.False(dragon.flameBreath.activeSelf);
        Assert.Equal(240, p.health);
        Run("wait 0.2");
        Assert.True(dragon.flameBreath.activeSelf);
        Assert.Equal(190, p.health);
        Run("wait 1");
        Assert.False(dragon.flameBreath.activeSelf || dragon.flameBreathWarning.activeSelf);

        var pointer = dragon.GetComponent<PointToLocation>().pointer;
        // Death detaches and shows the treasure, destroys the location pointer, spawns XP
        // particles and tints the model away from white.
        dragon.TakeDamage(100000);
        Run("wait 1");
        Assert.True(dragon.treasure.activeSelf && dragon.treasure.transform.parent == null);
        Assert.True(pointer == null);
        Assert.NotNull(Find<XPParticles>());
        Assert.NotEqual(Color.white, dragon.model.GetComponent<Renderer>().sharedMaterial.color);
    }
}
