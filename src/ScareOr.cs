/*
 * An enemy that waits, then turns and charges in a straight line instead of walking. Update gates
 * everything on distance to the player and on spotting. ScareOrAI chooses between striking and
 * starting a charge, and ChargeCoroutine turns and moves the unit over several frames. The
 * charging flag and chargeTimer are shared between these methods: an attack or a hit ends the
 * charge and sets a half-second wait before the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScareOr : Unit
{
	public GameObject deathParticles;
	public float attackDistance = 0.4f;
	
	private float attackTimer;
	private float chargeTimer;
	/// <summary>
	/// Set by Charge and cleared by an attack, a hit or the end of ChargeCoroutine; while it is
	/// true, ScareOrAI leaves all movement to the coroutine.
	/// </summary>
	private bool charging;

	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update ()
	{
		// Beyond 10 units the model is hidden and the method returns before base.Update, so the
		// stun, invincibility and spotting checks also pause.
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
			ScareOrAI();
		}
		
		base.Update();
	}

	public override void HitUnit(Unit u)
	{
		base.HitUnit(u);
	}
	
	public override void GetHit(Unit u)
	{
		charging = false;
		chargeTimer = .5f;
		
		base.GetHit(u);
	}

	public override void Die()
	{
		animator.SetTrigger("Death");
		deathParticles.SetActive(true);
		
		base.Die();
	}

	void ScareOrAI()
	{
		if (dead || stunTimer > 0 || attackTimer > 0 || frozen || player.invisible)
		{
			return;
		}
		
		if (player != null)
		{
			// It strikes only mid-charge, so a ScareOr standing next to the player still waits out
			// chargeTimer and charges before it can hit.
			if (Vector3.Distance(player.transform.position, this.transform.position) < attackDistance && !player.hit && charging)
			{
				charging = false;
				chargeTimer = .5f;
				
				animator.SetTrigger("Attack");
				if (player.shieldBlock)
				{
					player.ShieldBlock(this.transform.position);
				}
				else
				{
					int dmg = damage;
					if (Random.Range(0, 100) < player.skillStats.damageReductionChance*100)
					{
						dmg = Mathf.RoundToInt(damage*player.skillStats.damageReductionPercent);
					}
					player.TakeDamage(dmg);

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
				if (charging)
				{
					return;
				}

				if (chargeTimer > 0)
				{
					chargeTimer -= Time.deltaTime;
				}
				else
				{
					chargeTimer = 0;
					Charge();
				}
			}
		}
	}

	void Charge()
	{
		charging = true;
		StartCoroutine(ChargeCoroutine());
	}

	IEnumerator ChargeCoroutine()
	{
		GameObject target = new GameObject("Scare-Or Target");

		float rotateSpeed = 360;

		
		
		// With a clear line to the player, the charge aims at where the player stands now; with a
		// wall in between, it aims one unit behind itself, so it turns around.
		if (!Physics.Linecast(transform.position+Vector3.up*.5f, player.transform.position+Vector3.up*.5f, (int)environment))
		{
			target.transform.position = player.transform.position;
		}
		else
		{
			target.transform.position = transform.position-transform.forward;
		}
		
		animator.SetTrigger("Turning");
		
		while (Vector3.Angle(transform.forward, target.transform.position - transform.position) > 5 && !frozen)
		{
			Quaternion q = Quaternion.LookRotation(target.transform.position - transform.position);
			transform.rotation = Quaternion.RotateTowards(transform.rotation, q, Time.deltaTime * rotateSpeed);
			yield return new WaitForEndOfFrame();
		}

		animator.SetBool("Moving", true);
		
		// Moves forward until environment lies within one unit ahead, or until an attack, hit or
		// freeze ends the charge; it does not stop at the target.
		while (!Physics.Linecast(transform.position+Vector3.up*.5f, transform.position+Vector3.up*.5f+transform.forward*1, (int)environment) && charging && !frozen)
		{
			transform.Translate(Vector3.forward*speed*Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}

		animator.SetBool("Moving", false);
		charging = false;
		Destroy(target);
	}
}
