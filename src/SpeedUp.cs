/*
 * Adds a speed bonus to the player for each skill point and records the total, so that stripping
 * the skill removes exactly what was added.
 */
using UnityEngine;

public class SpeedUp : Skill {
	//Attributes
	public float bonusSpeedPercent;
	[HideInInspector]
	public float totalSpeedBonus;
	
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
		
		player.bonusSpeed -= totalSpeedBonus;
		totalSpeedBonus = 0f;
	}
	//Adds Skill Bonuses
	public override void RefreshSkill(){
		// Stripping first stops repeated refreshes from stacking. For example, speed 5 with
		// percent 0.1 and 3 points adds 1.5.
		StripSkill();
		base.RefreshSkill();
		
		float bonusSpeed = player.speed * bonusSpeedPercent;
		
		for (int i = 0; i < pointsInSkill; i++){
			player.bonusSpeed += bonusSpeed;
			totalSpeedBonus += bonusSpeed;
		}
		
		player.UpdateHealth();
	}
}
