/*
 * A melee enemy that, once spotted, walks straight at the player and strikes within
 * attackDistance, with a one-second cooldown between strikes. The player's ShieldBlock takes
 * blocked hits. Otherwise the player's skill stats can shrink the damage, return part of it to the
 * Skeleton and freeze it.
 */
using UnityEngine;

public class Skeleton : Unit
{	
	public float attackDistance = 0.4f;

	private float attackTimer;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		if (Vector3.Distance(transform.position, player.transform.position) > 10)
		{
			model.SetActive(false);
			return;
		}
		model.SetActive(true);
		
		if (attackTimer > 0)
		{
			attackTimer -= Time.deltaTime;
		}
		
		if (spotted)
		{
			SkeletonAI();
		}
		
		base.Update();
	}

	public override void HitUnit(Unit u)
	{
		base.HitUnit(u);
	}
	
	public override void GetHit(Unit u)
	{
		base.GetHit(u);
	}

	public override void Die()
	{
		animator.SetTrigger("Death");
		
		base.Die();
	}

	void SkeletonAI()
	{
		if (dead || stunTimer > 0 || attackTimer > 0 || frozen || player.invisible)
		{
			return;
		}
		
		if (player != null)
		{
			if (Vector3.Distance(player.transform.position, this.transform.position) < attackDistance && !player.hit)
			{
				animator.SetTrigger("Attack");
				if (player.shieldBlock)
				{
					player.ShieldBlock(this.transform.position);
				}
				else
				{
					int dmg = damage;
					// Random.Range(0, 100) yields 0 to 99, so a chance of 0.25 passes on 25
					// values; with damage 10 and a percent of 0.5, the hit becomes 5.
					if (Random.Range(0, 100) < player.skillStats.damageReductionChance*100)
					{
						dmg = Mathf.RoundToInt(damage*player.skillStats.damageReductionPercent);
					}
					player.TakeDamage(dmg);
					// Returned damage is rounded: 7 * 0.4 = 2.8 becomes 3.
					TakeDamage(Mathf.RoundToInt(dmg*player.skillStats.damageReturnedPercent));

					if (Random.Range(0, 100) < player.skillStats.reflectFreezePercent*100)
					{
						Freeze(2);
					}

					this.HitUnit(player);
					player.HitPlayer(this.transform.position);
				}
				attackTimer = 1;
				transform.LookAt(player.transform);
			}
			else
			{
				transform.LookAt(player.transform);
				transform.Translate(Vector3.forward*speed*Time.deltaTime);
				animator.SetBool("Moving", true);
			}
		}
	}
}
