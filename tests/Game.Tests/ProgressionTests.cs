/*
 * Checks player progression by driving the game through text commands and direct calls: XP from
 * kills and level-ups, spending skill points in the tree, the stat each skill adds and later
 * removes, tooltips, and the danger meter outside the starting room. Each test starts from Ready()
 * or LoadDungeon(). It then alternates Run steps that let game time pass with assertions on player
 * fields and HUD objects, so the numbers depend on the order of commands and waits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressionTests : GameTest
{
    static T Skill<T>() where T : Skill => Find<T>();
    /// <summary>
    /// Clicks go through the game's command runner by the skill's object name, so they pass the
    /// same point and prerequisite checks as a player's click.
    /// </summary>
    static void Click(Skill s) => Game.Run("click " + s.name);

    /// <summary>
    /// Worked case: the kill gives 20 XP, and at a starting maxXP of 100 that draws the bar 40
    /// wide, so a full bar is 200. Adding 90 reaches 110, which levels up to 2 and carries 10 over
    /// against a new cap of 125; 10/125 of 200 gives 16. Adding 115 fills exactly 125, leaving 0
    /// and a cap of 156, which is 125 × 1.25 = 156.25 kept as a whole number.
    /// </summary>
    [Fact]
    public void KillXPFliesToThePlayerAndLevelsUp()
    {
        var p = Ready();
        var skeleton = ((GameObject)Object.Instantiate(Prefabs.enemies[0], new Vector3(0, 0, 2), Quaternion.identity)).GetComponent<Unit>();
        Run("frames 1");
        skeleton.TakeDamage(1000);
        Run("wait 3");
        Assert.Equal(20, p.XP);
        Assert.Equal(40, p.hudObjects.XPBarSprite.width);
        p.GainXP(90);
        Assert.Equal(2, p.level);
        Assert.Equal(10, p.XP);
        Assert.Equal(125, p.maxXP);
        Assert.Equal(1, p.hudObjects.skillPoints);
        Assert.Equal(16, p.hudObjects.XPBarSprite.width);
        Assert.Equal("levelUp", Camera.main.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Contains(p.GetComponentsInChildren<ParticleSystem>(), s => s.name == "LevelUpParticles(Clone)");
        p.GainXP(115);
        Assert.Equal(156, p.maxXP);
        Assert.Equal(0, p.XP);
        // The skill point label only shows the new count after a frame has run.
        Run("frames 1");
        Assert.Equal("2", p.hudObjects.skillNumberLabel.text);
    }

    /// <summary>
    /// With no points a click changes nothing, and with 8 a CritStrike click fails until DamageUp
    /// is maxed. Six DamageUp clicks spend only 5, its cap, leaving 3. A label is green when maxed,
    /// white when unlocked and gray while locked. DeathDamageUp stays locked after one CritStrike
    /// point, so skillPointsUsed is 5 + 1 = 6.
    /// </summary>
    [Fact]
    public void SkillPointsUnlockRowsAndNeedMaxedPrerequisites()
    {
        var p = Ready();
        var damage = Skill<DamageUp>();
        var crit = Skill<CritStrike>();
        var low = Skill<LowHPDamageUP>();
        var deathDamage = Skill<DeathDamageUp>();
        Click(damage);
        Assert.Equal(0, damage.pointsInSkill);
        Assert.Equal(Color.white, damage.pointsLabel.color);
        Assert.Equal(Color.gray, low.pointsLabel.color);
        p.hudObjects.skillPoints = 8;
        Click(crit);
        Assert.Equal(0, crit.pointsInSkill);
        for (int i = 0; i < 6; i++) Click(damage);
        Assert.Equal("5/5", damage.pointsLabel.text);
        Assert.Equal(Color.green, damage.pointsLabel.color);
        Assert.Equal(3, p.hudObjects.skillPoints);
        Assert.Equal(Color.white, low.pointsLabel.color);
        Assert.Equal(Color.white, crit.pointsLabel.color);
        Assert.Equal(Color.gray, deathDamage.pointsLabel.color);
        Click(crit);
        Click(deathDamage);
        Assert.Equal("1/3", crit.pointsLabel.text);
        Assert.Equal(0, deathDamage.pointsInSkill);
        Assert.Equal(6, p.hudObjects.skillPointsUsed);
    }

    /// <summary>
    /// Each skill gets two points or its maximum, and the field it feeds is checked. For example,
    /// two HealthUp points add 20 max health and raise health from 100 to 120. Stripping every
    /// skill must then restore each base value while keeping amounts added from elsewhere.
    /// </summary>
    [Fact]
    public void EverySkillAppliesItsStatPerPointAndTakesBackOnlyItsOwnPart()
    {
        var p = Ready();
        var s = p.skillStats;
        p.hudObjects.skillPoints = 100;
        // 100 points ensure cost never limits these clicks.
        void Two(Skill k) { Click(k); Click(k); }
        void Max(Skill k) { for (int i = 0; i < k.maxPointsAllowed; i++) Click(k); }

        Max(Skill<DamageUp>()); Assert.Equal(5, p.bonusDamage);
        Two(Skill<HealthUp>()); Assert.Equal(20, p.bonusMaxHealth); Assert.Equal(120, p.health);
        Two(Skill<SpeedUp>()); Assert.Equal(0.6f, p.bonusSpeed, 3);
        Two(Skill<MagicUp>()); Assert.Equal(1.2f, s.bonusMagicPercent, 3);
        Max(Skill<ArmorUp>()); Assert.Equal(0.2f, s.damageReductionChance, 3); Assert.Equal(0.4f, s.damageReductionPercent, 3);
        Max(Skill<CritStrike>()); Assert.Equal(0.2f, p.critStrikePercent, 3); Assert.Equal(1.75f, p.critDamagePercent, 3);
        Two(Skill<CritDmgPercentUp>()); Assert.Equal(2.25f, p.critDamagePercent, 3);
        Two(Skill<LowHPDamageUP>()); Assert.Equal(1.4f, s.halfHealthBonusDamage, 3);
        Max(Skill<ReflectDamage>()); Assert.Equal(0.3f, s.damageReturnedPercent, 3);
        Two(Skill<TimeBarrier>()); Assert.Equal(20, s.regenShieldAmount); Assert.Equal(5, s.shieldRegenerationTime);
        Two(Skill<DeathDamageUp>()); Assert.Equal(0.2f, s.killDamageBoostPercent, 3); Assert.Equal(3, s.killDamageBoostSeconds);
        Two(Skill<DeathSpeedBoost>()); Assert.Equal(1f, s.deathSpeedBoost, 3); Assert.Equal(2, s.deathSpeedBoostSeconds);
        Two(Skill<MultiCast>()); Assert.Equal(2, s.magicMissileAmount); Assert.Equal(5, s.magicMissileDamage); Assert.Equal(30, s.magicMissileAngle);
        Two(Skill<SpellCastDamage>()); Assert.Equal(0.4f, s.spellCastDamageBonus, 3); Assert.Equal(3, s.spellCastDamageBonusSeconds);
        Two(Skill<FreezeReflect>()); Assert.Equal(0.2f, s.reflectFreezePercent, 3);
        Click(Skill<NoSlow>()); Assert.True(s.noSlow);
        Two(Skill<DeathExplosion>()); Assert.True(s.deathExplosionOn); Assert.Equal(20, s.deathExplosionDamage);
        Click(Skill<CritStun>()); Assert.Equal(1, Skill<CritStun>().pointsInSkill);

        // A weapon with more damage refreshes the percent skills: 10% of 25 rounds to 2 a point.
        p.PickUpWeapon((GameObject)Object.Instantiate(Prefabs.weapons.First(w => w.name == "Hammer")));
        // Five DamageUp points at 2 each give 10.
        Assert.Equal(10, p.bonusDamage);
        // These amounts come from outside the skills, so stripping leaves them: bonus damage ends
        // at 7, and crit damage ends at 2, the manual 1 over a base of 1.
        p.bonusDamage += 7;
        p.critDamagePercent += 1;
        foreach (var k in FindAll<Skill>()) k.StripSkill();
        Assert.Equal(7, p.bonusDamage);
        Assert.Equal(2, p.critDamagePercent, 3);
        Assert.Equal(0, p.bonusMaxHealth);
        Assert.Equal(0, p.bonusSpeed, 3);
        Assert.Equal(1, s.bonusMagicPercent, 3);
        Assert.Equal(1, s.damageReductionPercent, 3);
        Assert.Equal(0, p.critStrikePercent, 3);
        Assert.Equal(1, s.halfHealthBonusDamage, 3);
        Assert.Equal(0, s.regenShieldAmount);
        Assert.Equal(0, s.magicMissileAmount);
        Assert.False(s.noSlow || s.deathExplosionOn);
        Assert.Equal(0, s.spellCastDamageBonus + s.killDamageBoostPercent + s.deathSpeedBoost + s.reflectFreezePercent + s.damageReturnedPercent, 3);
    }

    [Fact]
    public void TooltipsShowOnceAboveSkillsAndSlots()
    {
        var p = Ready();
        var damage = Skill<DamageUp>();
        Run("hover DamageUp on", "hover DamageUp on");
        var tip = damage.GetComponentsInChildren<ToolTipScript>().Single();
        Assert.Equal("DamageUp", tip.label.text);
        Assert.Equal(new Vector3(0, 32, 0), tip.transform.localPosition);
        Run("hover DamageUp off", "frames 1");
        Assert.Empty(damage.GetComponentsInChildren<ToolTipScript>());
        Run("press DamageUp on", "press DamageUp on");
        Assert.Single(damage.GetComponentsInChildren<ToolTipScript>());
        Run("press DamageUp off", "frames 1", "hover WeaponIcon on");
        Assert.Equal("Sword", p.hudObjects.weaponSprite.GetComponentInChildren<ToolTipScript>().label.text);
    }

    [Fact]
    public void LeavingTheStartingRoomStartsTheDangerMeterAndItsKnightWaves()
    {
        LoadDungeon();
        var p = Player;
        p.dangerMeterTime = 8;
        Run("wait 1");
        Assert.Equal(0, p.hudObjects.dangerMeterSprite.height);
        p.transform.position = new Vector3(4, 0.1f, 12);
        Run("wait 1.5");
        Assert.InRange(p.hudObjects.dangerMeterSprite.height, 20, 30);
        Assert.Empty(FindAll<GoodKnight>());
        Run("wait 1.1");
        var wave = FindAll<GoodKnight>();
        Assert.Equal(2, wave.Length);
        Assert.All(wave, k => Assert.Equal(0.5f, k.attackSpeed));
        Assert.All(wave, k => Assert.False(Physics.Linecast(p.transform.position + Vector3.up * 0.5f, k.transform.position + Vector3.up * 0.5f, 1 << Build.EnvironmentLayer)));
        Run("wait 2");
        Assert.Equal(6, FindAll<GoodKnight>().Length);
        Run("wait 4");
        Assert.Equal(20, FindAll<GoodKnight>().Length);
        Assert.Equal(8, FindAll<GoodKnight>().Count(k => k.attackSpeed == 0.9f));
        Run("wait 2");
        Assert.Equal(20, FindAll<GoodKnight>().Length);
        Assert.Equal(p.hudObjects.dangerMeterHeight, p.hudObjects.dangerMeterSprite.height);
    }
}
