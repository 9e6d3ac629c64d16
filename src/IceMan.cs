/*
 * Runs a slow enemy that turns smoothly toward the player, walks in, and starts a ground-slam
 * animation when close and off cooldown. The slam's HitGround animation event checks for the
 * player in front, deals damage and releases the attacking lock. Freeze is overridden to do
 * nothing, and on death the enemy spawns spawnAmount copies of smallIceMan half a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IceMan : Unit
{
    public GameObject smallIceMan;
    public int attackDistance = 1;
    private float attackTimer = 0;
    public float timeBetweenAttacks = 1;
    public int spawnAmount = 3;
    public int attackAreaDistance = 1;
    bool attacking = false;


    public override void Start()
    {
        model.AddComponent<IceManAnimationEvents>();
        base.Start();
    }
    public override void Update()
    {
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
            IceManAI();
        }
        base.Update();
    }
    public override void Die()
    {
        //spawn ice man
        StartCoroutine(SpawnIceMan());
        animator.SetTrigger("Death");
        base.Die();
    }
    public override void Freeze(float seconds)
    {

    }
    void IceManAI()
    {
        // While attacking is set, the AI stays locked until the HitGround animation event clears
        // it.
        if (dead || stunTimer > 0 || attacking || player.invisible)
        {
            return;
        }
        if (player != null)
        {
            if (Vector3.Distance(player.transform.position, transform.position) < attackDistance && attackTimer <= 0)
            {
                animator.SetTrigger("Attack");
                attackTimer = timeBetweenAttacks;
                transform.LookAt(player.transform);
                attacking = true;
            }
            else
            {
                Vector3 targetPostition = new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z);
                Quaternion newRotation = Quaternion.LookRotation(targetPostition - transform.position);
                // Slerping with factor deltaTime*5 turns the enemy gradually, and the target keeps
                // its own height so only yaw changes.
                transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, Time.deltaTime * 5);
                transform.Translate(Vector3.forward * speed * Time.deltaTime);

                animator.SetBool("Moving", true);
            }
        }
    }
    public void HitGround()
    {
        // The hit area is a sphere of radius attackAreaDistance centred 1 unit ahead. Example: a
        // player 1.5 units straight ahead is 0.5 from that point and is hit; one 2.5 units ahead
        // is 1.5 away and is missed.
        if (Vector3.Distance(transform.position + transform.forward * 1, player.transform.position) < attackAreaDistance && !player.hit)
        {
            if (player.shieldBlock)
            {
                player.ShieldBlock(transform.position);
            }
            else
            {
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
        }
        attacking = false;
    }
    IEnumerator SpawnIceMan()
    {
        yield return new WaitForSeconds(.5f);
        int loop = 0;
        while (loop < spawnAmount)
        {
            GameObject g = (GameObject)Instantiate(smallIceMan);
            // Spawns are spaced 1 unit apart behind the enemy, the first at its own position, each
            // with a random whole-degree yaw from 0 to 359.
            g.transform.position = transform.position - transform.forward * loop;
            g.transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
            loop++;
        }
    }
    /// <summary>
    /// Relays the model's HitGround animation event to the IceMan on a parent, doing nothing if
    /// there is none.
    /// </summary>
    public class IceManAnimationEvents : MonoBehaviour
    {
        public void HitGround()
        {
            if(GetComponentInParent<IceMan>() != null)
            {
                GetComponentInParent<IceMan>().HitGround();
            }
        }
    }
}
