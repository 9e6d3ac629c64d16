/*
 * Gives the player a crit chance plus per-point crit damage, recording both contributions so
 * StripSkill can undo them before RefreshSkill reapplies all points. It shares
 * player.critDamagePercent with CritDmgPercentUp, and each skill subtracts only its own total.
 */
using UnityEngine;

public class CritStrike : Skill
{
    private float totalCritDamagePercent;
    private float totalCritChance;

    // Power Per Upgrade
    public float critDamagePercentPerPoint;
    public float critChance;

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

        player.critStrikePercent -= totalCritChance;
        totalCritChance = 0;

        player.critDamagePercent -= totalCritDamagePercent;
        totalCritDamagePercent = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        for (int i = 0; i < pointsInSkill; i++)
        {
            // The crit chance is assigned on the first point only, so it is a flat value however
            // many points are spent; crit damage still adds per point.
            if (i == 0)
            {
                player.critStrikePercent = critChance;

                totalCritChance = critChance;

            }

            player.critDamagePercent += critDamagePercentPerPoint;

            totalCritDamagePercent += critDamagePercentPerPoint;
        }

    }
}
