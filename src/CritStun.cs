/*
 * Adds no stat of its own: StripSkill and RefreshSkill only call the empty Skill versions, so its
 * points count only toward Skill's row and prerequisite checks.
 */
using UnityEngine;

public class CritStun : Skill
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

    }

    public override void RefreshSkill()
    {
        StripSkill();

        base.RefreshSkill();

    }
}
