/*
 * Raises skillStats.bonusMagicPercent by bonusMagicPercent per point, keeping the running sum so
 * StripSkill can undo it before RefreshSkill reapplies every point.
 */
using UnityEngine;

public class MagicUp : Skill
{
    private float totalBonusMagicPercent;

    // Power Per Level
    public float bonusMagicPercent = 0.1f;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void StripSkill()
    {
        base.StripSkill();

        player.skillStats.bonusMagicPercent -= totalBonusMagicPercent;
        totalBonusMagicPercent = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // With the default 0.1, four points add 0.4.
        for (int i = 0; i < pointsInSkill; i++)
        {

            player.skillStats.bonusMagicPercent += bonusMagicPercent;

            totalBonusMagicPercent += bonusMagicPercent;
        }

    }
}
