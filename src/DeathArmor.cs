/*
 * When worn by the player, raises the bonus max health by bonusHealth and heals that same amount
 * at start.
 */
using UnityEngine;

public class DeathArmor : ArmorAbilityScript
{

    public int bonusHealth = 200;


    // Use this for initialization
    public override void Start()
    {
        base.Start();

        if (this.player.gameObject == this.gameObject)
        {
            this.player.bonusMaxHealth += this.bonusHealth;
            this.player.GainHealth(this.bonusHealth);
        }
    }
}
