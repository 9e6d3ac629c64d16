/*
 * Tests the player's movement, blink, weapons, damage rules, shields and HUD in the tutorial or an
 * emptied dungeon. Each test readies a player, often arms it through Armed, adds held-still
 * enemies with Spawn, steps time and input with Run, and checks position, animator state, health
 * and flags. Many expected numbers are small sums of base damage, bonuses and multipliers, traced
 * beside the asserts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void MovesInWorldAxesAndFacesTheMouse()
    {
        var p = Ready();
        Run("hold D", "wait 1");
        Assert.True(p.model.GetComponent<Animator>().GetBool("IsRunning"));
        Run("release D", "frames 1");
        // Holding D for a second at speed 3 moves about 3 along world x, while the player keeps
        // facing the aim point at (0, 0, 20).
        Assert.Equal(3, p.transform.position.x, 1);
        Assert.Equal(0, Vector3.Angle(p.transform.forward, new Vector3(0, 0, 20) - p.transform.position), 0);
        Assert.True(p.model.GetComponent<Animator>().GetFloat("VelX") > 0.5f);

        // W with A for a second moves 3 in total, so the diagonal is no faster, and the player
        // turns to face the aim at negative x.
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
        // Two walked frames add 0.12 to a 2.5 blink: 2.62.
        Assert.Equal(2.62f, p.transform.position.x, 2);
        Assert.False(Find<CameraFollow>().follow);
        Assert.Contains(FindAll<ParticleSystem>(), s => s.name == "BlinkParticles(Clone)");
        Run("tap D", "frames 2", "tap D", "frames 3");
        // A second double tap right away only walks, reaching 2.74 with no blink.
        Assert.Equal(2.74f, p.transform.position.x, 2);
        Run("wait 0.5", "tap D", "frames 2", "tap D", "frames 3");
        // After half a second it blinks again: 2.74 + 0.12 + 2.5 = 5.36.
        Assert.Equal(5.36f, p.transform.position.x, 2);
        Run("tap A", "frames 15", "tap A", "frames 3");
        // Taps 15 frames apart count as two single steps: 5.36 - 0.12 = 5.24.
        Assert.Equal(5.24f, p.transform.position.x, 2);

        LoadDungeon();
        p = Player;
        Run("wait 0.6");
        p.transform.position = new Vector3(1.5f, 0.1f, 1.5f);
        var wall = Physics.Linecast(p.transform.position, p.transform.position + Vector3.left * 2.5f, out var hit, 1 << Build.EnvironmentLayer);
        Run("tap A", "frames 2", "tap A", "frames 3");
        Assert.True(wall);
        // Toward a wall within 2.5, the blink stops 0.2 short of the point the linecast hits.
        Assert.Equal(hit.point.x + 0.2f, p.transform.position.x, 2);
    }

    [Fact]
    public void SwordSwingHitsWhatItSweepsThrough()
    {
        var p = Ready();
        var skeleton = Spawn(0, new Vector3(0, 0, 1));
        Run("tap Mouse0", "frames 1");
        // The swing starts at once, but the weapon collider only turns on some frames later.
        Assert.True(p.IsAttacking());
        Assert.False(p.weaponColliderOn);
        Run("frames 6");
        Assert.True(p.weaponColliderOn && p.weaponGameObjects.swordTrailRenderer.enabled);
        Run("frames 10");
        // The sword does 10, and the swing carries the player forward past z 0.2.
        Assert.Equal(skeleton.maxHealth - 10, skeleton.health);
        Assert.True(p.transform.position.z > 0.2f);
        Assert.Contains(FindAll<ParticleSystem>(), s => s.name == "Blood(Clone)");
    }

    PlayerScript Armed(string weapon)
    {
        var p = Ready();
        // PickUpWeapon takes a fresh instance of the named weapon prefab, and First throws when
        // none matches.
        p.PickUpWeapon((GameObject)Object.Instantiate(Prefabs.weapons.First(w => w.name == weapon)));
        return p;
    }

    [Fact]
    public void CombosChainAndTheThirdDaggerSliceAlwaysCrits()
    {
        var p = Armed("Daggers");
        Assert.Equal(PlayerScript.Weapons.Daggers, p.weapon);
        // Daggers use animator layer 4 at full weight.
        Assert.Equal(1, p.model.GetComponent<Animator>().GetLayerWeight(4));
        p.critDamagePercent = 2;
        var anim = p.model.GetComponent<Animator>();
        // Each tap within the combo moves on to the next slice.
        Run("tap Mouse0", "frames 3", "tap Mouse0", "frames 20");
        Assert.True(anim.GetCurrentAnimatorStateInfo(4).IsName("DaggerSlice2"));
        Run("tap Mouse0", "frames 16");
        Assert.True(anim.GetCurrentAnimatorStateInfo(4).IsName("DaggerSlice3"));
        var skeleton = Spawn(0, p.transform.position + Vector3.forward);
        Run("frames 20");
        // The third slice crits at critDamagePercent 2: 16 is twice 8.
        Assert.Equal(skeleton.maxHealth - 16, skeleton.health);
        Run("wait 1");
        Assert.False(p.IsAttacking());
        // Within a second the combo ends and input is back.
        Assert.True(p.inputAllowed);
    }

    [Fact]
    public void HeavyWeaponsHitSmashAndKillsGiveBoosts()
    {
        var p = Armed("Hammer");
        p.gameObject.AddComponent<Rage>();
        p.skillStats.deathSpeedBoost = 1;
        p.skillStats.deathSpeedBoostSeconds = 1;
        p.skillStats.killDamageBoostPercent = 0.5f;
        p.skillStats.killDamageBoostSeconds = 1;
        var skeleton = Spawn(0, new Vector3(0, 0, 1), 20);
        // The kill raises speed from 3 to 4 and bonusDamage to 12 and turns on the speed trail;
        // both boosts run out within 1.1 seconds.
        Run("tap Mouse0", "frames 30");
        Assert.True(skeleton.dead);
        Assert.Equal(4, p.speed);
        Assert.Equal(12, p.bonusDamage);
        Assert.True(p.skillStats.speedTrail.activeSelf);
        Assert.Contains(FindAll<ParticleSystem>(), s => s.name == "HammerSmash(Clone)");
        Run("wait 1.1");
        Assert.Equal(3, p.speed);
        Assert.Equal(0, p.bonusDamage);
    }

    [Fact]
    public void BowAndStaffShootAndAKnightBlocksOutsideItsWindUp()
    {
        var p = Armed("Bow");
        var skeleton = Spawn(0, new Vector3(0, 0, 4));
        Run("tap Mouse0", "frames 22");
        // The arrow leaves after 22 frames, and the held arrow is hidden.
        var arrow = FindAll<PlayerScript.ArrowScript>().Single();
        Assert.False(p.weaponGameObjects.arrow.activeSelf);
        Run("wait 0.4");
        // The arrow does 12 and is destroyed. It leaves a stuck copy on the skeleton, which is
        // removed within two seconds.
        Assert.Equal(skeleton.maxHealth - 12, skeleton.health);
        Assert.True(arrow == null);
        var stuck = skeleton.GetComponentsInChildren<Transform>().Single(t => t.name == "Arrow(Clone)");
        Run("wait 2");
        Assert.True(stuck == null);

        p.PickUpWeapon((GameObject)Object.Instantiate(Prefabs.weapons.First(w => w.name == "MagicStaff")));
        skeleton.health = skeleton.maxHealth;
        Run("tap Mouse0", "wait 1");
        // The staff also does 12.
        Assert.Equal(skeleton.maxHealth - 12, skeleton.health);

        p = EmptyDungeon();
        p.PickUpWeapon((GameObject)Object.Instantiate(Prefabs.weapons.First(w => w.name == "Bow")));
        // The cast throws unless enemy index 3 is a GoodKnight.
        var knight = (GoodKnight)Spawn(3, new Vector3(4.2f, 0.1f, 5));
        Run("aim 4 20", "tap Mouse0");
        // Waits for the blocked arrow to push the knight past z 5.01. The knight takes no damage
        // and ends beyond 5.5.
        for (int i = 0; i < 120 && knight.transform.position.z < 5.01f; i++) Run("frames 1");
        Assert.Empty(FindAll<PlayerScript.ArrowScript>());
        Run("wait 1");
        Assert.Equal(knight.maxHealth, knight.health);
        Assert.True(knight.transform.position.z > 5.5f);
        NoErrors();
    }

    [Fact]
    public void EnemyHitsGoThroughShieldArmorReflectAndKnockBack()
    {
        var p = EmptyDungeon();
        var skeleton = Spawn(0, new Vector3(4, 0.5f, 3.7f), act: true);
        p.skillStats.shieldAmount = 3;
        p.skillStats.shieldGameObject.SetActive(true);
        Run("frames 2");
        // The shield absorbs 3 of the skeleton's 5, leaving 100 - 2 = 98. The shield empties and
        // hides, and the 200-wide bar shows 196.
        Assert.Equal(98, p.health);
        Assert.Equal(0, p.skillStats.shieldAmount);
        Assert.False(p.skillStats.shieldGameObject.activeSelf);
        Assert.Equal(196, p.hudObjects.healthBarSprite.width);
        Assert.True(p.hit);
        Assert.True(p.transform.position.z < 2.95f);
        // The hit flag clears within 0.6 seconds.
        Run("wait 0.6");
        Assert.False(p.hit);

        var armor = "click " + Find<ArmorUp>().name;
        p.hudObjects.skillPoints = 3;
        // Spends one skill point on ArmorUp, then forces reduction, full reflect and freeze on.
        Run(armor);
        p.skillStats.damageReductionChance = 1;
        p.skillStats.damageReturnedPercent = 1;
        p.skillStats.reflectFreezePercent = 1;
        skeleton.transform.position = p.transform.position + new Vector3(0, 0.4f, 0.7f);
        Run("wait 0.5");
        // One armor point with forced reduction leaves a loss of 4, 98 to 94. The full 4 is
        // reflected, and the skeleton is frozen.
        Assert.Equal(94, p.health);
        Assert.Equal(skeleton.maxHealth - 4, skeleton.health);
        Assert.True(skeleton.frozen && skeleton.iceBlock.activeSelf);

        // Three points reduce more than one; the player stays at its height however often it is hit.
        Run(armor, armor);
        p.skillStats.damageReductionChance = 1;
        p.skillStats.reflectFreezePercent = 0;
        var hits = new System.Collections.Generic.List<int>();
        // Polls 300 frames recording each health loss; with three points, every hit costs 2.
        for (int i = 0; i < 300; i++)
        {
            int before = p.health;
            Run("frames 1");
            if (p.health != before) hits.Add(before - p.health);
        }
        Assert.True(hits.Count >= 3);
        Assert.All(hits, d => Assert.Equal(2, d));
        Assert.Equal(0.1f, p.transform.position.y, 3);
    }

    [Fact]
    public void ShieldBlocksAHitAndIsReadyTwoSecondsLater()
    {
        var p = Armed("SwordAndShield");
        // The shield block is ready two seconds in, takes a hit fully and then resets.
        Assert.False(p.shieldBlock);
        Run("wait 2.05");
        Assert.True(p.shieldBlock);
        var skeleton = Spawn(0, new Vector3(0, 0, 0.7f), act: true);
        Run("frames 2");
        Assert.Equal(100, p.health);
        Assert.False(p.shieldBlock);
        skeleton.TakeDamage(1000);
        // The block's push back holds the count for its half second.
        Run("wait 2");
        Assert.False(p.shieldBlock);
        // It is ready again between 2.0 and 2.6 seconds after the block.
        Run("wait 0.6");
        Assert.True(p.shieldBlock);
    }

    [Fact]
    public void DeathInADungeonShowsTheDeathScreenAndStopsInput()
    {
        LoadDungeon();
        var p = Player;
        // A lethal hit in a dungeon kills the player, shows the death screen and particles, and
        // plays gameOver; movement keys then do nothing.
        p.TakeDamage(1000);
        Assert.True(p.dead);
        Assert.True(p.hudObjects.death.activeSelf && p.skillStats.deathParticles.activeSelf);
        Assert.Equal("gameOver", Camera.main.GetComponent<AudioSource>().lastPlayed.name);
        var at = p.transform.position;
        Run("hold D", "wait 0.5", "release D");
        Assert.Equal(at, p.transform.position);
    }

    [Fact]
    public void HudButtonsPauseOpenPanelsAndSwitchToFirstPerson()
    {
        var p = Ready();
        var h = p.hudObjects;
        // Escape pauses with timeScale 0. Escape again then MenuButton leaves the menu up, and a
        // second MenuButton closes it and resumes.
        Run("tap Escape");
        Assert.True(h.menu.activeSelf && h.menuUp);
        Assert.Equal(0, Time.timeScale);
        Run("tap Escape", "click MenuButton");
        Assert.True(h.menuUp);
        Run("click MenuButton");
        Assert.False(h.menu.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // The skill tree pauses the game, and PotionButton does nothing while it is open.
        Run("click SkillTreeButton");
        Assert.True(h.skillTreeGameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Run("click PotionButton");
        Assert.False(h.potionGameObject.activeSelf);
        Run("click SkillTreeButton");
        Assert.False(h.skillTreeGameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // The potion panel likewise blocks SkillTreeButton until it is closed.
        Run("click PotionButton");
        Assert.True(h.potionGameObject.activeSelf);
        Run("click SkillTreeButton");
        Assert.False(h.skillTreeGameObject.activeSelf);
        Run("click PotionButton");
        Assert.False(h.potionGameObject.activeSelf);

        var cam = Find<CameraFollow>();
        // First person parents the camera to the player and plays FPSCam. Cancelling returns to
        // follow mode between 4.9 and 5.1 seconds later.
        Run("click FirstPersonButton");
        Assert.Same(p.transform, cam.transform.parent);
        Assert.Equal("FPSCam", cam.GetComponent<Animation>().playing);
        Run("click CancelFirstPersonButton", "wait 4.9");
        Assert.True(p.firstPerson);
        Run("wait 0.2");
        Assert.False(p.firstPerson);
        Assert.True(cam.follow && cam.transform.parent == null);
    }

    [Fact]
    public void DamageAddsTheLowHealthFactorBonusAndCritAndALateHitDoesNothing()
    {
        var p = Ready();
        var skeleton = Spawn(0, new Vector3(0, 0, 1));
        skeleton.maxHealth = 100;
        skeleton.health = 50;
        p.skillStats.halfHealthBonusDamage = 1.5f;
        p.critStrikePercent = 1;
        p.critDamagePercent = 2;
        p.bonusDamage = 2;
        Run("tap Mouse0", "frames 20");
        // At half health the sword's 10 becomes 15, plus bonusDamage 2, doubled by a crit that
        // always lands: 50 - 34 = 16.
        Assert.Equal(50 - (15 + 2) * 2, skeleton.health);
        Run("wait 1");
        // A hit after the swing has ended changes nothing.
        p.HitUnit(skeleton);
        Assert.Equal(16, skeleton.health);
        Assert.True(p.inputAllowed);
    }
}
