/*
 * Runs a melee knight that walks at the player and starts an attack after a short random delay.
 * The swing only does damage through the animation's Attack event, and only when the nested
 * AttackCollider reports the player inside the attack box. Weapon hits against the knight count as
 * blocked in every animator state except WindUp. A block pauses the AI and pushes the knight
 * backwards, stopping short of environment geometry.
 */
using UnityEngine;
using System.Collections;

public class GoodKnight : Unit
{
    public float attackDistance = .4f; //distance before attacking the player
    public float attackSpeed = .5f;
    /// <summary>
    /// Has no backing field; reading or writing it goes straight to the animator's WindUpSpeed
    /// float, set from attackSpeed in Start.
    /// </summary>
    public float windUpTime
    {
        get { return animator.GetFloat("WindUpSpeed"); }
        set { animator.SetFloat("WindUpSpeed", value); }
    }

    public GameObject attackCollider;
    [HideInInspector]
    public bool playerInAttackBox;
    private float attackTimer = 0;

    private bool blocking = false;
    private bool attacking = false;

    public override void Start()
    {
        base.Start();
        model.AddComponent<KnightAnimationEventMethods>();
        attackCollider.AddComponent<AttackCollider>();
        windUpTime = attackSpeed;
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
            GoodKnightAI();
        }
        base.Update();
    }
    /// <summary>
    /// Only a player target is damaged here, through the same reduction, return and reflect-freeze
    /// rolls as the other enemies; base.HitUnit runs for any unit.
    /// </summary>
    public override void HitUnit(Unit u)
    {
        if (u == player)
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
                player.HitPlayer(transform.position);
            }
        }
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
    /// <summary>
    /// A hit is blocked when the collider is tagged Weapon, belongs to another Unit whose
    /// weaponColliderOn is set, and IsBlocking is true. Anything else goes to the normal trigger
    /// handling.
    /// </summary>
    public override void OnTriggerEnter(Collider collider)
    {
        //block
        if (collider.CompareTag("Weapon") && collider.GetComponentInParent<Unit>() != this && collider.GetComponentInParent<Unit>().weaponColliderOn && IsBlocking())
        {
            Block();
        }
        else
        {
            base.OnTriggerEnter(collider);
        }
    }
    void GoodKnightAI()
    {
        if (dead || stunTimer > 0 || attackTimer > 0 || frozen || blocking || player.invisible)
        {
            return;
        }
        if (player != null)
        {
            if (Vector3.Distance(player.transform.position, transform.position) < attackDistance && !player.hit)
            {
                if (!attacking)
                {
                    StartCoroutine(AttackCoroutine());
                }
            }
            else
            {
                // The knight stands still while the WindUp or Attack state plays, so it swings
                // from where it stopped.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("WindUp"))
                {
                    if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
                    {
                        transform.LookAt(player.transform);
                        transform.Translate(Vector3.forward * speed * Time.deltaTime);
                    }
                }
            }
        }
    }
    IEnumerator AttackCoroutine()
    {
        // Set before the delay so GoodKnightAI cannot start a second coroutine while this one
        // waits.
        attacking = true;
        // Integer Random.Range gives 0 to 7, so the delay is 0 to 0.7 seconds in steps of 0.1.
        float waitForSeconds = Random.Range(0, 8) / 10f;
        yield return new WaitForSeconds(waitForSeconds);
        animator.SetTrigger("Attack");
        attackTimer = 1;
        transform.LookAt(player.transform);
        attacking = false;
    }
    public void AttackEvent()
    {
        if (playerInAttackBox)
        {
            HitUnit(player);
        }
    }
    /// <summary>
    /// True in every animator state except WindUp, so the knight can only be hit while winding up.
    /// </summary>
    public bool IsBlocking()
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("WindUp"))
        {
            return true;
        }
        return false;
    }
    public void Block()
    {
        if (blocking)
        {
            return;
        }
        blocking = true;
        StartCoroutine(BlockCoroutine());
    }
    /// <summary>
    /// Pushes the knight toward a point 2 units behind it, moving a deltaTime*5 share of the gap
    /// each step. Each step first casts a line backwards from half a unit up, one step's length
    /// plus 0.01, against DungeonGen's environmentLayer, and skips the move if it hits. Each pass
    /// waits two frames but subtracts one frame's deltaTime, so the 0.5 budget covers about one
    /// second at a steady frame rate.
    /// </summary>
    IEnumerator BlockCoroutine()
    {
        float pushBackSpeed = 5;
        float pushBackDistance = 2;
        Vector3 pushBackLocation = transform.position - transform.forward.normalized * pushBackDistance;

        float blockTimer = .5f;

        while (blockTimer > 0)
        {
            if (!Physics.Linecast(transform.position + Vector3.up * .5f, transform.position + Vector3.up * .5f + transform.TransformDirection(Vector3.back * Time.deltaTime * pushBackSpeed) + transform.TransformDirection(Vector3.back * .01f), FindObjectOfType<DungeonGen>().environmentLayer))
            {
                transform.position = Vector3.Lerp(transform.position, pushBackLocation, Time.deltaTime * pushBackSpeed);
            }
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            blockTimer -= Time.deltaTime;
        }
        blocking = false;
    }

    /// <summary>
    /// Sets and clears the knight's playerInAttackBox as the player enters and leaves this trigger;
    /// other colliders are ignored.
    /// </summary>
    public class AttackCollider : MonoBehaviour
    {
        private PlayerScript player;
        private GoodKnight knight;
        void Start()
        {
            player = FindObjectOfType<PlayerScript>();
            knight = GetComponentInParent<GoodKnight>();
        }
        void OnTriggerEnter(Collider collider)
        {
            if (player == null)
            {
                return;
            }
            if (player.gameObject == collider.gameObject)
            {
                knight.playerInAttackBox = true;
            }
        }
        void OnTriggerExit(Collider collider)
        {
            if (player == null)
            {
                return;
            }
            if (player.gameObject == collider.gameObject)
            {
                knight.playerInAttackBox = false;
            }
        }
    }
    /// <summary>
    /// Added to the model so the animator's Attack event reaches AttackEvent on the GoodKnight
    /// parent.
    /// </summary>
    public class KnightAnimationEventMethods : MonoBehaviour
    {
        private GoodKnight knight;
        public void Start()
        {
            knight = GetComponentInParent<GoodKnight>();
        }
        public void Attack()
        {
            knight.AttackEvent();
        }
    }
}
