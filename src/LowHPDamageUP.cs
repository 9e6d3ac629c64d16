/*
 * Adds halfHealthBonusDamage to skillStats once per point, recording the total so StripSkill
 * subtracts only this skill's contribution before RefreshSkill rebuilds it.
 */
using UnityEngine;

public class LowHPDamageUP : Skill
{
    private float totalHalfHealthBonusDamage;

    // Power Per Level
    public float halfHealthBonusDamage;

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

        player.skillStats.halfHealthBonusDamage -= totalHalfHealthBonusDamage;
        totalHalfHealthBonusDamage = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // Example: 2 points at 0.25 add 0.5.
        for (int i = 0; i < pointsInSkill; i++)
        {
            player.skillStats.halfHealthBonusDamage += halfHealthBonusDamage;
            totalHalfHealthBonusDamage += halfHealthBonusDamage;
        }

    }
}
