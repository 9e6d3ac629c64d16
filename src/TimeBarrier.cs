/*
 * Gives the player a regenerating shield. Each skill point adds to the regenerated amount, and the
 * total is recorded so that stripping can undo it.
 */
using UnityEngine;

public class TimeBarrier : Skill {
	//Attributes
	public float shieldRegenerationTimer;
	public int shieldAmountPerLevel;
	private int totalShieldAmount;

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
		
		player.skillStats.regenShieldAmount -= totalShieldAmount;
		totalShieldAmount = 0;
		player.skillStats.shieldRegenerationTime = 0f;
	}
	//Adds Skill Bonuses
	public override void RefreshSkill(){
		StripSkill();
		base.RefreshSkill();
				
		for (int i = 0; i < pointsInSkill; i++){
			// The regeneration time is set only when there is at least one point; otherwise
			// StripSkill leaves it at 0. For example, 2 points at 10 add 20.
			if (i == 0){
				player.skillStats.shieldRegenerationTime = shieldRegenerationTimer;
			}
			player.skillStats.regenShieldAmount += shieldAmountPerLevel;
			totalShieldAmount += shieldAmountPerLevel;
		}
	}
}
