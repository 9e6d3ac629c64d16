/*
 * A ranged enemy that stays in place, faces the player and fires two kinds of shot. A poison bolt
 * damages the player on contact, and a web bolt lands where the player stood and leaves a slowing
 * web. Start adds the nested components to the three template objects, so every copy made from
 * them carries those settings. Placed webs are tracked oldest first in a fixed-size array, and the
 * oldest is destroyed when a new one arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spider : Unit
{
	/// <summary>
	/// A trigger on a placed web that gives each unit entering it a SpiderWebBuff and removes the
	/// buff on exit or when the web is destroyed.
	/// </summary>
	public class SpiderWeb : MonoBehaviour
	{
		public float webSlowPercent;
		private List<SpiderWebBuff> buffs = new List<SpiderWebBuff>();

		private void OnTriggerEnter(Collider collider)
		{
			Unit hitUnit = collider.gameObject.GetComponent<Unit>();
			if (hitUnit == null)
			{
				return;
			}
			
			if (hitUnit.dead)
			{
				return;
			}
			
			if (hitUnit.GetType() == typeof(PlayerScript) && hitUnit.GetComponent<PlayerScript>().skillStats.noSlow)
			{
				return;
			}

			// A unit entering twice gets two buffs; each exit removes only one of this web's buffs on it.
			SpiderWebBuff buff = collider.gameObject.AddComponent<SpiderWebBuff>();
			buff.speedPercentReduced = this.webSlowPercent;
			buffs.Add(buff);
		}

		private void OnTriggerExit(Collider collider)
		{
			Unit hitUnit = collider.gameObject.GetComponent<Unit>();
			if (hitUnit == null)
			{
				return;
			}
			
			if (hitUnit.dead)
			{
				return;
			}
			SpiderWebBuff buff = buffs.Find(b => b != null && b.gameObject == collider.gameObject);
			if (buff == null)
			{
				return;
			}

			buffs.Remove(buff);
			Destroy(buff);
		}

		private void OnDestroy()
		{
			for (int i = buffs.Count-1; i >= 0; i--)
			{
				Destroy(buffs[i]);
			}
		}
	}

	/// <summary>
	/// Flies straight ahead and, once it has covered distance, asks its spider to place a web at
	/// targetPosition and removes itself; with a distance of 0 it never lands.
	/// </summary>
	public class WebBolt : MonoBehaviour
	{
		public float distance;
		public float distanceTraveled;
		public float speed;
		public Vector3 targetPosition;
		public Spider spiderScript;
		
		public void Update()
		{
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
			distanceTraveled += Time.deltaTime*speed;
			
			if (distanceTraveled >= distance && distance != 0)
			{
				spiderScript.PlaceWeb(targetPosition);
				Destroy(gameObject);
			}
		}
	}

	public class PoisonBolt : MonoBehaviour
	{
		public float speed;
		public GameObject caster;
		
		public void Update()
		{
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
			// Looks 0.2 units ahead each frame; any non-trigger collider other than the caster,
			// whether wall or player, stops the bolt.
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
				if (!player.hit)
				{
					if (player.shieldBlock)
					{
						player.ShieldBlock(this.transform.position);
					}
					else
					{
						int dmg = caster.GetComponent<Spider>().damage;
						if (Random.Range(0, 100) < player.skillStats.damageReductionChance*100)
						{
							dmg = Mathf.RoundToInt(caster.GetComponent<Spider>().damage*player.skillStats.damageReductionPercent);
						}
						player.TakeDamage(dmg);
						caster.GetComponent<Spider>().TakeDamage(Mathf.RoundToInt(dmg*player.skillStats.damageReturnedPercent));

						if (Random.Range(0, 100) < player.skillStats.reflectFreezePercent*100)
						{
							caster.GetComponent<Spider>().Freeze(2);
						}
						caster.GetComponent<Spider>().HitUnit(player);
						player.HitPlayer(this.transform.position);
					}
				}
			}
			// The bolt is destroyed on every hit, whether or not it struck a player who could be
			// hurt.
			Destroy(gameObject);
		}
	}

	public GameObject poisonShot;
	public GameObject webBolt;
	public GameObject web;

	public float poisonShotInterval = 2;
	public float poisonSpeed = 1;
	public float webShotInterval = 3;
	public float webSpeed = 1;
	public float webSlowPercent = 1;

	public int websAllowed = 4;
	public int maxWebShotDistance = 10;

	private float poisonShotTimer;
	private float webShotTimer;

	private GameObject[] webs;

	// Use this for initialization
	public override void Start () {

		// These components go onto the template objects themselves, so the copies made in
		// PoisionShot, WebShot and PlaceWeb carry the speed, caster, spider and slow settings.
		PoisonBolt poisonBolt = poisonShot.AddComponent<PoisonBolt>();
		poisonBolt.speed = poisonSpeed;
		poisonBolt.caster = this.gameObject;

		WebBolt webBoltScript = webBolt.AddComponent<WebBolt>();
		webBoltScript.speed = webSpeed;
		webBoltScript.spiderScript = this;

		SpiderWeb spiderWeb = web.AddComponent<SpiderWeb>();
		spiderWeb.webSlowPercent = webSlowPercent;

		// This starting web sits under the spider but is not recorded in webs, so the websAllowed
		// limit never removes it.
		GameObject placedWeb = Instantiate(web);
		placedWeb.transform.position = new Vector3(transform.position.x, .01f, transform.position.z);
		placedWeb.SetActive(true);
		
		poisonShotTimer = poisonShotInterval;
		webShotTimer = webShotInterval;

		webs = new GameObject[websAllowed];
		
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
		
		if (dead)
		{
			return;
		}
		
		if (spotted)
		{
			SpiderAI();
		}
		
		base.Update();
	}

	public override void Die()
	{
		animator.SetTrigger("Death");
		
		base.Die();
	}

	void SpiderAI()
	{
		if (stunTimer > 0 || frozen || player.invisible)
		{ 
			return;
		}
		
		transform.LookAt(player.transform.position);

		if (poisonShotTimer > 0)
		{
			poisonShotTimer -= Time.deltaTime;
		}

		if (webShotTimer > 0)
		{
			webShotTimer -= Time.deltaTime;
		}

		// Poison takes priority; with intervals of 2 and 3, poison fires at 2 s and the web at 3 s
		// if the player is in range, never both in one frame.
		if (poisonShotTimer <= 0)
		{
			PoisionShot();
		}
		else if (webShotTimer <= 0 && Vector3.Distance(transform.position, player.transform.position) <= maxWebShotDistance)
		{
			WebShot();
		}
	}

	void PoisionShot()
	{
		poisonShotTimer = poisonShotInterval;
		animator.SetTrigger("Shoot");
		GameObject b = Instantiate(poisonShot);
		b.SetActive(true);
		b.transform.position = transform.position + Vector3.up*.5f;
		b.transform.rotation = transform.rotation;
	}
	
	void WebShot()
	{
		webShotTimer = webShotInterval;
		animator.SetTrigger("Shoot");
		GameObject b = Instantiate(webBolt);
		b.SetActive(true);
		b.transform.position = transform.position + Vector3.up*.5f;
		b.transform.rotation = transform.rotation;
		WebBolt script = b.GetComponent<WebBolt>();
		// The bolt flies along the spider's facing and lands after covering the distance to where
		// the player stood at firing.
		script.distance = Vector3.Distance(transform.position, player.transform.position);
		script.targetPosition = player.transform.position;
	}

	public void PlaceWeb(Vector3 pos)
	{
		GameObject placedWeb = Instantiate(web);
		placedWeb.transform.position = new Vector3(pos.x, .01f, pos.z);
		placedWeb.SetActive(true);

		// Needs websAllowed of at least 1. With four slots holding A, B, C and D, placing E
		// destroys A, shifts the slots to B, C, D, D, then stores E last.
		if (webs[0] != null)
		{
			Destroy(webs[0]);
		}

		for (int i = 0; i < webs.Length; i++)
		{
			if (web != null && i != webs.Length-1)
			{
				webs[i] = webs[i+1];
			}
		}

		webs[webs.Length-1] = placedWeb;
	}
}
