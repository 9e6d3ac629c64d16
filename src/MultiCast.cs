/*
 * Configures magic missiles in skillStats: damage is set by the first point, the missile count
 * grows per point, and the angle comes from missileAngle for the last point applied. The damage
 * and count totals let StripSkill subtract them before RefreshSkill reapplies.
 */
using UnityEngine;

public class MultiCast : Skill
{

    // Power Per Upgrade
    public int magicMissilePerLevel;
    public int magicMissileDamage;
    private int totalMagicMissilePerLevel;
    private int totalMagicMissileDamage;
    public int[] missileAngle = new int[3];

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

        player.skillStats.magicMissileDamage -= totalMagicMissileDamage;
        totalMagicMissileDamage = 0;

        player.skillStats.magicMissileAmount -= totalMagicMissilePerLevel;
        totalMagicMissilePerLevel = 0;


    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        for (int i = 0; i < pointsInSkill; i++)
        {
            // Damage is assigned, not added, so it stays at magicMissileDamage however many points
            // are spent.
            if (i == 0)
            {
                player.skillStats.magicMissileDamage = magicMissileDamage;
                totalMagicMissileDamage += magicMissileDamage;
            }

            // Each point overwrites the angle, so missileAngle needs at least pointsInSkill
            // entries: with 2 points, missileAngle[1] is kept.
            player.skillStats.magicMissileAngle = missileAngle[i];
            player.skillStats.magicMissileAmount += magicMissilePerLevel;
            totalMagicMissilePerLevel += magicMissilePerLevel;
        }

    }


}
