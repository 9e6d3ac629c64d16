/*
 * Sets up the on-kill damage boost in skillStats: a duration taken on the first point and a
 * percent that grows with every point. StripSkill zeroes the duration and subtracts the stored
 * percent so RefreshSkill can rebuild both.
 */
using UnityEngine;

public class DeathDamageUp : Skill
{
    private float totalBonusPercent;

    // Power Per Upgrade
    public float bonusDamagePercent;
    public float bonusDamageSeconds;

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


        // The duration is assigned rather than summed, so it is reset to 0 instead of subtracted.
        player.skillStats.killDamageBoostSeconds = 0;

        player.skillStats.killDamageBoostPercent -= totalBonusPercent;
        totalBonusPercent = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // Example: 2 points at 0.1 with 3 seconds give a 0.2 boost lasting 3 seconds.
        for (int i = 0; i < pointsInSkill; i++)
        {
            if (i == 0)
            {
                player.skillStats.killDamageBoostSeconds = bonusDamageSeconds;
            }
            player.skillStats.killDamageBoostPercent += bonusDamagePercent;
            totalBonusPercent += bonusDamagePercent;
        }

    }
}
