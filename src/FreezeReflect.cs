/*
 * Adds reflectFreezePercent to skillStats for each point and remembers the sum, so StripSkill can
 * take back exactly this skill's share before RefreshSkill reapplies all points.
 */
using UnityEngine;

public class FreezeReflect : Skill
{
    private float totalReflectFreezePercent;

    // Power Per Level
    public float reflectFreezePercent = 0.2f;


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

        player.skillStats.reflectFreezePercent -= totalReflectFreezePercent;
        totalReflectFreezePercent = 0;
    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

        // With the default 0.2, three points add 0.6.
        for (int i = 0; i < pointsInSkill; i++)
        {

            player.skillStats.reflectFreezePercent += reflectFreezePercent;

            totalReflectFreezePercent += reflectFreezePercent;
        }

    }
}
