/*
 * Runs a boss enemy that, once spotted and within 12 units of the player, turns toward them at a
 * capped rate. When it faces them within 5 degrees, it picks either a close flame breath or a
 * ranged meteor strike. Two nested trigger components fill flameBreathUnits and flameShotUnits as
 * units enter and leave the attack areas, and the attack coroutines read those lists to deal
 * damage through DragonHitUnit. The flameBreathing and flameShotting flags block new decisions
 * until an attack finishes. The meteor strike is split: FlameShot fires an animator trigger, and
 * the animation event relayed by AnimationEvents calls FlameShotEvent to run the flight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Dragon : Unit
{
    public AudioClip dragonBreath;
    public Color deathColor;
    public GameObject treasure;
    public GameObject deathParticles;

    //flame breath
    public GameObject flameBreath;
    public GameObject flameBreathWarning;
    public GameObject flameBreathCollider;
    public float flameBreathWarn = 1;
    public float flameBreathDuration = 1;
    public float flameBreathDistance = 3;
    public int flameBreathDmg = 50;

    //flame shot
    public GameObject flameShotWarning;
    public GameObject meteor;
    public GameObject meteorExplosion;
    public GameObject flameShotCollider;
    public int flameShotDmg = 60;
    public float flameShotWarningTime = 1;

    private bool flameBreathing = false;
    private bool flameShotting = false;

    public List<Unit> flameShotUnits = new List<Unit>();
    public List<Unit> flameBreathUnits = new List<Unit>();

    /// <summary>
    /// Filled in Start from every child renderer's materials and faded toward deathColor by
    /// ChangeColor when the dragon dies.
    /// </summary>
    private List<Material> dragonMats = new List<Material>();

    public override void Start()
    {
        model.AddComponent<AnimationEvents>();
        Renderer[] rens = GetComponentsInChildren<Renderer>();
        foreach (Renderer ren in rens)
        {
            for (int i = 0; i < ren.materials.Length; i++)
            {
                Material m = new Material(ren.materials[i]);
                ren.materials[i] = m;
                dragonMats.Add(ren.materials[i]);
            }
        }
        // The trigger helpers are added at runtime and given a back reference, so their enter and
        // exit events can edit this dragon's unit lists.
        FlameBreathCollider f = flameBreathCollider.AddComponent<FlameBreathCollider>();
        FlameShotCollider ff = flameShotCollider.AddComponent<FlameShotCollider>();
        f.dragon = this;
        ff.dragon = this;
        
        base.Start();
    }
    public override void Update()
    {
        base.Update();
        // base.Update runs every frame, but the attack logic only starts once spotted is set.
        if (spotted)
        {
            DragonAI();
        }
    }
    /// <summary>
    /// Handles death without calling base.Die. It starts the colour fade, unparents the treasure so
    /// it stays in the scene on its own, ends the PointToLocation scene, strips collider and
    /// rigidbody, and sends XP particles to the player. It also rolls a key drop and, if the
    /// player's death-explosion skill is on, spawns that explosion with its damage copied onto
    /// every Bolt.
    /// </summary>
    public override void Die()
    {
        animator.SetBool("Death", true);
        StartCoroutine(ChangeColor());
        treasure.SetActive(true);
        treasure.transform.parent = null;
        deathParticles.SetActive(true);
        Destroy(deathParticles, 2);
        GetComponent<PointToLocation>().EndScene();
        if (GetComponent<Collider>() != null)
        {
            Destroy(GetComponent<Collider>());
        }
        if (GetComponent<Rigidbody>() != null)
        {
            Destroy(GetComponent<Rigidbody>());
        }
        GameObject xpParticles = (GameObject)Instantiate(Resources.Load("XPParticles"), transform.position + Vector3.up * .5f, transform.rotation);
        xpParticles.GetComponent<XPParticles>().target = player.gameObject;
        xpParticles.GetComponent<XPParticles>().totalXP = XP;
        Destroy(xpParticles, 5);
        player.keyDrop.ChanceToDrop(transform.position);
        if (player.skillStats.deathExplosionOn)
        {
            GameObject g = (GameObject)Instantiate(player.skillStats.deathExplosion);
            g.SetActive(true);
            foreach (Bolt b in g.GetComponentsInChildren<Bolt>())
            {
                b.damage = player.skillStats.deathExplosionDamage;
            }
            g.transform.position = transform.position + Vector3.up * .5f;
            Destroy(g, 1);
        }
        // dead is set last; DragonAI, FlameBreath, FlameShot and the breath loop all check it to
        // stop.
        frozen = false;
        dead = true;
    }
    /// <summary>
    /// Shared damage path for both attacks, so the player's defensive skills apply to dragon hits.
    /// For the player: with chance damageReductionChance the damage is scaled, a
    /// damageReturnedPercent share hits the dragon back, and a reflect-freeze roll calls Freeze.
    /// Example: dmg 50, reduction 0.6, return 0.2 gives 30 to the player and 6 back to the dragon.
    /// Other units take the full dmg unless already dead.
    /// </summary>
    public void DragonHitUnit(Unit u, int dmg)
    {
        if (u.GetType() == typeof(PlayerScript))
        {
            // Random.Range with ints yields 0 to 99, so a chance of 0.25 becomes 25 and passes on
            // 25 of the 100 values.
            if (UnityEngine.Random.Range(0, 100) < player.skillStats.damageReductionChance * 100)
            {
                dmg = Mathf.RoundToInt(dmg * player.skillStats.damageReductionPercent);
            }

            player.TakeDamage(dmg);
            TakeDamage(Mathf.RoundToInt(dmg * player.skillStats.damageReturnedPercent));
            if (UnityEngine.Random.Range(0, 100) < player.skillStats.reflectFreezePercent * 100)
            {
                Freeze(2);
            }
            HitUnit(player);
            player.HitPlayer(transform.position);
        }
        else
        {
            if (!u.dead)
            {
                HitUnit(u);
                u.GetHit(this);
                u.TakeDamage(dmg);
            }
        }
        
        base.HitUnit(u);
    }

    /// <summary>
    /// Empty override, so the reflect-freeze rolls in DragonHitUnit have no effect on the dragon.
    /// </summary>
    public override void Freeze(float seconds)
    {

    }

    void DragonAI()
    {
        if (Vector3.Distance(player.transform.position, transform.position) > 12)
        {
            return;
        }

        if (dead || stunTimer > 0 || frozen || flameBreathing || flameShotting || player.invisible)
        {
            return;
        }

        if (player != null)
        {
            //rotate clamp
            float turnSpeed = 90f;
            // Turning is capped at 90 degrees per second, about 1.5 degrees per frame at 60 fps.
            // Attacks are only chosen once the dragon faces within 5 degrees of the player.
            if (Vector3.Angle(transform.forward, player.transform.position - transform.position) > 5)
            {
                Quaternion prevRotation = transform.rotation;

                Quaternion to = Quaternion.LookRotation(player.transform.position - transform.position);
                // Pitch and roll are dropped so the dragon only yaws, even when the player stands
                // higher or lower.
                to.eulerAngles = new Vector3(0, to.eulerAngles.y, 0);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, to, Time.deltaTime * turnSpeed);

                //find out whether the dragon is turning right or left
                Vector3 cross = (Vector3.Cross(prevRotation * Vector3.forward, transform.rotation * Vector3.forward));
                // In Unity's left-handed axes, turning from forward (0,0,1) toward right (1,0,0)
                // gives a cross product of (0,1,0), so a positive y means a right turn.
                if (cross.y > 0)
                {
                    animator.SetBool("TurningRight", true);
                    animator.SetBool("TurningLeft", false);
                }
                else if (cross.y < 0)
                {
                    animator.SetBool("TurningRight", false);
                    animator.SetBool("TurningLeft", true);
                }
            }
            else
            {
                animator.SetBool("TurningRight", false);
                animator.SetBool("TurningLeft", false);

                // With the default flameBreathDistance of 3, a player 2 units away gets the breath
                // and one 5 units away gets the meteor. Both paths set their flag before this
                // frame ends, so the next frame's guard stops a second attack.
                if (Vector3.Distance(transform.position, player.transform.position) < flameBreathDistance)
                {
                    StartCoroutine(FlameBreath());
                }
                else
                {
                    FlameShot();
                }
            }
        }
    }
    /// <summary>
    /// Each frame moves every material a deltaTime*1.5 share of the remaining gap, about 2.5% at 60
    /// fps. The loop ends only when the first material's colour compares equal to deathColor.
    /// </summary>
    IEnumerator ChangeColor()
    {
        float changeColorSpeed = 1.5f;
        while (dragonMats[0].color != deathColor)
        {
            foreach(Material mat in dragonMats)
            {
                mat.color = Color.Lerp(mat.color, deathColor, Time.deltaTime * changeColorSpeed);
            }
            
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Runs in two phases, each gated on dead. First the warning shows for flameBreathWarn seconds;
    /// then the flames run for flameBreathDuration, hitting every unit in flameBreathUnits once per
    /// second.
    /// </summary>
    IEnumerator FlameBreath()
    {
        if (!dead)
        {
            flameBreathing = true;
            flameBreathWarning.SetActive(true);
            yield return new WaitForSeconds(flameBreathWarn);
        }

        if (!dead)
        {
            flameBreath.SetActive(true);
            animator.SetBool("FlameBreathing", true);
            float flameBreathDurationTimer = flameBreathDuration;
            // Starting at 1 makes the first damage tick happen at once. The two timers move by the
            // same deltaTime, so a duration of 1 gives one tick and 2.5 gives ticks at 0, 1 and 2.
            float damageIntervaleTimer = 1;
            soundEffectSource.PlayOneShot(dragonBreath);
            while (flameBreathDurationTimer > 0 && !dead)
            {
                if (damageIntervaleTimer >= 1)
                {
                    damageIntervaleTimer = 0;
                    foreach (Unit u in flameBreathUnits)
                    {
                        DragonHitUnit(u, flameBreathDmg);
                    }
                }
                yield return new WaitForEndOfFrame();
                flameBreathDurationTimer -= Time.deltaTime;
                damageIntervaleTimer += Time.deltaTime;
            }
        }
        

        // Cleanup runs even when death cuts either phase short, so flameBreathing is always reset
        // and the visuals are turned off.
        animator.SetBool("FlameBreathing", false);
        flameBreath.SetActive(false);
        flameBreathWarning.SetActive(false);
        flameBreathing = false;
    }

    /// <summary>
    /// Only sets the flag and the animator trigger. The meteor flies when the animation calls
    /// FlameShotEvent, and flameShotting stays true until FlameShotCoroutine clears it after
    /// impact.
    /// </summary>
    public void FlameShot()
    {
        if (dead)
        {
            return;
        }
        flameShotting = true;
        animator.SetTrigger("FlameShot");
    }
    //called by Flame Shot animatin event
    public void FlameShotEvent()
    {
        StartCoroutine(FlameShotCoroutine());
    }
    /// <summary>
    /// The meteor rises from the dragon at 8 units per second until it reaches y 8, timing the
    /// climb. It then waits out the rest of flameShotWarningTime and drops from 8 units above the
    /// warning marker until y reaches 0. Units in flameShotUnits at that moment take flameShotDmg.
    /// </summary>
    IEnumerator FlameShotCoroutine()
    {
        float meteorSpeed = 8;
        meteor.transform.position = transform.position;
        meteor.SetActive(true);
        // The target is fixed at the player's position when the shot starts, just above the floor,
        // so moving away during the warning avoids the hit.
        flameShotCollider.transform.position = new Vector3(player.transform.position.x, .1f, player.transform.position.z);
        flameShotWarning.SetActive(true);
        float flameShotTimer = 0;
        while (meteor.transform.position.y < 8)
        {
            meteor.transform.Translate(Vector3.up * Time.deltaTime * meteorSpeed, Space.World);
            yield return new WaitForEndOfFrame();
            flameShotTimer += Time.deltaTime;
        }
        // Subtracting the climb time keeps the total warning near flameShotWarningTime. Example: a
        // 1 second climb with the default warning time of 1 leaves about no extra wait.
        yield return new WaitForSeconds(flameShotWarningTime - flameShotTimer);

        meteor.transform.position = flameShotWarning.transform.position + Vector3.up * 8;
        while (meteor.transform.position.y > 0)
        {
            meteor.transform.Translate(Vector3.down * Time.deltaTime * meteorSpeed, Space.World);

            yield return new WaitForEndOfFrame();
        }
        //explosion

        foreach (Unit u in flameShotUnits)
        {
            DragonHitUnit(u, flameShotDmg);
        }

        flameShotWarning.SetActive(false);
        meteorExplosion.SetActive(true);
        // Pushes the meteor 2 more units along its own down axis so it sinks into the ground while
        // the explosion plays.
        meteor.transform.Translate(Vector3.down * 2);
        // Cleared before the explosion and meteor are hidden, so the dragon can pick a new attack
        // while these last 1 second of visuals finish.
        flameShotting = false;
        yield return new WaitForSeconds(.2f);
        meteorExplosion.SetActive(false);
        yield return new WaitForSeconds(.8f);
        meteor.SetActive(false);
    }
    /// <summary>
    /// Added to the model in Start so the animator's FlameShot event, raised on the model object,
    /// reaches the Dragon on a parent.
    /// </summary>
    public class AnimationEvents : MonoBehaviour
    {
        public void FlameShot()
        {
            GetComponentInParent<Dragon>().FlameShotEvent();
        }
    }
    /// <summary>
    /// Keeps flameBreathUnits in step with the units inside the breath trigger. Units that are
    /// already dead are ignored on both enter and exit.
    /// </summary>
    public class FlameBreathCollider : MonoBehaviour
    {
        public Dragon dragon;
        void OnTriggerEnter(Collider collider)
        {
            Unit u = collider.gameObject.GetComponent<Unit>();
            if (u == null)
            {
                return;
            }
            if (u.dead)
            {
                return;
            }
            dragon.flameBreathUnits.Add(u);
        }

        void OnTriggerExit(Collider collider)
        {
            Unit u = collider.gameObject.GetComponent<Unit>();
            if (u == null)
            {
                return;
            }
            if (u.dead)
            {
                return;
            }
            dragon.flameBreathUnits.Remove(u);
        }
    }
    /// <summary>
    /// Same bookkeeping as FlameBreathCollider, but for the meteor's landing trigger and
    /// flameShotUnits.
    /// </summary>
    public class FlameShotCollider : MonoBehaviour
    {
        public Dragon dragon;
        void OnTriggerEnter(Collider collider)
        {
            Unit u = collider.gameObject.GetComponent<Unit>();
            if (u == null)
            {
                return;
            }
            if (u.dead)
            {
                return;
            }
            dragon.flameShotUnits.Add(u);
        }

        void OnTriggerExit(Collider collider)
        {
            Unit u = collider.gameObject.GetComponent<Unit>();
            if (u == null)
            {
                return;
            }
            if (u.dead)
            {
                return;
            }
            dragon.flameShotUnits.Remove(u);
        }
    }
}
