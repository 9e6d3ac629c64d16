/*
 * Raises player.bonusDamage by a share of player.damage for each point, with totalDamageIncrease
 * holding what was added so StripSkill can subtract it.
 */
using UnityEngine;

public class DamageUp : Skill
{
    // Power Per Upgrade
    [HideInInspector]
    public int totalDamageIncrease;
    public float bonusDamagePercent;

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

        player.bonusDamage -= totalDamageIncrease;
        totalDamageIncrease = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // The per-point gain is read from player.damage once, after stripping, and rounded per
        // point: damage 40 at 0.1 gives 4 per point, so 3 points add 12.
        float moreDamage = player.damage * bonusDamagePercent;

        for (int i = 0; i < pointsInSkill; i++)
        {
            player.bonusDamage += Mathf.RoundToInt(moreDamage);
            totalDamageIncrease += Mathf.RoundToInt(moreDamage);
        }

    }
}
