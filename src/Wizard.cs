/*
 * A stationary caster that, once spotted, faces the player and fires a fan of magic missiles every
 * magicMissileInterval seconds. Start puts a MagicMissileScript on the missile template, so each
 * copy flies at magicMissileSpeed and knows its caster. On impact the missile runs the same
 * shield, damage reduction, damage return and freeze steps as the melee enemies.
 */
using UnityEngine;

public class Wizard : Unit
{
	public class MagicMissileScript : MonoBehaviour
	{
		public float speed;
		public GameObject caster;
		
		public void Update()
		{
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
			// A non-trigger collider within 0.2 units ahead stops the missile unless it is the
			// caster's own object.
			if (Physics.Linecast(transform.position, transform.position + transform.forward * .2f, out var hit) && !hit.collider.isTrigger)
			{
				if(caster != hit.collider.gameObject)
				{
					Hit(hit.collider.gameObject);
				}
			}
		}

		private void Hit(GameObject hitGameObject)
		{
			if (hitGameObject.GetComponent<PlayerScript>() != null)
			{
				PlayerScript player = hitGameObject.GetComponent<PlayerScript>();
				// A missile whose caster is gone does no harm and is only removed.
				if (!player.hit && caster != null)
				{
					if (player.shieldBlock)
					{
						player.ShieldBlock(this.transform.position);
					}
					else
					{
						int dmg = caster.GetComponent<Wizard>().damage;
						if (Random.Range(0, 100) < player.skillStats.damageReductionChance*100)
						{
							dmg = Mathf.RoundToInt(caster.GetComponent<Wizard>().damage*player.skillStats.damageReductionPercent);
						}
						player.TakeDamage(dmg);
						caster.GetComponent<Wizard>().TakeDamage(Mathf.RoundToInt(dmg*player.skillStats.damageReturnedPercent));

						if (Random.Range(0, 100) < player.skillStats.reflectFreezePercent*100)
						{
							caster.GetComponent<Wizard>().Freeze(2);
						}
						caster.GetComponent<Wizard>().HitUnit(player);
						player.HitPlayer(this.transform.position);
					}
				}
			}
			Destroy(gameObject);
		}
	}

	public GameObject magicParticles;
	public GameObject magicMissile;

	public float magicMissileSpeed = 1;
	public float magicMissileInterval = 3;
	public int magicMissileAngle = 45;
	public int magicMissileAmount = 3;

	private float magicMissileTimer;

	// Use this for initialization
	public override void Start () {
		
		magicMissileTimer = magicMissileInterval;
		
		MagicMissileScript boltScript = magicMissile.AddComponent<MagicMissileScript>();
		boltScript.speed = magicMissileSpeed;
		boltScript.caster = this.gameObject;
		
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
		
		// A dead Wizard returns before base.Update, so its timers stop.
		if (dead)
		{
			return;
		}
		
		if (spotted)
		{
			WizardAI();
		}
		
		base.Update();
	}

	public override void Die()
	{
		Destroy(magicParticles);
		animator.SetTrigger("Death");
		
		base.Die();
	}

	public override void Spotted()
	{
		// Unit starts spotting checks only while spotted is false, so these effects play once.
		magicParticles.SetActive(true);
		animator.SetTrigger("Spotted");

		base.Spotted();
	}

	void WizardAI()
	{
		if (stunTimer > 0 || frozen || player.invisible)
		{
			return;
		}

		if (magicMissileTimer > 0)
		{
			magicMissileTimer -= Time.deltaTime;
		}
		
		// Facing updates while the timer runs, so the fan is centred on the player's position at
		// firing.
		transform.LookAt(player.transform.position);
		
		if (magicMissileTimer <= 0)
		{
			ShootMagicMissile();
		}
	}
	
	public void ShootMagicMissile()
	{
		animator.SetTrigger("Shoot");
		
		// With 45 and 3, integer division gives a spacing of 22 and a first offset of -22, so
		// missiles leave at -22, 0 and 22 degrees; magicMissileAmount must exceed 1.
		float angle = magicMissileAngle / (magicMissileAmount - 1);
		
		for (int i = 0; i < magicMissileAmount; i++)
		{
			GameObject b = Instantiate(magicMissile);
			b.transform.position = transform.position + Vector3.up*.5f;
			b.transform.rotation = transform.rotation;
			b.transform.Rotate(new Vector3(0, (-magicMissileAngle / 2) + (i*angle), 0));

			b.SetActive(true);
		}
		
		magicMissileTimer = magicMissileInterval;
	}
}
