/*
 * Adds damageReturnedPercent to skillStats for each point and tracks the sum, so StripSkill can
 * subtract just this skill's share before RefreshSkill reapplies all points.
 */
using UnityEngine;

public class ReflectDamage : Skill
{
    private float totalDamageReturnedPercent;

    // Power Per Upgrade
    public float damageReturnedPercent;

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

        player.skillStats.damageReturnedPercent -= totalDamageReturnedPercent;
        totalDamageReturnedPercent = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // Example: 3 points at 0.1 add 0.3.
        for (int i = 0; i < pointsInSkill; i++)
        {
            player.skillStats.damageReturnedPercent += damageReturnedPercent;
            totalDamageReturnedPercent += damageReturnedPercent;
        }

    }
}
