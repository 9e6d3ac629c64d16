/*
 * Configures the on-death speed boost in skillStats: its duration comes from the first point, and
 * its strength adds speedBoostPerPoint for every point, tracked in totalSpeedBoost for StripSkill.
 */
using UnityEngine;

public class DeathSpeedBoost : Skill
{
    // Power Per Upgrade
    public float speedBoostSeconds;
    public float speedBoostPerPoint;

    private float totalSpeedBoost;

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

        player.skillStats.deathSpeedBoost -= totalSpeedBoost;
        totalSpeedBoost = 0;

        // The seconds are assigned, not summed, so stripping resets them to 0 rather than
        // subtracting.
        player.skillStats.deathSpeedBoostSeconds = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        for (int i = 0; i < pointsInSkill; i++)
        {
            if (i == 0)
            {
                player.skillStats.deathSpeedBoostSeconds = speedBoostSeconds;
            }

            // Example: 3 points at 0.5 add 1.5 speed boost.
            player.skillStats.deathSpeedBoost += speedBoostPerPoint;
            totalSpeedBoost += speedBoostPerPoint;
        }

    }

}
