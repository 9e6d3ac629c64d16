/*
 * Base class for units, holding health, damage, stun, invincibility, freezing, spotting and death.
 * Subclasses call base.Start to find the player, the audio source and the environment layer and to
 * fill health. They call base.Update to tick the timers and run the spotting check. A hit flows
 * from HitUnit on the attacker to GetHit on the target, while TakeDamage lowers health and calls
 * Die at zero.
 */
using UnityEngine;
using System.Collections;
using AnimationOrTween;

public class Unit : MonoBehaviour
{
	public GameObject model;
	public GameObject iceBlock;

	public float speed = 1;
	public int maxHealth = 100;
	public int damage = 10;
	public bool large;
	public int XP;
	public int challengePoints;

	[HideInInspector]
	public bool dead;
	[HideInInspector]
	public bool spotted;
	[HideInInspector]
	public bool frozen;
	[HideInInspector]
	public int health;
	[HideInInspector]
	public bool weaponColliderOn;
	[HideInInspector]
	public bool hit;
	[HideInInspector]
	public bool spottedChecking;
	[HideInInspector]
	public LayerMask environment;
	[HideInInspector]
	public PlayerScript player;
	[HideInInspector]
	public float stunTimer;
	[HideInInspector]
	public float invincibleTimer;
	[HideInInspector]
	public Animator animator;
	[HideInInspector]
	public Renderer modelRenderer;
	[HideInInspector]
	public AudioSource soundEffectSource;
	[HideInInspector]
	public AudioClip deathSound;

	// Use this for initialization
	public virtual void Start () {

		soundEffectSource = Camera.main.GetComponent<AudioSource>();
		
		player = FindObjectOfType<PlayerScript>();

		if (FindObjectOfType<DungeonGen>() != null)
		{
			environment = FindObjectOfType<DungeonGen>().environmentLayer;
		}
		else if (FindObjectOfType<TutorialScript>() != null)
		{
			environment = FindObjectOfType<TutorialScript>().environmentLayer;
		}

		health = maxHealth;

		animator = model.GetComponent<Animator>();
		modelRenderer = GetComponentInChildren<Renderer>();
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		if (stunTimer > 0)
		{
			stunTimer -= Time.deltaTime;
		}
		if (invincibleTimer > 0)
		{
			invincibleTimer -= Time.deltaTime;
		}

		// At most one spotting check runs at a time: the renderer must be visible to a camera, and
		// SpottedCoroutine then holds spottedChecking for a second.
		if (!spotted && !spottedChecking)
		{
			if (modelRenderer.isVisible)
			{
				StartCoroutine(SpottedCoroutine());
			}
		}
	}

	public virtual void HitUnit(Unit u)
	{
		u.GetHit(this);
	}

	public virtual void GetHit(Unit u)
	{
		if (dead)
		{
			return;
		}
		
		// The 0.1 s invincibility blocks weapon hits in OnTriggerEnter, and clearing frozen ends a
		// running FrozenCoroutine early; large units skip the stun and the hit reaction.
		invincibleTimer = .1f;
		frozen = false;
		if (!large)
		{
			Stun(.5f);
			if (GetType() != typeof(PlayerScript))
			{
				animator.SetBool("Moving", false);
			}
			transform.LookAt(u.transform);
			animator.SetTrigger("Hit");
		}
	}
	
	public virtual void Die()
	{
		// Removing the collider and rigidbody stops further weapon triggers and physics during the
		// 3 s before the object itself is destroyed.
		if (GetComponent<Collider>() != null)
		{
			Destroy(GetComponent<Collider>());
		}
		if (GetComponent<Rigidbody>() != null)
		{
			Destroy(GetComponent<Rigidbody>());
		}

		soundEffectSource.PlayOneShot(deathSound);

		GameObject xpParticles = (GameObject)Instantiate(Resources.Load("XPParticles"), transform.position + (Vector3.up * .5f), transform.rotation);
		xpParticles.GetComponent<XPParticles>().target = player.gameObject;
		xpParticles.GetComponent<XPParticles>().totalXP = XP;
		Destroy(xpParticles, 5);

		player.keyDrop.ChanceToDrop(transform.position);

		if (player.skillStats.deathExplosionOn)
		{
			GameObject b = Instantiate(player.skillStats.deathExplosion);
			b.SetActive(true);
			Bolt[] bolts = b.GetComponentsInChildren<Bolt>();
			foreach (var bolt in bolts)
			{
				bolt.damage = player.skillStats.deathExplosionDamage;
			}
			
			b.transform.position = transform.position + (Vector3.up * .5f);
			Destroy(b, 1);
		}
		
		frozen = false;
		dead = true;

		Destroy(gameObject, 3);
		if (player.GetComponent<DemonArmor>() != null)
		{
			player.GetComponent<DemonArmor>().SpawnDemon(transform.position);
		}
	}

	public virtual void TakeDamage(int dmg)
	{
		if (dead)
		{
			return;
		}

		// Damage is not clamped: health 5 and dmg 10 give -5 and call Die, and a negative dmg
		// raises health with no cap at maxHealth.
		health -= dmg;

		if (health <= 0)
		{
			Die();
		}
	}

	public virtual void Freeze(float seconds)
	{
		StartCoroutine(FrozenCoroutine(seconds));
	}
	
	IEnumerator FrozenCoroutine(float seconds)
	{
		animator.SetBool("Moving", false);
		iceBlock.SetActive(true);
		frozen = true;
		
		float timer = 0;

		// Overlapping Freeze calls each run a coroutine, and the first to end clears frozen, which
		// also ends the others.
		while (timer < seconds && frozen)
		{
			yield return new WaitForEndOfFrame();
			timer += Time.deltaTime;
		}
		
		iceBlock.SetActive(false);
		frozen = false;
	}

	public virtual void OnTriggerEnter(Collider collider)
	{
		if (dead)
		{
			return;
		}
		
		if (invincibleTimer > 0)
		{
			return;
		}
		
		// Only a Weapon-tagged collider belonging to another unit counts, and only while that
		// unit's weaponColliderOn is set.
		if (collider.CompareTag("Weapon") && collider.GetComponentInParent<Unit>() != this)
		{
			if (collider.GetComponentInParent<Unit>().weaponColliderOn)
			{
				collider.GetComponentInParent<Unit>().HitUnit(this);
				GetHit(collider.GetComponentInParent<Unit>());
			}
		}
	}

	IEnumerator SpottedCoroutine()
	{
		spottedChecking = true;
		
		// Line of sight runs between the player and the unit, half a unit above each, against the
		// environment layer only.
		if (!Physics.Linecast((FindObjectOfType<PlayerScript>().transform.position+Vector3.up*.5f), transform.position+Vector3.up*.5f, (int)environment) && !player.invisible)
		{
			Spotted();
		}

		yield return new WaitForSeconds(1);
		spottedChecking = false;
	}

	public virtual void Spotted()
	{
		spotted = true;
	}

	public void Stun(float seconds)
	{
		// Overwrites rather than adds: with 2 s left, Stun(0.5f) leaves 0.5 s.
		stunTimer = seconds;
	}
}
