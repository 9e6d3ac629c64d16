/*
 * Runs a melee enemy that, once spotted, walks straight at the player and strikes at most once per
 * second when within attackDistance. On death it leaves a poison cloud. Start attaches a GasCloud
 * holding gasDamagePerSecond to the cloud object, and Die unparents and activates that cloud for 8
 * seconds. While active, the cloud damages every living unit inside it once per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class GasMan : Unit
{
    public float attackDistance = .4f; //distance before attacking the player
    private float attackTimer = 0;

    public GameObject posionExplosion;
    public GameObject poisonGasCloud;
    public int gasDamagePerSecond = 1;

    public override void Start()
    {
        GasCloud gasCloud = poisonGasCloud.AddComponent<GasCloud>();
        gasCloud.damage = gasDamagePerSecond;
        base.Start();
    }
    public override void Update()
    {
        // Beyond 10 units the model is hidden and the rest of Update, base.Update included, is
        // skipped.
        if (Vector3.Distance(transform.position, player.transform.position) > 10)
        {
            model.SetActive(false);
            return;
        }
        else
        {
            model.SetActive(true);
        }
        if (attackTimer > 0)
        {
            attackTimer -= Time.deltaTime;
        }
        if (spotted)
        {
            GasManAI();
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
        posionExplosion.SetActive(true);
        Destroy(posionExplosion, 3);
        // Unparenting leaves the cloud where the GasMan died instead of following its transform.
        poisonGasCloud.transform.parent = null;
        poisonGasCloud.SetActive(true);
        Destroy(poisonGasCloud, 8);
        base.Die();
    }
    void GasManAI()
    {
        if (dead || stunTimer > 0 || attackTimer > 0 || frozen || player.invisible)
        {
            return;
        }
        if (player != null)
        {
            // The player's hit flag blocks a new strike while the player is still reacting to a
            // previous hit.
            if (Vector3.Distance(player.transform.position, transform.position) < attackDistance && !player.hit)
            {
                animator.SetTrigger("Attack");
                animator.SetBool("Moving", false);
                if (player.shieldBlock)
                {
                    player.ShieldBlock(transform.position);
                }
                else
                {
                    // Example: damage 10 with damageReductionPercent 0.5 gives RoundToInt(5) = 5.
                    // A return share of 0.3 then sends RoundToInt(1.5) = 2 back to the GasMan.
                    int d = damage;
                    if (UnityEngine.Random.Range(0, 100) < player.skillStats.damageReductionChance * 100)
                    {
                        d = Mathf.RoundToInt(damage * player.skillStats.damageReductionPercent);
                    }
                    player.TakeDamage(d);
                    TakeDamage(Mathf.RoundToInt(d * player.skillStats.damageReturnedPercent));
                    if (UnityEngine.Random.Range(0, 100) < player.skillStats.reflectFreezePercent * 100)
                    {
                        Freeze(2);
                    }
                    HitUnit(player);
                    player.HitPlayer(transform.position);
                }
                // The cooldown is set even after a shield block, so a blocked strike still costs a
                // full second.
                attackTimer = 1;
                transform.LookAt(player.transform);
            }
            else
            {
                transform.LookAt(player.transform);
                // After LookAt, moving along local forward heads toward the player, including any
                // height difference.
                transform.Translate(Vector3.forward * speed * Time.deltaTime);
                animator.SetBool("Moving", true);
            }
        }
    }
    /// <summary>
    /// Deals damage once per second to the units its trigger has collected.
    /// </summary>
    public class GasCloud : MonoBehaviour
    {
        /// <summary>
        /// Starting at -1 delays the first damage tick until 2 seconds after the cloud starts
        /// updating.
        /// </summary>
        float timer = -1;
        public int damage;
        public List<Unit> unitsInCloud = new List<Unit>();

        void Update()
        {
            timer += Time.deltaTime;
            if (timer >= 1)
            {
                // Walking backwards lets dead units be removed during the loop without skipping
                // the next entry.
                for(int i = unitsInCloud.Count -1; i >= 0; i--)
                {
                    if(unitsInCloud[i].dead)
                    {
                        unitsInCloud.Remove(unitsInCloud[i]);
                    }
                    else
                    {
                        unitsInCloud[i].TakeDamage(damage);
                    }
                }
                timer = 0;
            }
        }


        void OnTriggerEnter(Collider collider)
        {
            Unit u = collider.gameObject.GetComponent<Unit>();
            if(u == null)
            {
                return;
            }
            if (u.dead)
            {
                return;
            }
            unitsInCloud.Add(u);
        }

        void OnTriggerExit(Collider collider)
        {
            Unit u = collider.gameObject.GetComponent<Unit>();
            if(u == null)
            {
                return;
            }
            if (u.dead)
            {
                return;
            }
            unitsInCloud.Remove(u);
        }
    }
}
