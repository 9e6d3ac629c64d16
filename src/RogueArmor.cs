/*
 * When worn, counts seconds while the player is visible. Once notHitTimer reaches stealthTimer,
 * four by default, it makes the player invisible through SetInvisibility.
 */
using UnityEngine;

public class RogueArmor : ArmorAbilityScript
{
    public float notHitTimer = 0f;
    public float stealthTimer = 4f;


    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.onPlayer)
        {
            return;
        }
        if (!this.player.invisible)
        {
            notHitTimer += Time.deltaTime;
        }

        if (this.notHitTimer >= this.stealthTimer)
        {
            if (!this.player.invisible)
            {
                this.GoInvisible();
            }
        }
    }

    public void GoInvisible()
    {
        this.player.SetInvisibility(true);
    }
}
