/*
 * Sets skillStats.noSlow while the skill has any points; StripSkill clears it first, so with 0
 * points it stays false.
 */
using UnityEngine;

public class NoSlow : Skill
{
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

        player.skillStats.noSlow = false;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // One point or many gives the same result; the loop only decides whether the flag is set
        // at all.
        for (int i = 0; i < pointsInSkill; i++)
        {
            player.skillStats.noSlow = true;
        }
    }

}
