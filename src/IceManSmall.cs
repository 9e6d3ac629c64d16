/*
 * A small ice enemy that hides its model beyond 10 units from the player and stays inactive until
 * its spawn animation reports it has spawned. Once the animation reports it, Update counts down
 * the attack cooldown and, when spotted, chases and strikes the player. Before spawning it ignores
 * trigger contacts.
 */
using static IceMan;using UnityEngine;

public class IceManSmall : Unit {
    float attackTimer;
    bool spawned;
    public float attackDistance = .4f;

    public override void Start() {
        model.AddComponent<IceManAnimationEvents>();
        model.AddComponent<IceManSmallAnimationEvents>();
        base.Start();
    }

    public override void Update() {
        // Returning here skips base.Update entirely while the unit is far away, not just the
        // visuals.
        if (Vector3.Distance(transform.position, player.transform.position) > 10) {
            model.SetActive(false);
            return;
        }
        else {
            model.SetActive(true);
        }
        if (!spawned) {
            return;
        }
        if (attackTimer > 0) {
            attackTimer -= Time.deltaTime;
        }
        if (spotted) {
            IceManAI();
        }
        base.Update();
    }

    public override void HitUnit(Unit u) {
        base.HitUnit(u);
    }

    public override void GetHit(Unit u) {
        base.GetHit(u);
    }

    public override void Die() {
        animator.SetTrigger("Death");
        base.Die();
    }

    public override void OnTriggerEnter(Collider collider) {
        if (!spawned) {
            return;
        }
        base.OnTriggerEnter(collider);
    }

    public override void Freeze(float seconds) {

    }

    /// <summary>
    /// Start adds this component to the model so the spawn animation can call it; it forwards the
    /// call to the IceManSmall parent.
    /// </summary>
    public class IceManSmallAnimationEvents : MonoBehaviour {
        public void Spawned() {
            GetComponentInParent<IceManSmall>().Spawned();
        }
    }

    void IceManAI() {
        // Any of these conditions skips both moving and attacking for this frame.
        if (dead || stunTimer > 0 || attackTimer > 0 || player.invisible)
        {
            return;
        }

        if (player != null)
        {
            if (Vector3.Distance(player.transform.position, transform.position) < attackDistance)
            {
                animator.SetTrigger("Attack");
                if (player.shieldBlock)
                {
                    player.ShieldBlock(transform.position);
                }
                else
                {
                    int d = damage;
                    // Random.Range with ints yields 0 to 99, so a chance of 0.25 succeeds on 25 of
                    // 100 rolls; damage 10 with percent 0.5 then gives 5.
                    if (Random.Range(0, 100) < player.skillStats.damageReductionChance * 100)
                    {
                        d = Mathf.RoundToInt(damage * player.skillStats.damageReductionPercent);
                    }

                    player.TakeDamage(d);
                    // A share of the dealt damage comes back to this unit, e.g. d 5 with 0.2
                    // returns 1.
                    TakeDamage(Mathf.RoundToInt(d * player.skillStats.damageReturnedPercent));
                    if (Random.Range(0, 100) < player.skillStats.reflectFreezePercent * 100)
                    {
                        Freeze(2f);
                    }

                    HitUnit(player);
                    player.HitPlayer(transform.position);
                }
                // The one-second cooldown applies whether or not the shield blocked.
                attackTimer = 1;
                transform.LookAt(player.transform);
            }
            else
            {
                transform.LookAt(player.transform);
                // Translate moves along local forward, which LookAt just aimed at the player.
                transform.Translate(Vector3.forward * speed * Time.deltaTime);
                animator.SetBool("Moving", true);
            }
        }
    }

    public void Spawned() {
        spawned = true;
    }
}
