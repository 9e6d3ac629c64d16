/*
 * Worn armor that raises demons from the ground, then has them chase and shoot a target or trail
 * the player. Start loads prefabs and sounds and, only on the player, adds a radius-3 trigger
 * whose DemonTargetCollider picks a spotted Unit as target. SpawnDemon raises a demon in a
 * coroutine and then adds it to demons with a matching timer. Update drops a dead or distant
 * target, and DemonUpdate moves the demons and makes them fire. StartNewLevel clears both lists
 * together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemonArmor : ArmorAbilityScript
{

    private GameObject demonPrefab;
    private GameObject arrowPrefab;
    [HideInInspector]
    public Unit target;
    public float demonSpeed = 2f;
    [HideInInspector]
    public GameObject demonHolder;
    [HideInInspector]
    public GameObject demonTargetCollider;
    /// <summary>
    /// The two lists share indexes: timer entry i counts seconds since demon i was listed or last
    /// fired.
    /// </summary>
    private List<GameObject> demons = new List<GameObject>();
    private List<float> demonsAttackTimer = new List<float>();
    /// <summary>
    /// A demon fires at most once per attackSpeed seconds, and its first shot can come one second
    /// after it finishes rising.
    /// </summary>
    private float attackSpeed = 1f;
    private float attackKnockBack = 0.1f;
    private int demonDamage = 3;
    /// <summary>
    /// While this is positive after a spawn sound, further spawns stay silent.
    /// </summary>
    private float demonAttackSoundTimer;
    private AudioClip demonAttack;
    private AudioClip demonSpawn;


    // Use this for initialization
    public override void Start()
    {
        base.Start();
        this.demonPrefab = (GameObject)Resources.Load("ArmorAbility/Demon");
        this.arrowPrefab = (GameObject)Resources.Load("ArmorAbility/DemonArrow");
        this.demonSpawn = (AudioClip)Resources.Load("ArmorAbility/demonSpawn");
        this.demonAttack = (AudioClip)Resources.Load("ArmorAbility/demonAttack");

        if (this.player.gameObject == this.gameObject)
        {
            // The child object sits at the player's origin, so the trigger moves with the player.
            this.demonTargetCollider = new GameObject("DemonTargetCollider");
            this.demonTargetCollider.transform.parent = this.player.transform;
            this.demonTargetCollider.transform.localPosition = Vector3.zero;
            SphereCollider trigger = this.demonTargetCollider.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 3;
            DemonTargetCollider collide = this.demonTargetCollider.AddComponent<DemonTargetCollider>();
            collide.player = this.player;
            collide.demonArmor = this;
        }
    }

    public void StartNewLevel()
    {
        this.demons.Clear();
        this.demonsAttackTimer.Clear();
    }

    // Update is called once per frame
    public void Update()
    {
        if(this.demonAttackSoundTimer > 0)
        {
            this.demonAttackSoundTimer -= Time.deltaTime;
        }
        if(this.target != null)
        {
            if (this.target.dead)
            {
                this.target = null;
            }
            else if(Vector3.Distance(this.player.transform.position, this.target.transform.position) > 5)
            {
                this.target = null;
            }
        }
        this.DemonUpdate();
    }

    private void DemonUpdate()
    {
        for(int i = 0; i < this.demonsAttackTimer.Count; i++)
        {
            this.demonsAttackTimer[i] += Time.deltaTime;
        }
        if (this.target != null)
        {
            for(int i = 0; i < this.demons.Count; i++)
            {
                // Within 1.5 units of a point half a unit above the target, a demon faces that
                // point and fires when its timer allows. Farther away, it flies toward the point
                // at demonSpeed.
                if (Vector3.Distance(this.demons[i].transform.position, this.target.transform.position + Vector3.up * 0.5f) <= 1.5)
                {
                    this.demons[i].transform.LookAt(this.target.transform.position + Vector3.up * 0.5f);
                    if (this.demonsAttackTimer[i] >= this.attackSpeed)
                    {
                        this.demonsAttackTimer[i] = 0f;
                        GameObject bolt = Instantiate(arrowPrefab);
                        bolt.transform.position = this.demons[i].transform.position;
                        bolt.transform.rotation = this.demons[i].transform.rotation;
                        // With hitPlayer false and the demon as caster, the bolt spares both the
                        // player and the demon that shot it.
                        Bolt boltScript = bolt.AddComponent<Bolt>();
                        boltScript.caster = this.demons[i];
                        boltScript.hitPlayer = false;
                        boltScript.damage = this.demonDamage;
                        this.player.soundEffectSource.PlayOneShot(demonAttack);
                        // Each shot pushes the demon back by attackKnockBack along its facing.
                        this.demons[i].transform.Translate(Vector3.back * this.attackKnockBack);
                    }
                }
                else
                {
                    this.demons[i].transform.LookAt(this.target.transform.position + Vector3.up * 0.5f);
                    this.demons[i].transform.Translate(Vector3.forward * this.demonSpeed * Time.deltaTime);
                }
            }
        }
        else
        {
            foreach(GameObject g in this.demons)
            {
                // With no target, demons within 1.5 units of the player hover in place and the
                // others close in.
                if (Vector3.Distance(g.transform.position, this.player.transform.position + Vector3.up * 0.5f) <= 1.5)
                {
                }
                else
                {
                    g.transform.LookAt(this.player.transform.position + Vector3.up * 0.5f);
                    g.transform.Translate(Vector3.forward * this.demonSpeed * Time.deltaTime);
                }
            }
        }
    }

    public void SpawnDemon(Vector3 pos)
    {
        StartCoroutine(SpawnDemonCoroutine(pos));
    }

    IEnumerator SpawnDemonCoroutine(Vector3 pos)
    {
        if (this.demonHolder == null)
        {
            this.demonHolder = new GameObject("DemonHolder");
        }
        GameObject demon = Instantiate(this.demonPrefab);
        demon.transform.parent = this.demonHolder.transform;
        demon.transform.position = pos;
        float spawnSpeed = 1f;
        float spinSpeed = 360f;
        if(this.demonAttackSoundTimer <= 0)
        {
            this.demonAttackSoundTimer = this.demonAttack.length;
            this.player.soundEffectSource.PlayOneShot(this.demonSpawn);
        }
        // The demon rises one unit per second while spinning 360 degrees per second, so a spawn at
        // y -0.5 takes about a second. A spawn at or above 0.5 skips the loop.
        while (demon.transform.position.y < 0.5f)
        {
            demon.transform.Translate(Vector3.up * Time.deltaTime * spawnSpeed);
            demon.transform.Rotate(Vector3.up, Time.deltaTime * spinSpeed);
            yield return new WaitForEndOfFrame();
        }
        this.demons.Add(demon);
        float timer = 0f;
        this.demonsAttackTimer.Add(timer);
    }

    public class DemonTargetCollider : MonoBehaviour
    {
        public DemonArmor demonArmor;
        public PlayerScript player;

        private void OnTriggerEnter(Collider collider)
        {
            // Only the first qualifying Unit becomes the target, and it is kept until Update
            // clears it.
            if (this.demonArmor.target != null)
            {
                return;
            }
            if (collider.gameObject == this.player.gameObject)
            {
                return;
            }
            if (collider.gameObject.GetComponent<Unit>() == null)
            {
                return;
            }
            else if(!collider.gameObject.GetComponent<Unit>().spotted)
            {
                return;
            }
            else
            {
                this.demonArmor.target = collider.gameObject.GetComponent<Unit>();
            }
        }
    }
}
