/*
 * Grants bonus max health and matching current health per point, storing the added amount in
 * totalBonusHealth so StripSkill can take both back.
 */
using UnityEngine;

public class HealthUp : Skill
{

    // Power Per Upgrade
    [HideInInspector]
    public int totalBonusHealth;
    public float bonusMaxHealthPercent;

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

        player.health -= totalBonusHealth;

        // Subtracting the bonus can push health below 1, so it is floored at 1 and removing the
        // bonus always leaves at least 1 health.
        if (player.health < 1)
        {
            player.health = 1;
        }

        player.bonusMaxHealth -= totalBonusHealth;
        totalBonusHealth = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // The per-point bonus comes from maxHealth read after stripping: 200 max health at 0.05
        // gives 10 per point, so 3 points add 30 to both bonus and current health.
        float moreHealth = player.maxHealth * bonusMaxHealthPercent;

        for (int i = 0; i < pointsInSkill; i++)
        {
            player.bonusMaxHealth += Mathf.RoundToInt(moreHealth);
            player.health += Mathf.RoundToInt(moreHealth);
            totalBonusHealth += Mathf.RoundToInt(moreHealth);
        }

        player.UpdateHealth();
    }

}
