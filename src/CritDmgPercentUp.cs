/*
 * Adds critDamagePercent to the player's crit damage once per point, tracking the sum in
 * totalCritDamagePercent so StripSkill can remove exactly that amount before RefreshSkill
 * reapplies it.
 */
using UnityEngine;

public class CritDmgPercentUp : Skill
{
    private float totalCritDamagePercent;

    // Power Per Upgrade
    public float critDamagePercent;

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

        player.critDamagePercent -= totalCritDamagePercent;
        totalCritDamagePercent = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // Example: 4 points at 0.25 add 1.0 to player.critDamagePercent and leave 1.0 in the
        // total.
        for (int i = 0; i < pointsInSkill; i++)
        {
            player.critDamagePercent += critDamagePercent;

            totalCritDamagePercent += critDamagePercent;
        }

    }
}
