/*
 * Converts points in this skill into damage reduction on player.skillStats. It keeps private
 * totals of exactly what it added, so StripSkill can subtract them again. RefreshSkill strips
 * first and then reapplies every point, so calling it after each purchase replaces the bonus
 * instead of stacking it.
 */
using UnityEngine;

public class ArmorUp : Skill
{
    private float totalDamageReductionPercent;
    private float totalDamageReductionChance;

    // Power Per Upgrade
    public float damageReductionPercent;
    public float damageReductionChance;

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

        player.skillStats.damageReductionChance -= totalDamageReductionChance;
        totalDamageReductionChance = 0;

        player.skillStats.damageReductionPercent -= totalDamageReductionPercent;
        totalDamageReductionPercent = 0;

    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        for (int i = 0; i < pointsInSkill; i++)
        {
            // The chance is assigned, not accumulated, and only when at least one point exists,
            // while the percent grows per point: 3 points at 0.05 give 0.15.
            if (i == 0)
            {
                player.skillStats.damageReductionChance = damageReductionChance;
                totalDamageReductionChance = damageReductionChance;
            }
            player.skillStats.damageReductionPercent += damageReductionPercent;
            totalDamageReductionPercent += damageReductionPercent;
        }
    }

}
