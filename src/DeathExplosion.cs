/*
 * Turns on the death explosion and adds its damage per point to skillStats; totalExplosionDamage
 * lets StripSkill remove only this skill's damage before RefreshSkill reapplies it.
 */
using UnityEngine;

public class DeathExplosion : Skill
{
    private int totalExplosionDamage;
    // Power Per Upgrade
    public int deathExplosionDamage;

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void StripSkill()
    {
        base.StripSkill();

        player.skillStats.deathExplosionDamage -= totalExplosionDamage;
        totalExplosionDamage = 0;

        // With zero points RefreshSkill never turns this back on, so stripping leaves the
        // explosion off.
        player.skillStats.deathExplosionOn = false;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        for (int i = 0; i < pointsInSkill; i++)
        {
            if (i == 0)
            {
                player.skillStats.deathExplosionOn = true;
            }
            // Example: 3 points of 5 damage add 15.
            player.skillStats.deathExplosionDamage += deathExplosionDamage;
            totalExplosionDamage += deathExplosionDamage;
        }

    }

}
