/*
 * Adds a spell-cast damage bonus to the player's skill stats for each skill point and records the
 * sum, so that stripping removes exactly what was added.
 */
using UnityEngine;

public class SpellCastDamage : Skill {
	//Attributes
	public float bonusDamagePercent;
	public float bonusDamageSeconds;
	private float totalBonusDamagePercent;
	
	// Use this for initialization
	public override void Start(){
		base.Start();
	}
	//Logic
	public override void Update(){
		base.Update();
	}
	//Used for removing skill bonuses
	public override void StripSkill(){
		base.StripSkill();
		
		player.skillStats.spellCastDamageBonus -= totalBonusDamagePercent;
		totalBonusDamagePercent = 0f;
		player.skillStats.spellCastDamageBonusSeconds = 0f;
	}
	//Adds Skill Bonuses
	public override void RefreshSkill(){
		StripSkill();
		base.RefreshSkill();
		

		for (int i = 0; i < pointsInSkill; i++){
			// The bonus duration is set once, and only when there is at least one point. With zero
			// points it stays at 0 from StripSkill.
			if (i == 0){
				player.skillStats.spellCastDamageBonusSeconds = bonusDamageSeconds;
			}
			player.skillStats.spellCastDamageBonus += bonusDamagePercent;
			totalBonusDamagePercent += bonusDamagePercent;
		}
	}

}
