/*
 * Drives the player character: each frame Update reads keyboard and mouse input to move, blink and
 * start attacks. Attack timing comes from the AttackValues entry whose clip name matches the
 * Animator state now playing. Hits from the weapon, arrows and staff bolts all go through HitUnit,
 * which applies damage, crits, knockback, blood and skill procs. Pickups swap the weapon, armor or
 * spell, switch the animator layer and attach ability components. The HUD health, XP and danger
 * bars scale against sizes captured on NewLevelUpdate's first run. A danger-meter coroutine fills
 * over time and spawns rings of knights at each quarter of its length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerScript : Unit {

    public GameObject startingArmor;
    public GameObject startingWeapon;
    public GameObject startingSpell;
    public GameObject skillTree;
    public GameObject knight;
    /// <summary>
    /// Seconds for the danger meter to fill. UpdateDangerMeter splits it into quarters, so the
    /// default 60 spawns knight waves at 15, 30, 45 and 60 seconds.
    /// </summary>
    public float dangerMeterTime = 60;
    /// <summary>
    /// XP needed for the next level. LevelUp multiplies it by XPLevelBumpPercent and rounds, so the
    /// default 100 becomes 125, then 156 (156.25 rounded).
    /// </summary>
    public int maxXP = 100;
    public float XPLevelBumpPercent = 1.25f;

    public WeaponGameObjects weaponGameObjects;
    public PlayerBones playerBones;
    public HudObjects hudObjects;
    public KeyDrop keyDrop;
    public SoundEffects soundEffects;
    [HideInInspector]
    public SkillStats skillStats;

    [HideInInspector]
    public float attackTimer;
    /// <summary>
    /// Looked up in two ways: by exact clipName in GetAttackValue, and by matching clipName against
    /// the current Animator state on currentAnimationLayer in IsAttacking and CurrentAttackValue.
    /// </summary>
    public List<AttackValues> attackList = new List<AttackValues>();
    [HideInInspector]
    public float critDamagePercent = 1;
    [HideInInspector]
    public float critStrikePercent;
    /// <summary>
    /// Set when the mouse is clicked during a combo-allowed clip. AttackUpdate then chains another
    /// Attack once the swing ends.
    /// </summary>
    private bool comboAttack;
    /// <summary>
    /// Animator layer chosen by PickUpWeapon. IsAttacking and CurrentAttackValue read the state on
    /// this layer only.
    /// </summary>
    private int currentAnimationLayer;
    [HideInInspector]
    public bool shieldBlock;
    private float shieldBlockTimerMax = 2;
    private float shieldBlockTimer;
    /// <summary>
    /// Last movement key pressed, as a world axis. It is used both to detect a double tap and as
    /// the direction Blink teleports.
    /// </summary>
    private Vector3 lastKeyHitDirection;
    /// <summary>
    /// Counts down from 0.2 s after a movement key press. A second press of the same key within
    /// that time triggers a blink.
    /// </summary>
    private float blinkKeyPressTimer;
    private float blinkCooldownTimer;
    private Vector3 runningDirection;
    /// <summary>
    /// Last frame's smoothed local running direction, used as the SmoothDamp start value in
    /// MovementUpdate.
    /// </summary>
    private Vector3 previousRunningDirection;
    private KeyCode moveRight = KeyCode.D;
    private KeyCode moveLeft = KeyCode.A;
    private KeyCode moveBack = KeyCode.S;
    private KeyCode moveForward = KeyCode.W;
    [HideInInspector]
    public GameObject armor;
    /// <summary>
    /// Armor pieces parented to bones by PickUpArmor. They are destroyed when the next armor
    /// replaces them.
    /// </summary>
    private List<GameObject> armorGameObjects = new List<GameObject>();
    [HideInInspector]
    public GameObject spellPickUp;
    [HideInInspector]
    public GameObject weaponPickup;
    [HideInInspector]
    public bool casting;
    [HideInInspector]
    public bool inputAllowed = true;
    [HideInInspector]
    public bool initialStart;
    [HideInInspector]
    public int level = 1;
    [HideInInspector]
    public bool firstPerson;
    [HideInInspector]
    public bool invisible;
    [HideInInspector]
    public float hitTimer;

    public enum Weapons { Sword, Bow, Hammer, SwordAndShield, Daggers, MagicStaff, FlameSword }
    [HideInInspector]
    public Weapons weapon;
    [HideInInspector]
    public int bonusDamage;
    [HideInInspector]
    public int bonusMaxHealth;
    public enum Spells { BurningHands, Rage, IceExplosion,FireBall }
    [HideInInspector]
    public int keys;
    private MouseDetector mouseDetector;
    [HideInInspector]
    public float bonusSpeed;
    /// <summary>
    /// Layer mask for linecasts that stop attack lunges, hit pushback, blinks and knight spawn
    /// points at walls.
    /// </summary>
    private LayerMask environmentLayer;
    private float _dangerMeter;
    /// <summary>
    /// Number of knight waves already spawned, 0 to 4. Each threshold in UpdateDangerMeter fires
    /// only when this equals its index.
    /// </summary>
    private float dangerLevel;
    /// <summary>
    /// playerMats, playerMatColors and playerMatOutlineColor are parallel lists: index i of each
    /// describes the same material, and SetInvisibility relies on that when restoring colors.
    /// </summary>
    private List<Material> playerMats = new List<Material>();
    private List<Color> playerMatColors = new List<Color>();
    private List<Color> playerMatOutlineColor = new List<Color>();

    /// <summary>
    /// Every assignment also runs UpdateDangerMeter, so writing the meter redraws its HUD bar and
    /// may spawn a knight wave.
    /// </summary>
    private float dangerMeter
    {
        get { return _dangerMeter; }
        set
        {
            _dangerMeter = value;
            UpdateDangerMeter();
        }
    }

    private CameraFollow cameraScript;

    private EquipmentToolTips armorToolTip;
    private EquipmentToolTips weaponToolTip;
    private EquipmentToolTips magicToolTip;


    /// <summary>
    /// Timing for one attack clip, in seconds measured from Attack. The trail and weapon collider
    /// turn on from startDelayTimer until startDelayTimer + swingTimer. The player moves by
    /// velocity during the first translateTimer seconds after startDelayTimer. For example, delay
    /// 0.1, swing 0.3 and translate 0.2 give a lunge from 0.1 to 0.3 s and an active blade from 0.1
    /// to 0.4 s. The same velocity and translateTimer also set enemy knockback and the blood offset
    /// in HitUnit.
    /// </summary>
    [System.Serializable]
    public class AttackValues
    {
        public enum SwingDirection { right, left, back}
        public string clipName;
        public AudioClip soundeffect;
        public float swingTimer;
        public float translateTimer;
        public float startDelayTimer;
        public Vector3 velocity;
        public bool comboAllowed;
        public int damage;
        public SwingDirection swingDirection;
    }

    [System.Serializable]
    public class SoundEffects
    {
        public AudioClip hit;
        public AudioClip blink;
        public AudioClip equipmentPickup;
        public AudioClip playerHit;
        public AudioClip gameOver;
    }

    /// <summary>
    /// Added to the model in NewLevelUpdate so animation events can call these methods. Every
    /// handler except Blink returns unless the matching weapon is equipped.
    /// </summary>
    public class AnimationEventMethods : MonoBehaviour
    {
        private PlayerScript player;
        private void Start()
        {
            // Finds the player once at start. Every handler below goes through this reference.
            player = FindObjectOfType<PlayerScript>();
        }

        public void PullBow()
        {
            if (player.weapon != Weapons.Bow)
            {
                return;
            }
            player.weaponGameObjects.bow.GetComponent<Animator>().SetBool("Pulled", true);
        }

        public void ReleaseBow()
        {
            if (player.weapon != Weapons.Bow)
            {
                return;
            }
            player.weaponGameObjects.bow.GetComponent<Animator>().SetBool("Pulled", false);
            // Letting go of the string both resets the bow's "Pulled" flag and starts the
            // coroutine that launches a cloned arrow.
            player.StartCoroutine(player.FireArrowCoroutine());
        }

        public void HammerHit()
        {
            if(player.weapon != Weapons.Hammer)
            {
                return;
            }
            // Spawns a copy of the particle template at the template's own pose, so the effect
            // appears where it sits on the hammer. The copy is destroyed after 5 seconds.
            GameObject g = Instantiate(player.weaponGameObjects.hammerSmashParticles);
            g.transform.position = player.weaponGameObjects.hammerSmashParticles.transform.position;
            g.transform.rotation = player.weaponGameObjects.hammerSmashParticles.transform.rotation;
            g.SetActive(true);
            Destroy(g,5);
        }

        public void StaffCast()
        {
            if(player.weapon != Weapons.MagicStaff)
            {
                return;
            }
            player.MagicStaffCast();
        }

        public void Blink()
        {
            player.Blink();
        }
    }

    /// <summary>
    /// Added at runtime to each arrow clone. The arrow flies forward at speed units per second and
    /// linecasts 0.3 units ahead each frame. It ignores trigger colliders and the player.
    /// </summary>
    public class ArrowScript : MonoBehaviour
    {
        public int speed = 10;

        private void Update()
        {
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            RaycastHit rH;
            if(Physics.Linecast(transform.position,transform.position+transform.forward*0.3f, out rH))
            {
                if(rH.collider.isTrigger == false && rH.collider.GetComponent<PlayerScript>() == null)
                {
                    Hit(rH.collider.gameObject);
                }
            }
        }

        /// <summary>
        /// An unhit Unit takes the player's HitUnit effects and then GetHit. A blocking GoodKnight
        /// instead calls Block and loses only this script. Otherwise the arrow parents itself to
        /// whatever it struck, the object is destroyed 2 seconds later, and this script is removed
        /// at once so the arrow stops moving.
        /// </summary>
        private void Hit(GameObject hitGameObject)
        {
            if (hitGameObject.GetComponent<Unit>() != null)
            {
                Unit u = hitGameObject.GetComponent<Unit>();
                PlayerScript player = FindObjectOfType<PlayerScript>();
                if (!u.hit)
                {
                    if (u.GetType() == typeof(GoodKnight))
                    {
                        GoodKnight g = (GoodKnight)u;
                        if (g.IsBlocking())
                        {
                            g.Block();
                            DestroyImmediate(this);
                            return;
                        }
                    }
                    player.HitUnit(u);
                    u.GetHit(player);
                }
            }
            transform.parent = hitGameObject.transform;
            Destroy(gameObject, 2);
            DestroyImmediate(this);
        }
    }

    /// <summary>
    /// Added by Start to each child of the staff bolt template. It moves like ArrowScript but
    /// destroys its whole object on any contact, whether blocked, damaging or hitting scenery.
    /// </summary>
    public class MagicStaffBolt : MonoBehaviour
    {
        public int speed = 5;

        private void Update()
        {
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            RaycastHit rH;
            if (Physics.Linecast(transform.position, transform.position + transform.forward * 0.3f, out rH))
            {
                if (rH.collider.isTrigger == false && rH.collider.GetComponent<PlayerScript>() == null)
                {
                    Hit(rH.collider.gameObject);
                }
            }
        }

        private void Hit(GameObject hitGameObject)
        {
            if (hitGameObject.GetComponent<Unit>() != null)
            {
                Unit u = hitGameObject.GetComponent<Unit>();
                PlayerScript player = FindObjectOfType<PlayerScript>();
                if (!u.hit)
                {
                    if (u.GetType() == typeof(GoodKnight))
                    {
                        GoodKnight g = (GoodKnight)u;
                        if (g.IsBlocking())
                        {
                            g.Block();
                            DestroyImmediate(gameObject);
                            return;
                        }
                    }
                    player.HitUnit(u);
                    u.GetHit(player);
                }
            }
            DestroyImmediate(gameObject);
        }
    }

    [System.Serializable]
    public class WeaponGameObjects
    {
        public GameObject sword;
        public GameObject bow;
        public GameObject hammer;
        public GameObject oneHandedSword;
        public GameObject shield;
        public GameObject rHandDagger;
        public GameObject lHandDagger;
        public GameObject magicStaff;
        public GameObject flameSword;
        public GameObject hammerSmashParticles;
        public GameObject magicStaffBolts;

        public TrailRenderer swordTrailRenderer;
        public TrailRenderer hammerTrailRenderer;
        public TrailRenderer swordShieldTrailRenderer;
        public TrailRenderer rHandDaggerTrail;
        public TrailRenderer lHandDaggerTrail;
        public TrailRenderer flameSwordTrail;

        public GameObject arrow;

        /// <summary>
        /// Deactivates all nine weapon models. PickUpWeapon calls this first and then enables only
        /// the models for the chosen weapon.
        /// </summary>
        public void HideAll()
        {
            sword.SetActive(false);
            bow.SetActive(false);
            hammer.SetActive(false);
            oneHandedSword.SetActive(false);
            shield.SetActive(false);
            rHandDagger.SetActive(false);
            lHandDagger.SetActive(false);
            magicStaff.SetActive(false);
            flameSword.SetActive(false);
        }
    }

    [System.Serializable]
    public class PlayerBones
    {
        public GameObject rightHand;
        public GameObject leftHand;
        public GameObject head;
        public GameObject chest;
        public GameObject rightFoot;
        public GameObject leftFoot;
    }

    /// <summary>
    /// Added by Start to the skill-stat bolt template, so clones made in MultiCast carry it.
    /// Contacts with the caster are skipped. Damage is applied straight through TakeDamage, so
    /// HitUnit's crits, knockback and procs do not apply.
    /// </summary>
    public class MultiCastBolt : MonoBehaviour
    {
        public GameObject caster;
        public int damage;
        public float speed = 5;

        public void Update()
        {
            transform.Translate(Vector3.forward*speed*Time.deltaTime);
            RaycastHit rH;
            if(Physics.Linecast(transform.position,transform.position + transform.forward * 0.2f, out rH))
            {
                if(rH.collider.isTrigger == false)
                {
                    if(caster != rH.collider.gameObject)
                    {
                        Hit(rH.collider.gameObject);
                    }
                }
            }
        }

        private void Hit(GameObject hitGameObject)
        {
            if(hitGameObject.GetComponent<Unit>() != null)
            {
                Unit unit = hitGameObject.GetComponent<Unit>();
                if (!unit.hit)
                {
                    unit.TakeDamage(damage);
                }
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The fields hidden from the Inspector are runtime state. The max sizes are captured once in
    /// NewLevelUpdate, and the collapse and menu flags are toggled by the button methods.
    /// </summary>
    [System.Serializable]
    public class HudObjects
    {
        public GameObject skillTreeHolder;
        public GameObject potionGameObject;
        public GameObject skillTreeGameObject;
        public GameObject loadingScreen;
        public GameObject pressE;
        public GameObject menu;
        public GameObject death;
        public UISprite healthBarSprite;
        public UISprite magicSprite;
        public UISprite magicBarSprite;
        public UISprite weaponSprite;
        public UISprite armorSprite;
        public UISprite XPBarSprite;
        public UISprite skillTreeSprite;
        public UISprite potionMenuSprite;
        public UISprite dangerMeterSprite;
        public UILabel keyLabel;
        public UILabel skillNumberLabel;
        [HideInInspector]
        public float healthBarMaxWidth;
        [HideInInspector]
        public float magicBarMaxWidth;
        [HideInInspector]
        public float XPBarWidth;
        [HideInInspector]
        public float dangerMeterHeight;
        [HideInInspector]
        public bool skillTreeCollapsed;
        [HideInInspector]
        public bool potionMenuCollapsed;
        [HideInInspector]
        public bool menuUp;
        /// <summary>
        /// Incremented by LevelUp. SkillPointsUpdate shows the count on the HUD only while it is
        /// above 0.
        /// </summary>
        [HideInInspector]
        public int skillPoints;
        [HideInInspector]
        public int skillPointsUsed;
    }

    /// <summary>
    /// Drop chance grows with every failed roll and resets when a key drops. With the defaults 75
    /// and 1, the first roll adds 1 and drops on 75..99 (25%). The third consecutive roll adds 3
    /// and drops on 73..99 (27%).
    /// </summary>
    [System.Serializable]
    public class KeyDrop
    {
        public GameObject key;
        private int chancesForKeyDrop;
        public float increasePerChance = 1;
        public float chanceToDropKey = 75;

        public void ChanceToDrop(Vector3 pos)
        {
            chancesForKeyDrop++;
            // Random.Range with int arguments excludes 100, so the roll is 0..99.
            int i = Random.Range(0, 100);
            i += Mathf.RoundToInt(chancesForKeyDrop * increasePerChance);
            if(i > chanceToDropKey)
            {
                chancesForKeyDrop = 0;
                GameObject key = GameObject.Instantiate(this.key);
                key.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// halfHealthBonusDamage and bonusMagicPercent are multipliers defaulting to 1. The timed
    /// boosts start only when their Seconds field (or deathSpeedBoost) is nonzero, and the shield
    /// regenerates only while shieldRegenerationTime is above 0.
    /// </summary>
    [System.Serializable]
    public class SkillStats
    {
        public float bonusMagicPercent = 1;
        public float halfHealthBonusDamage = 1;
        public float damageReductionChance;
        public float damageReductionPercent;
        public float damageReturnedPercent;
        public float reflectFreezePercent;
        public float deathSpeedBoost;
        public float deathSpeedBoostSeconds;
        public float killDamageBoostPercent;
        public float killDamageBoostSeconds;
        public bool noSlow;
        public bool deathExplosionOn;
        public int magicMissileDamage;
        public int magicMissileAngle;
        public int magicMissileAmount;
        public GameObject multiCastBolt;
        public GameObject deathExplosion;
        public GameObject speedTrail;
        public GameObject shieldGameObject;
        public GameObject levelUpParticles;
        public GameObject deathParticles;
        public int deathExplosionDamage;
        public float spellCastDamageBonus;
        public float spellCastDamageBonusSeconds;
        public int shieldAmount;
        public int regenShieldAmount;
        public float shieldTimer;
        public float shieldRegenerationTime;
        public AudioClip levelUpSound;
    }

    public override void Start ()
    {
        // AddKeys(0) changes nothing but writes the current key count to the HUD label.
        base.Start();
        AddKeys(0);
        // The component is added to the template, so every bolt Instantiate copies from it already
        // carries MultiCastBolt with caster set.
        MultiCastBolt m = skillStats.multiCastBolt.AddComponent<MultiCastBolt>();
        m.caster = gameObject;
        foreach (Transform t in weaponGameObjects.magicStaffBolts.transform)
        {
            t.gameObject.AddComponent<MagicStaffBolt>();
        }
        mouseDetector = FindObjectOfType<MouseDetector>();
        // The environment mask comes from the dungeon generator when one exists; otherwise from
        // the tutorial.
        if(FindObjectOfType<DungeonGen>() != null)
        {
            environmentLayer = FindObjectOfType<DungeonGen>().environmentLayer;
        }
        else
        {
            environmentLayer = FindObjectOfType<TutorialScript>().environmentLayer;
        }
        //Get the color from player
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            // Copies each material that has _Color and records its color, and its _OutlineColor or
            // white when it has none, in the three parallel lists. Only materials with _Color
            // enter the lists, so all three stay the same length.
            for (int i = 0; i < r.materials.Length; i++)
            {
                Material m2 = new Material(r.materials[i]);
                if (m2.HasProperty("_Color"))
                {
                    r.materials[i] = m2;
                    playerMatColors.Add(m2.color);
                    playerMats.Add(r.materials[i]);
                    if (m2.HasProperty("_OutlineColor"))
                    {
                        playerMatOutlineColor.Add(m2.GetColor("_OutlineColor"));
                    }
                    else
                    {
                        playerMatOutlineColor.Add(Color.white);
                    }
                }

            }
        }
        //Get the equipment tool tips so I can change them
        foreach(EquipmentToolTips e in FindObjectsOfType<EquipmentToolTips>())
        {
            // Keeps one tooltip per equipment type. If several share a type, the last one found
            // wins.
            switch (e.equipmentType)
            {
                case EquipmentToolTips.EquipmentType.Armor:
                    armorToolTip = e;
                    break;
                case EquipmentToolTips.EquipmentType.Magic:
                    magicToolTip = e;
                    break;
                case EquipmentToolTips.EquipmentType.Weapon:
                    weaponToolTip = e;
                    break;
            }
        }
    }

    /// <summary>
    /// Runs when a level starts. The first call equips the Sword layer and then any starting
    /// weapon, armor and spell, instances the skill tree, captures HUD bar sizes and hides the
    /// loading screen. Every call rebinds the camera-dependent references, resets the danger meter
    /// and collapses both side menus.
    /// </summary>
    public void NewLevelUpdate()
    {
        if (!initialStart)
        {
            animator.SetBool("Falling", true);

            // Sets a valid weapon layer and HUD icon first. A startingWeapon picked up next
            // replaces it.
            PickUpWeapon(Weapons.Sword);
            model.AddComponent<AnimationEventMethods>();

            if (startingWeapon != null)
            {
                GameObject startW = Instantiate(startingWeapon);
                PickUpWeapon(startW);
            }
            if (startingArmor != null)
            {
                GameObject startA = Instantiate(startingArmor);
                // An armor still named "Default" takes the prefab's name as its sprite name, so
                // PickUpArmor shows a real HUD icon.
                if (startingArmor.GetComponent<ArmorScript>().spriteName == "Default")
                {
                    startA.GetComponent<ArmorScript>().spriteName = startingArmor.name;
                }
                PickUpArmor(startA);
            }
            if (startingSpell != null)
            {
                GameObject startM = Instantiate(startingSpell);
                PickUpSpell(startM);
            }
            if(skillTree != null)
            {
                // The field now holds the scene instance, which the pickup methods search for
                // Skill components.
                skillTree = Instantiate(skillTree);
                skillTree.transform.parent = hudObjects.skillTreeHolder.transform;
                skillTree.transform.localPosition = Vector3.zero;
                skillTree.transform.localScale = new Vector3(1, 1, 1);
            }
            // These sizes must be read before UpdateHealth and UpdateXP shrink the sprites. Every
            // later bar update scales against them.
            hudObjects.healthBarMaxWidth = hudObjects.healthBarSprite.width;
            hudObjects.magicBarMaxWidth = hudObjects.magicBarSprite.width;
            hudObjects.XPBarWidth = hudObjects.XPBarSprite.width;
            hudObjects.dangerMeterHeight = hudObjects.dangerMeterSprite.height;
            UpdateHealth();
            UpdateXP();
            initialStart = true;
            hudObjects.loadingScreen.SetActive(false);
        }
        soundEffectSource = Camera.main.GetComponent<AudioSource>();
        cameraScript = FindObjectOfType<CameraFollow>();
        mouseDetector = FindObjectOfType<MouseDetector>();

        // The meter is set first; at 0 no threshold passes. The level is then reset so all four
        // knight waves can fire again on this level.
        dangerMeter = 0;
        dangerLevel = 0;

        // Trace: with the potion menu flagged collapsed and the skill tree flagged open,
        // SkillTreeButtonClicked closes the tree and sets timeScale to 1. With the tree now
        // collapsed and the potion flagged open, PotionMenuButtonClicked closes the potion menu.
        // Both end collapsed and time runs.
        hudObjects.potionMenuCollapsed = true;
        hudObjects.skillTreeCollapsed = false;
        SkillTreeButtonClicked();
        hudObjects.potionMenuCollapsed = false;
        PotionMenuButtonClicked();

        // Falling stays true during the setup above, so the starting gear is equipped without
        // pickup sounds.
        animator.SetBool("Falling", false);
        inputAllowed = true;
    }

    public override void Update ()
    {
        // The menu stops time, so Escape is read here to close it again.
        if (hudObjects.menuUp && Input.GetKeyDown(KeyCode.Escape))
        {
            MenuButton();
            return;
        }
        // Runs before the early return, so the skill point label stays current while hit, dead or
        // paused.
        SkillPointsUpdate();
		// Any of these stops all player control for the frame. Opening the skill tree or menu sets
		// timeScale to 0, which freezes input until the menu closes.
		if(hit == true || dead == true || firstPerson == true || Time.timeScale == 0)
        {
            return;
        }
        if(skillStats.shieldRegenerationTime > 0)
        {
            ShieldUpdate();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MenuButton();
        }
        AttackUpdate();
        if (inputAllowed == true)
        {
            MovementUpdate();
        }
        if (inputAllowed == true)
        {
            BlinkUpdate();
        }
        if (Input.GetMouseButtonDown(0) && inputAllowed && casting == false)
        {
            Attack();
        }
        // The timer runs only while the block is spent. For example, 2 seconds after a ShieldBlock
        // the shield can block again.
        if(weapon == Weapons.SwordAndShield && shieldBlock == false)
        {
            shieldBlockTimer += Time.deltaTime;
            if(shieldBlockTimer >= shieldBlockTimerMax)
            {
                shieldBlockTimer = 0;
                shieldBlock = true;
            }
        }
    }

    /// <summary>
    /// Projectile hits look up the fixed "BowShoot" or "MagicStaffBolt" entry; melee hits use the
    /// clip playing now. With no entry the attack is stopped and no damage is dealt. Base damage is
    /// scaled by halfHealthBonusDamage when the target is at or below half health. For example,
    /// damage 10 at multiplier 1.5 with bonusDamage 2 deals 17, or 34 on a crit at
    /// critDamagePercent 2.
    /// </summary>
    public override void HitUnit(Unit u)
    {
        soundEffectSource.PlayOneShot(soundEffects.hit);
        cameraScript.BumpCamera();
        AttackValues nextA=null;
        if (weapon == Weapons.Bow)
        {
            nextA = GetAttackValue("BowShoot");
        }
        else if(weapon == Weapons.MagicStaff)
        {
            nextA = GetAttackValue("MagicStaffBolt");
        }
        else
        {
            nextA = CurrentAttackValue();
        }
        if (nextA == null)
        {
            StopAttacking();
            return;
        }
        // Large units receive no knockback and get the larger blood effect.
        if (u.large == false)
        {
            StartCoroutine("PushEnemyBackCoroutine", u.gameObject);
        }
        GameObject blood = null;
        if (u.large == true)
        {
            blood = (GameObject)Instantiate(Resources.Load("LargeUnitBlood"));
        }
        else
        {
            blood = (GameObject)Instantiate(Resources.Load("Blood"));
        }
        blood.transform.position = u.transform.position;
        blood.transform.rotation = transform.rotation;
        
        // Blood faces the player's direction turned toward the side the swing travels. It is then
        // pushed by velocity * translateTimer in the player's frame, matching how far the
        // knockback moves the enemy.
        if(nextA.swingDirection == AttackValues.SwingDirection.left)
        {
            blood.transform.Rotate(new Vector3(0, -90, 0));
        }
        else if (nextA.swingDirection == AttackValues.SwingDirection.right)
        {
            blood.transform.Rotate(new Vector3(0, 90, 0));
        }
        else if(nextA.swingDirection == AttackValues.SwingDirection.back)
        {
            blood.transform.Rotate(new Vector3(0, 180, 0));
        }
        blood.transform.Translate(nextA.velocity * nextA.translateTimer, transform);

        float crit = Random.Range(0, 100) / 100f;
        int dmg = damage;
        if (u.health <= u.maxHealth*0.5f)
        {
            dmg = Mathf.RoundToInt(damage * skillStats.halfHealthBonusDamage);
        }
        bool caseWasStab = false;
        if (CurrentAttackValue() != null)
        {
            // The third dagger slice always deals crit damage and skips the random roll.
            if (CurrentAttackValue().clipName == "DaggerSlice3")
            {
                u.TakeDamage(Mathf.RoundToInt((dmg + bonusDamage) * critDamagePercent));
                caseWasStab = true;
            }
        }
        if (caseWasStab == false)
        {
            if (crit > critStrikePercent)
            {
                u.TakeDamage(dmg + bonusDamage);
            }
            else
            {
                u.TakeDamage(Mathf.RoundToInt((dmg + bonusDamage) * critDamagePercent));
            }
        }
        if (GetComponent<Rage>() != null)
        {
            GetComponent<Rage>().BuildRage();
        }
        if(gameObject.GetComponent<DemonArmor>() != null)
        {
            gameObject.GetComponent<DemonArmor>().target = u;
        }
        // Kill procs read the target's dead flag right after TakeDamage. For example,
        // killDamageBoostPercent 0.5 with damage 10 and bonusDamage 4 adds RoundToInt(7) = 7 bonus
        // damage for killDamageBoostSeconds.
        if (u.dead == true)
        {
            if (skillStats.deathSpeedBoost != 0)
            {
                StartCoroutine(SpeedBoost(skillStats.deathSpeedBoost, skillStats.deathSpeedBoostSeconds));
            }
            if (skillStats.killDamageBoostSeconds != 0)
            {
                StartCoroutine(DamageBoost(Mathf.RoundToInt(skillStats.killDamageBoostPercent * (damage+bonusDamage)), skillStats.killDamageBoostSeconds));
            }
        }
    }

    /// <summary>
    /// Moves the hit enemy by the attack's velocity, in the player's local frame, for
    /// translateTimer seconds, one frame step at a time. No environment check is made here.
    /// </summary>
    private IEnumerator PushEnemyBackCoroutine(GameObject g)
    {
        AttackValues aValue = null;
        if (weapon == Weapons.Bow)
        {
            aValue = GetAttackValue("BowShoot");
        }
        else if (weapon == Weapons.MagicStaff)
        {
            aValue = GetAttackValue("MagicStaffBolt");
            Debug.Log(weapon);
        }
        else
        {
            aValue = CurrentAttackValue();
        }
        if(aValue != null)
        {
            Vector3 velocity = aValue.velocity;
            float timer = 0;
            float maxTimer = aValue.translateTimer;
            while (timer < maxTimer)
            {
                yield return new WaitForEndOfFrame();
                g.transform.Translate(velocity * Time.deltaTime, transform);
                timer += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// A hit cancels any attack in progress: input returns, the trail and collider turn off, and
    /// the player turns to face the attacker before being pushed back.
    /// </summary>
    public void HitPlayer(Vector3 pos)
    {
        if(dead == true)
        {
            return;
        }
        inputAllowed = true;
        EnableTrailRenderer(false);
        weaponColliderOn = false;
        soundEffectSource.PlayOneShot(soundEffects.playerHit);
        transform.LookAt(new Vector3(pos.x, transform.position.y, pos.z));
        animator.SetTrigger("Hit");
        StartCoroutine(HitCoroutine());
    }

    /// <summary>
    /// hit stays true for the whole push, so Update skips input and IsAttacking reports false.
    /// pushSpeed starts at 5 and keeps 1 - 3*deltaTime of itself each frame. At 60 fps that is 0.95
    /// per frame, so it drops below 1 after 32 frames, about 0.53 s. Each step is skipped if a
    /// linecast behind the player hits the environment.
    /// </summary>
    private IEnumerator HitCoroutine()
    {
        hit = true;
        float pushSpeed = 5;
        while (pushSpeed > 1)
        {
            pushSpeed = Mathf.Lerp(pushSpeed, 0, 3 * Time.deltaTime);
            if (Physics.Linecast(transform.position + (Vector3.up * 0.5f), transform.position + (Vector3.up * 0.5f) + transform.TransformDirection(Vector3.back * Time.deltaTime * pushSpeed), environmentLayer) == false)
            {
                transform.Translate(Vector3.back * Time.deltaTime * pushSpeed);
            }
            yield return new WaitForEndOfFrame();
        }
        hit = false;
    }

    public override void Die()
    {
        // In the tutorial, death refills health and moves the player to the world origin instead
        // of ending the game.
        if (FindObjectOfType<TutorialScript>() != null)
        {
            player.health = maxHealth + bonusMaxHealth;
            UpdateHealth();
            transform.position = Vector3.zero;
        }
        else
        {
            skillStats.deathParticles.SetActive(true);
            soundEffectSource.PlayOneShot(soundEffects.gameOver);
            hudObjects.death.SetActive(true);
            animator.SetTrigger("Death");
            // Removing the collider and rigidbody means nothing can strike or push the corpse.
            // dead then blocks Update, HitPlayer and ShieldBlock.
            if (GetComponent<Collider>() != null)
            {
                Destroy(GetComponent<Collider>());
            }
            if (GetComponent<Rigidbody>() != null)
            {
                Destroy(GetComponent<Rigidbody>());
            }
            dead = true;
        }
    }

    public override void TakeDamage(int dmg)
    {
        // Any damage restarts the regeneration countdown, so the shield only refills after
        // shieldRegenerationTime seconds without damage.
        if(skillStats.shieldRegenerationTime > 0)
        {
            skillStats.shieldTimer = 0;
        }
        // The shield absorbs damage first. For example, shield 10 and dmg 8 leave shield 2 and
        // pass 0. Shield 5 and dmg 8 pass 3, empty the shield and hide its visual. A 0 result
        // still goes through base.TakeDamage.
        if (skillStats.shieldAmount >= dmg)
        {
            skillStats.shieldAmount -= dmg;
            dmg = 0;
        }
        else if(skillStats.shieldAmount < dmg)
        {
            dmg -= skillStats.shieldAmount;
            skillStats.shieldAmount = 0;
            skillStats.shieldGameObject.SetActive(false);
        }
        base.TakeDamage(dmg);
        UpdateHealth();
    }

    /// <summary>
    /// Health is capped at maxHealth + bonusMaxHealth, so bonuses from armor raise the ceiling.
    /// </summary>
    public void GainHealth(int healthGained)
    {
        health += healthGained;
        if (health > maxHealth + bonusMaxHealth)
        {
            health = maxHealth + bonusMaxHealth;
        }
        UpdateHealth();
    }

    /// <summary>
    /// Spends the block and reuses the hit pushback. Unlike HitPlayer, it plays no hit sound and
    /// fires the "ShieldBlock" trigger instead of "Hit".
    /// </summary>
    public void ShieldBlock(Vector3 pos)
    {
        if (dead == true)
        {
            return;
        }
        shieldBlock = false;
        animator.SetTrigger("ShieldBlock");
        inputAllowed = true;
        EnableTrailRenderer(false);
        weaponColliderOn = false;
        transform.LookAt(new Vector3(pos.x, transform.position.y, pos.z));
        StartCoroutine(HitCoroutine());
    }

    /// <summary>
    /// Once the timer passes shieldRegenerationTime, the shield is set to regenShieldAmount on
    /// every frame until TakeDamage resets the timer. The shield refills fully rather than
    /// stacking.
    /// </summary>
    private void ShieldUpdate()
    {
        skillStats.shieldTimer += Time.deltaTime;
        if(skillStats.shieldTimer > skillStats.shieldRegenerationTime)
        {
            skillStats.shieldGameObject.SetActive(true);
            skillStats.shieldAmount = skillStats.regenShieldAmount;
        }
    }

    /// <summary>
    /// Runs only while an attack clip plays. attackTimer is 0 only on the first frame after Attack,
    /// which clears any combo from the previous swing. One click during a combo-allowed clip
    /// buffers the next attack. Past the swing window, input is restored, and a buffered combo
    /// starts the next Attack.
    /// </summary>
    private void AttackUpdate()
    {
        if (IsAttacking())
        {
            AttackValues a = CurrentAttackValue();
            if (attackTimer == 0)
            {
                comboAttack = false;
            }
            attackTimer += Time.deltaTime;
            if (a.comboAllowed && !comboAttack)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    comboAttack = true;
                }
            }
            // The lunge moves only inside its window and only if a linecast at half height toward
            // this frame's step hits no environment, so attacks do not push the player into walls.
            if(attackTimer > a.startDelayTimer && attackTimer < (a.startDelayTimer + a.translateTimer) && Physics.Linecast(transform.position + (Vector3.up * 0.5f), transform.position + (Vector3.up * 0.5f) + transform.TransformDirection(a.velocity * Time.deltaTime),environmentLayer) == false)
            {
                transform.Translate(a.velocity * Time.deltaTime);
            }
            if (attackTimer < a.startDelayTimer)
            {
                EnableTrailRenderer(false);
            }
            else if (attackTimer < a.swingTimer + a.startDelayTimer)
            {
                EnableTrailRenderer(true);
                weaponColliderOn = true;
            }

            else if (attackTimer > a.swingTimer + a.startDelayTimer)
            {
                Debug.Log(inputAllowed);
                if(inputAllowed == false)
                {
                    StopAttacking();
                }
                if (comboAttack && a.comboAllowed)
                {
                    Attack();
                }
            }
        }
    }

    /// <summary>
    /// Bow and magic staff have no branch, so they never show a trail.
    /// </summary>
    private void EnableTrailRenderer(bool b)
    {
        if(weapon == Weapons.Sword)
        {
            weaponGameObjects.swordTrailRenderer.enabled = b;
        }
        else if(weapon == Weapons.FlameSword)
        {
            weaponGameObjects.flameSwordTrail.enabled = b;
        }
        else if(weapon == Weapons.Hammer)
        {
            weaponGameObjects.hammerTrailRenderer.enabled = b;
        }
        else if(weapon == Weapons.SwordAndShield)
        {
            weaponGameObjects.swordShieldTrailRenderer.enabled = b;
        }
        else if (weapon == Weapons.Daggers)
        {
            weaponGameObjects.lHandDaggerTrail.enabled = b;
            weaponGameObjects.rHandDaggerTrail.enabled = b;
        }
    }

    public bool IsAttacking()
    {
        // A player being pushed back is never treated as attacking, even if the clip is still
        // playing.
        if(hit == true)
        {
            return false;
        }
        foreach (AttackValues a in attackList)
        {
            AnimatorStateInfo i = animator.GetCurrentAnimatorStateInfo(currentAnimationLayer);
            if (i.IsName(a.clipName))
            {
                return true;
            }
        }
        return false;
    }

    public void StopAttacking()
    {
        weaponColliderOn = false;
        inputAllowed = true;
        EnableTrailRenderer(false);
    }

    /// <summary>
    /// Returns the first entry whose clipName matches the current state, or null between attacks.
    /// </summary>
    private AttackValues CurrentAttackValue()
    {
        foreach (AttackValues a in attackList)
        {
            AnimatorStateInfo i = GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(currentAnimationLayer);
            if (i.IsName(a.clipName))
            {
                return a;
            }
        }
        return null;
    }

    /// <summary>
    /// Exact, case-sensitive match on clipName. A missing name logs an error and returns null, and
    /// HitUnit then cancels the hit.
    /// </summary>
    public AttackValues GetAttackValue(string s)
    {
        foreach(AttackValues a in attackList)
        {
            if(a.clipName == s)
            {
                return a;
            }
        }
        Debug.LogError("No Attack Value Exists With That Name");
        return null;
    }

    /// <summary>
    /// Resetting attackTimer to 0 lets AttackUpdate spot the first frame of the new swing. Clearing
    /// inputAllowed blocks movement and new clicks until the attack ends.
    /// </summary>
    public void Attack ()
    {
        animator.SetTrigger("Attack");
        attackTimer = 0;
        comboAttack = false;
        inputAllowed = false;
        StartCoroutine(AttackCoroutine());
    }

    /// <summary>
    /// After 0.1 s, if an attack clip has started, the player becomes visible and the clip's sound
    /// plays. If no attack clip is playing 0.3 s later, input is restored, so a trigger that never
    /// reaches an attack state cannot leave the player stuck.
    /// </summary>
    private IEnumerator AttackCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        if (IsAttacking())
        {
            SetInvisibility(false);
            soundEffectSource.PlayOneShot(CurrentAttackValue().soundeffect);
        }
        yield return new WaitForSeconds(0.3f);
        if (IsAttacking() == false)
        {
            StopAttacking();
        }
    }


    /// <summary>
    /// The clone is unparented, so copying the held arrow's world pose and lossyScale makes it
    /// appear exactly where the nocked arrow was. The held arrow hides for 0.3 s as if it had been
    /// loosed.
    /// </summary>
    public IEnumerator FireArrowCoroutine()
    {
        GameObject g = Instantiate(weaponGameObjects.arrow);
        g.AddComponent<ArrowScript>();
        g.transform.transform.position = weaponGameObjects.arrow.transform.position;
        g.transform.transform.rotation = weaponGameObjects.arrow.transform.rotation;
        g.transform.localScale = weaponGameObjects.arrow.transform.lossyScale;
        weaponGameObjects.arrow.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        weaponGameObjects.arrow.SetActive(true);
    }

    /// <summary>
    /// Spawns the bolt group at half height facing the player's direction. The children are then
    /// unparented so each bolt flies on its own; each already carries MagicStaffBolt from Start.
    /// </summary>
    public void MagicStaffCast()
    {
        GameObject g = Instantiate(weaponGameObjects.magicStaffBolts);
        g.SetActive(true);
        g.transform.position = transform.position + Vector3.up * 0.5f;
        g.transform.rotation = transform.rotation;
        foreach (Transform t in g.transform)
        {
            t.transform.parent = null;
        }
    }

    /// <summary>
    /// Keys give a world-space run direction, with W winning over S and D over A. The player is
    /// moved, turned toward the mouse, and the run direction is re-expressed relative to that
    /// facing for the VelX and VelZ blend parameters.
    /// </summary>
    private void MovementUpdate()
    {
        if (inputAllowed == false)
        {
            return;
        }
        bool animatorIsRunning = false;

        Vector3 mousePos = mouseDetector.MousePosition();
        runningDirection = Vector3.zero;
        if (Input.GetKey(moveForward))
        {
            runningDirection += Vector3.forward;
            animatorIsRunning = true;
        }
        else if (Input.GetKey(moveBack))
        {
            runningDirection += Vector3.back;
            animatorIsRunning = true;
        }
        if (Input.GetKey(moveRight))
        {
            runningDirection += Vector3.right;
            animatorIsRunning = true;
        }
        else if (Input.GetKey(moveLeft))
        {
            runningDirection += Vector3.left;
            animatorIsRunning = true;
        }
        animator.SetBool("IsRunning", animatorIsRunning);
        if (animatorIsRunning)
        {
            // Moving cancels any attack state, restoring input and turning off the trail and
            // collider.
            StopAttacking();
        }
        runningDirection = runningDirection.normalized;
        transform.Translate((runningDirection * (speed + bonusSpeed) * Time.deltaTime), Space.World);
        transform.LookAt(new Vector3(mousePos.x, transform.position.y, mousePos.z));
        // SignedAngle gives the facing relative to the run direction, positive clockwise seen from
        // above. The branch maps it to a 0..360 turn the other way. For example, running world
        // forward while facing world right gives +90, which becomes 270.
        float signedAngle = SignedAngle(new Vector3(runningDirection.x, 0, runningDirection.z), transform.forward);
        if (signedAngle < 0)
        {
            signedAngle *= -1;
        }
        else
        {
            signedAngle = 360 - signedAngle;
        }
        float floatFF = 0.01745329f * signedAngle;
        // With no key held, runningDirection stays zero, so the blend values ease back toward
        // idle.
        if(runningDirection.x != 0 || runningDirection.z != 0)
        {
            runningDirection = new Vector3(Mathf.Sin(floatFF), 0, Mathf.Cos(floatFF));
        }
        float smoothAmount = 0;
        float smoothAmount2 = 0;
        float totalSmooth = 0.05f;
        // The SmoothDamp velocities start at 0 on every call, and each frame moves part of the way
        // from last frame's value toward the new one.
        runningDirection = new Vector3(Mathf.SmoothDamp(previousRunningDirection.x, runningDirection.x, ref smoothAmount, totalSmooth), 0,
            Mathf.SmoothDamp(previousRunningDirection.z, runningDirection.z, ref smoothAmount2, totalSmooth));

        animator.SetFloat("VelX", runningDirection.x);
        animator.SetFloat("VelZ", runningDirection.z);
        previousRunningDirection = runningDirection;
    }


    private void BlinkUpdate()
    {
        // After a blink, all key tracking pauses for 0.5 s, so a third tap cannot chain another
        // blink straight away.
        if (blinkCooldownTimer > 0)
        {
            blinkCooldownTimer -= Time.deltaTime;
            return;
        }
        float blinkKeyPressMaxTimer = 0.2f;
        float blinkCooldown = 0.5f;
        if (blinkKeyPressTimer > 0)
        {
            blinkKeyPressTimer -= Time.deltaTime;
            // A blink needs the same key pressed again within 0.2 s of the first press. It only
            // fires the "Blink" trigger; the move itself happens in Blink, called from an
            // animation event.
            if (Input.GetKeyDown(moveBack) && lastKeyHitDirection == Vector3.back ||
                (Input.GetKeyDown(moveForward) && lastKeyHitDirection == Vector3.forward ||
                (Input.GetKeyDown(moveRight) && lastKeyHitDirection == Vector3.right ||
                (Input.GetKeyDown(moveLeft) && lastKeyHitDirection == Vector3.left))))
            {
                animator.SetTrigger("Blink");
                blinkCooldownTimer = blinkCooldown;
                return;
            }
        }
        // Any movement key press starts or restarts the double-tap window for its own direction.
        if (Input.GetKeyDown(moveBack))
        {
            lastKeyHitDirection = Vector3.back;
            blinkKeyPressTimer = blinkKeyPressMaxTimer;
        }
        else if (Input.GetKeyDown(moveForward))
        {
            lastKeyHitDirection = Vector3.forward;
            blinkKeyPressTimer = blinkKeyPressMaxTimer;
        }
        else if (Input.GetKeyDown(moveRight))
        {
            lastKeyHitDirection = Vector3.right;
            blinkKeyPressTimer = blinkKeyPressMaxTimer;
        }
        else if (Input.GetKeyDown(moveLeft))
        {
            lastKeyHitDirection = Vector3.left;
            blinkKeyPressTimer = blinkKeyPressMaxTimer;
        }
    }

    /// <summary>
    /// Teleports 2.5 units along lastKeyHitDirection, which is a world axis and not the facing. If
    /// the environment is hit on the way, the player lands 0.2 units short of the hit point; a wall
    /// 1.5 units away gives a 1.3 unit jump.
    /// </summary>
    public void Blink()
    {
        SetInvisibility(false);
        soundEffectSource.PlayOneShot(soundEffects.blink);
        float blinkDistance = 2.5f;
        FindObjectOfType<CameraFollow>().LerpTowardsTarget();
        Destroy(Instantiate(Resources.Load("BlinkParticles"), transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)), 5);
        RaycastHit rH;
        Vector3 blinkPos = transform.position + (lastKeyHitDirection * blinkDistance);
        if (Physics.Linecast(transform.position, blinkPos, out rH, environmentLayer) == true)
        {
            blinkPos = rH.point - lastKeyHitDirection*0.2f;
        }
        transform.position = blinkPos;
    }

    /// <summary>
    /// Unsigned angle between a and b, signed by the up component of their cross product. Forward
    /// to right gives +90, forward to left gives -90.
    /// </summary>
    private float SignedAngle(Vector3 a, Vector3 b)
    {
        return Vector3.Angle(a, b) * Mathf.Sign(Vector3.Cross(a, b).y);
    }

    /// <summary>
    /// Removes every armor ability component first. It destroys the holders that WizardRobes and
    /// DemonArmor created and takes back DeathArmor's health bonus. The old armor is then dropped
    /// at the player's feet and its bone pieces destroyed. The new pieces are moved from the
    /// picked-up object onto the bones before that object is destroyed, so they survive it.
    /// </summary>
    public void PickUpArmor(GameObject g)
    {
        SetInvisibility(false);
        if(animator.GetBool("Falling") == false)
        {
            soundEffectSource.PlayOneShot(soundEffects.equipmentPickup);
        }

        foreach (ArmorAbilityScript a in GetComponents<ArmorAbilityScript>())
        {
            if (a.GetType() == typeof(WizardRobes))
            {
                Destroy(a.GetComponent<WizardRobes>().wizardBallHolder);
            }
            if (a.GetType() == typeof(DemonArmor))
            {
                Destroy(a.GetComponent<DemonArmor>().demonHolder);
                Destroy(a.GetComponent<DemonArmor>().demonTargetCollider);
            }
            if (a.GetType() == typeof(DeathArmor))
            {
                bonusMaxHealth -= a.GetComponent<DeathArmor>().bonusHealth;
                UpdateHealth();
            }
            DestroyImmediate(a);
        }
        if (armor != null)
        {
            GameObject g2 = armor;
            g2.SetActive(true);
            g2.transform.position = transform.position;
            g2.transform.parent = null;
            g2.transform.eulerAngles = Vector3.zero;
            for (int i = armorGameObjects.Count - 1; i >= 0; i--)
            {
                Destroy(armorGameObjects[i]);
            }
            armorGameObjects.Clear();
        }
        // A hidden copy with keyCost 0 is kept as a child. It becomes the dropped pickup on the
        // next armor swap.
        armor = Instantiate(g);
        armor.SetActive(false);
        armor.transform.parent = transform;
        ArmorScript aS2 = armor.GetComponent<ArmorScript>();
        aS2.keyCost = 0;
        armorToolTip.toolTip = aS2.toolTip;
        ArmorScript aS = g.GetComponent<ArmorScript>();
        //Change icon here
        hudObjects.armorSprite.spriteName = aS.spriteName;
        if (aS.headArmor != null)
        {
            aS.headArmor.transform.parent = playerBones.head.transform;
            aS.headArmor.transform.localEulerAngles = Vector3.zero;
            aS.headArmor.transform.localPosition = Vector3.zero;
            armorGameObjects.Add(aS.headArmor);
        }
        if (aS.chestArmor != null)
        {
            aS.chestArmor.transform.parent = playerBones.chest.transform;
            aS.chestArmor.transform.localEulerAngles = Vector3.zero;
            aS.chestArmor.transform.localPosition = Vector3.zero;
            armorGameObjects.Add(aS.chestArmor);
        }
        if (aS.rightHandArmor != null)
        {
            aS.rightHandArmor.transform.parent = playerBones.rightHand.transform;
            aS.rightHandArmor.transform.localEulerAngles = Vector3.zero;
            aS.rightHandArmor.transform.localPosition = Vector3.zero;
            armorGameObjects.Add(aS.rightHandArmor);
        }
        if (aS.leftHandArmor != null)
        {
            aS.leftHandArmor.transform.parent = playerBones.leftHand.transform;
            aS.leftHandArmor.transform.localEulerAngles = Vector3.zero;
            aS.leftHandArmor.transform.localPosition = Vector3.zero;
            armorGameObjects.Add(aS.leftHandArmor);
        }
        if (aS.leftFootArmor != null)
        {
            aS.leftFootArmor.transform.parent = playerBones.leftFoot.transform;
            aS.leftFootArmor.transform.localEulerAngles = Vector3.zero;
            aS.leftFootArmor.transform.localPosition = Vector3.zero;
            armorGameObjects.Add(aS.leftFootArmor);
        }
        if (aS.rightFootArmor != null)
        {
            aS.rightFootArmor.transform.parent = playerBones.rightFoot.transform;
            aS.rightFootArmor.transform.localEulerAngles = Vector3.zero;
            aS.rightFootArmor.transform.localPosition = Vector3.zero;
            armorGameObjects.Add(aS.rightFootArmor);
        }
        //Do skill update for armor percent change
        foreach (Skill s in skillTree.GetComponentsInChildren<Skill>())
        {
            if (s.percentUpdate == true)
            {
                s.RefreshSkill();
            }
        }

        //If the armor has special ability then add script

        if (g.GetComponent<ArmorAbilityScript>() != null)
        {
            // A fresh component of the same ability type is added to the player, so it starts with
            // its default field values rather than those of the pickup.
            gameObject.AddComponent(g.GetComponent<ArmorAbilityScript>().GetType());
        }
        DestroyImmediate(g);

        playerMats.Clear();
        playerMatColors.Clear();
        playerMatOutlineColor.Clear();
        for(int i = 0; i < playerMatColors.Count; i++)
        {
            playerMats[i].color = playerMatColors[i];
        }
        // The material lists are rebuilt from the renderers now present, including the new armor
        // pieces, so invisibility fades and restores them too.
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            for (int i = 0; i < r.materials.Length; i++)
            {
                Material m2 = new Material(r.materials[i]);
                if (m2.HasProperty("_Color"))
                {
                    r.materials[i] = m2;
                    playerMats.Add(r.materials[i]);
                    playerMatColors.Add(m2.color);
                    if (m2.HasProperty("_OutlineColor"))
                    {
                        playerMatOutlineColor.Add(m2.GetColor("_OutlineColor"));
                    }
                    else
                    {
                        playerMatOutlineColor.Add(Color.white);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Every animator layer is zeroed and only the weapon's layer gets weight 1. Sword and
    /// FlameSword share layer 0; the other weapons each have their own layer. The HUD icon name is
    /// the enum's text.
    /// </summary>
    public void PickUpWeapon(Weapons w)
    {
        shieldBlock = false;
        weaponGameObjects.HideAll();
        weapon = w;
        for (int i = 0; i < animator.layerCount; i++)
        {
            animator.SetLayerWeight(i, 0);
        }
        switch (weapon)
        {
            case Weapons.Sword:
                weaponGameObjects.sword.SetActive(true);
                currentAnimationLayer = 0;
                break;
            case Weapons.FlameSword:
                weaponGameObjects.flameSword.SetActive(true);
                currentAnimationLayer = 0;
                break;
            case Weapons.Bow:
                weaponGameObjects.bow.SetActive(true);
                currentAnimationLayer = 1;
                break;
            case Weapons.Hammer:
                weaponGameObjects.hammer.SetActive(true);
                currentAnimationLayer = 2;
                break;
            case Weapons.SwordAndShield:
                weaponGameObjects.shield.SetActive(true);
                weaponGameObjects.oneHandedSword.SetActive(true);
                currentAnimationLayer = 3;
                break;
            case Weapons.Daggers:
                weaponGameObjects.lHandDagger.SetActive(true);
                weaponGameObjects.rHandDagger.SetActive(true);
                currentAnimationLayer = 4;
                break;
            case Weapons.MagicStaff:
                weaponGameObjects.magicStaff.SetActive(true);
                currentAnimationLayer = 5;
                break;
        }
        animator.SetLayerWeight(currentAnimationLayer, 1);
        hudObjects.weaponSprite.spriteName = weapon.ToString();
        EnableTrailRenderer(false);
    }



    /// <summary>
    /// The pickup sets the base damage from weaponDamage and then equips its weaponType through the
    /// enum overload. The old pickup is dropped and a hidden copy with keyCost 0 is kept, as with
    /// armor.
    /// </summary>
    public void PickUpWeapon(GameObject g)
    {
        if (animator.GetBool("Falling") == false)
        {
            soundEffectSource.PlayOneShot(soundEffects.equipmentPickup);
        }

        if (weaponPickup != null)
        {
            GameObject g2 = weaponPickup;
            g2.SetActive(true);
            g2.transform.position = transform.position;
            g2.transform.parent = null;
            g2.transform.eulerAngles = Vector3.zero;
        }
        weaponPickup = Instantiate(g);
        weaponPickup.SetActive(false);
        weaponPickup.transform.parent = transform;
        damage = weaponPickup.GetComponent<WeaponPickUp>().weaponDamage;
        WeaponPickUp w2 = weaponPickup.GetComponent<WeaponPickUp>();
        w2.keyCost = 0;
        weaponToolTip.toolTip = w2.toolTip;

        PickUpWeapon(g.GetComponent<WeaponPickUp>().weaponType);

        foreach(Skill s in skillTree.GetComponentsInChildren<Skill>())
        {
            if(s.percentUpdate == true)
            {
                s.RefreshSkill();
            }
        }
        DestroyImmediate(g);
    }

    public void PickUpSpell(GameObject g)
    {
        if (animator.GetBool("Falling") == false)
        {
            soundEffectSource.PlayOneShot(soundEffects.equipmentPickup);
        }

        // All existing spell components go before the new one is added, so only one spell script
        // is active at a time.
        foreach (SpellScript s in GetComponents<SpellScript>())
        {
            DestroyImmediate(s);
        }
        if (spellPickUp != null)
        {
            GameObject g2 = spellPickUp;
            g2.SetActive(true);
            g2.transform.position = transform.position;
            g2.transform.parent = null;
            g2.transform.eulerAngles = Vector3.zero;
        }
        spellPickUp = Instantiate(g);
        spellPickUp.transform.parent = transform;
        spellPickUp.SetActive(false);
        SpellPickUp a = spellPickUp.GetComponent<SpellPickUp>();
        a.keyCost = 0;
        magicToolTip.toolTip = a.toolTip;
        //new script based on type
        switch (a.spellType)
        {
            case Spells.BurningHands:
                gameObject.AddComponent<BurningHands>();
                break;
            case Spells.FireBall:
                gameObject.AddComponent<FireBall>();
                break;
            case Spells.IceExplosion:
                gameObject.AddComponent<IceExplosion>();
                break;
            case Spells.Rage:
                gameObject.AddComponent<Rage>();
                break;
        }
        DestroyImmediate(g);
    }

    /// <summary>
    /// Caps health and then scales the bar. For example, width 200, maxHealth 100, bonus 25 and
    /// health 50 give 50 * 200 / 125 = 80.
    /// </summary>
    public void UpdateHealth()
    {
        if(health > maxHealth + bonusMaxHealth)
        {
            health = maxHealth + bonusMaxHealth;
        }
        hudObjects.healthBarSprite.width = Mathf.RoundToInt(health * (hudObjects.healthBarMaxWidth / (maxHealth+bonusMaxHealth)));
    }

    public void UpdateXP()
    {
        //XP should never be greater than or equal to max so no checks
        hudObjects.XPBarSprite.width = Mathf.RoundToInt((XP + 0f) * hudObjects.XPBarWidth / maxXP);
    }

    /// <summary>
    /// Overflow carries into the next level. With maxXP 100, XP 90 plus 20 leaves 10 after the
    /// level-up, and maxXP grows to 125.
    /// </summary>
    public void GainXP(int xpGained)
    {
        XP += xpGained;
        if(XP >= maxXP)
        {
            XP -= maxXP;
            LevelUp();
        }
        UpdateXP();
    }

    public void LevelUp()
    {
        // The particles are parented to the player half a unit up, so they follow the player until
        // they are destroyed after 5 seconds.
        soundEffectSource.PlayOneShot(skillStats.levelUpSound);
        GameObject g = Instantiate(skillStats.levelUpParticles);
        g.transform.parent = transform;
        g.transform.localPosition = new Vector3(0,0.5f,0);
        g.SetActive(true);
        Destroy(g,5);
        maxXP = Mathf.RoundToInt(maxXP*XPLevelBumpPercent);
        level++;
        hudObjects.skillPoints++;
    }


    /// <summary>
    /// Ignored while the potion menu is open, so only one side panel shows at a time. Opening the
    /// tree pauses the game, and closing it resumes. The sprite slides to x = 30 when open and to
    /// minus its own width when closed.
    /// </summary>
    public void SkillTreeButtonClicked()
    {
        if (hudObjects.potionMenuCollapsed == false)
        {
            return;
        }

        if (hudObjects.skillTreeCollapsed == true)
        {
            Time.timeScale = 0;
            hudObjects.skillTreeGameObject.SetActive(true);
            hudObjects.skillTreeCollapsed = false;
            hudObjects.skillTreeSprite.transform.localPosition = new Vector3(30, hudObjects.skillTreeSprite.transform.localPosition.y, hudObjects.skillTreeSprite.transform.localPosition.z);
        }
        else
        {
            Time.timeScale = 1;
            hudObjects.skillTreeGameObject.SetActive(false);
            hudObjects.skillTreeCollapsed = true;
            hudObjects.skillTreeSprite.transform.localPosition = new Vector3(-hudObjects.skillTreeSprite.width, hudObjects.skillTreeSprite.transform.localPosition.y, hudObjects.skillTreeSprite.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Ignored while the skill tree is open. Unlike the tree, it leaves timeScale unchanged, so the
    /// game keeps running.
    /// </summary>
    public void PotionMenuButtonClicked()
    {
        if (hudObjects.skillTreeCollapsed == false)
        {
            return;
        }
        if (hudObjects.potionMenuCollapsed == true)
        {
            hudObjects.potionGameObject.SetActive(true);
            hudObjects.potionMenuCollapsed = false;
            hudObjects.potionMenuSprite.transform.localPosition = new Vector3(30, hudObjects.potionMenuSprite.transform.localPosition.y, hudObjects.potionMenuSprite.transform.localPosition.z);
        }
        else
        {
            hudObjects.potionGameObject.SetActive(false);
            hudObjects.potionMenuCollapsed = true;
            hudObjects.potionMenuSprite.transform.localPosition = new Vector3(-hudObjects.potionMenuSprite.width, hudObjects.potionMenuSprite.transform.localPosition.y, hudObjects.potionMenuSprite.transform.localPosition.z);
        }
    }

    public void SkillPointsUpdate()
    {
        if (hudObjects.skillPoints > 0)
        {
            hudObjects.skillNumberLabel.gameObject.SetActive(true);
            hudObjects.skillNumberLabel.text = hudObjects.skillPoints.ToString();
        }
        else
        {
            hudObjects.skillNumberLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Negative amounts spend keys; the count never drops below 0 and the label is always
    /// refreshed.
    /// </summary>
    public void AddKeys(int i)
    {
        keys += i;
        if(keys < 0)
        {
            keys = 0;
        }
        hudObjects.keyLabel.text = keys.ToString();
    }

    /// <summary>
    /// Casting a spell breaks invisibility, fires the multicast missiles and starts any cast damage
    /// boost.
    /// </summary>
    public void CastSpellProcs()
    {
        SetInvisibility(false);
        MultiCast();
        CastDamageBoost();
    }

    private void MultiCast()
    {
        if (skillStats.magicMissileAmount <= 0)
        {
            return;
        }
        // Missiles fan evenly across magicMissileAngle. For example, angle 60 and amount 3 give a
        // spacing of 30 and turns of -30, 0 and 30. A single missile gets spacing 0 and is turned
        // by -magicMissileAngle/2.
        float angleDist = 0;
        if(skillStats.magicMissileAmount>1)
        {angleDist = (skillStats.magicMissileAngle / (skillStats.magicMissileAmount - 1f));}
        for(int i = 0; i < skillStats.magicMissileAmount; i++)
        {
            GameObject g = Instantiate(skillStats.multiCastBolt);
            g.transform.position = transform.position+Vector3.up*0.5f;
            g.transform.rotation = transform.rotation;
            g.transform.Rotate(new Vector3(0, (-skillStats.magicMissileAngle/2f)+(i*angleDist), 0));
            g.GetComponent<MultiCastBolt>().damage = skillStats.magicMissileDamage;
            g.SetActive(true);
        }
    }

    private void CastDamageBoost()
    {
        if (skillStats.spellCastDamageBonusSeconds != 0)
        {
            // The boost is based only on base damage. For example, damage 10 at
            // spellCastDamageBonus 0.5 adds 5 for the given seconds.
            StartCoroutine(DamageBoost(Mathf.RoundToInt(damage * skillStats.spellCastDamageBonus), skillStats.spellCastDamageBonusSeconds));
        }
    }

    /// <summary>
    /// Adds the speed and later subtracts the same amount, so overlapping boosts stack and unwind
    /// independently. The trail turns off when the first one ends.
    /// </summary>
    private IEnumerator SpeedBoost(float spd, float seconds)
    {
        skillStats.speedTrail.SetActive(true);
        speed += spd;
        yield return new WaitForSeconds(seconds);
        speed -= spd;
        skillStats.speedTrail.SetActive(false);
    }

    /// <summary>
    /// Same add-then-subtract pattern as SpeedBoost, applied to bonusDamage.
    /// </summary>
    private IEnumerator DamageBoost(int dmg, float seconds)
    {
        bonusDamage += dmg;
        yield return new WaitForSeconds(seconds);
        bonusDamage -= dmg;
    }

    public void GoFirstPerson()
    {
        // One movement pass runs before firstPerson is set, since Update stops calling
        // MovementUpdate once the flag is on.
        MovementUpdate();
        firstPerson = true;
        Camera.main.GetComponent<CameraFollow>().FirstPerson();
        transform.eulerAngles = Vector3.zero;
    }

    public void CancelFirstPerson()
    {
        StartCoroutine(CancelFirstPersonCoroutine());
    }

    /// <summary>
    /// Control returns 5 seconds after the camera starts leaving first person. Only then is the
    /// camera unparented and told to follow again.
    /// </summary>
    private IEnumerator CancelFirstPersonCoroutine()
    {
        Camera.main.GetComponent<CameraFollow>().CancelFirstPerson();
        yield return new WaitForSeconds(5);
        firstPerson = false;
        Camera.main.transform.parent = null;
        Camera.main.GetComponent<CameraFollow>().follow = true;
    }

    public void StartDangerMeter()
    {
        StartCoroutine("DangerMeterCoroutine");
    }

    /// <summary>
    /// Gathers roughly one second of frame time, adds it to the meter, and restarts itself until
    /// the meter reaches dangerMeterTime, which clamps it. With the default 60 that is about 60
    /// restarts, and each addition may trigger a wave.
    /// </summary>
    public IEnumerator DangerMeterCoroutine()
    {
        float totalTimePased = 0;
        float dangerMeterInterval = 1f;
        float dangerMeterTimer = dangerMeterInterval;
        while (dangerMeterTimer > 0)
        {
            totalTimePased += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            dangerMeterTimer -= Time.deltaTime;
        }
        dangerMeter += totalTimePased;
        if (dangerMeter < dangerMeterTime)
        {
            StartCoroutine("DangerMeterCoroutine");
        }
        else
        {
            dangerMeter = dangerMeterTime;
        }
    }

    /// <summary>
    /// The bar height scales with the meter. For example, height 200 at 30 of 60 seconds gives 100.
    /// Each quarter spawns a larger, faster wave: 2, 4, 6 then 8 knights with attackSpeed 0.5 to
    /// 0.9. dangerLevel gates each wave so it fires once, and at most one wave can fire per update.
    /// </summary>
    public void UpdateDangerMeter()
    {
        float rawHeight = ((dangerMeter + 0f) * hudObjects.dangerMeterHeight / dangerMeterTime);
        hudObjects.dangerMeterSprite.height = Mathf.RoundToInt(rawHeight);
        float timeBetweenKnightBumps = dangerMeterTime / 4;
        if(_dangerMeter >= timeBetweenKnightBumps && dangerLevel == 0)
        {
            SpawnKnights(2,0.5f);
        }
        else if(_dangerMeter >= timeBetweenKnightBumps * 2 && dangerLevel == 1)
        {
            SpawnKnights(4,0.7f);
        }
        else if (_dangerMeter >= timeBetweenKnightBumps * 3 && dangerLevel == 2)
        {
            SpawnKnights(6,0.8f);
        }
        else if (_dangerMeter >= timeBetweenKnightBumps * 4 && dangerLevel == 3)
        {
            SpawnKnights(8,0.9f);
        }
    }

    /// <summary>
    /// Places knights evenly on a ring of radius 3 around the player. The first knight sits one
    /// spacing step round, so 4 knights stand at 90, 180, 270 and 360 degrees. A wall on the way
    /// pulls a spawn point 0.5 units back from the hit point, casting at half height and spawning
    /// at ground level.
    /// </summary>
    public void SpawnKnights(int amount, float attackSpeed)
    {
        dangerLevel ++;
        GameObject holder = new GameObject("KnightSpawner");
        float angleDist = 360f/amount;
        for(int i = 0; i < amount; i++)
        {
            holder.transform.eulerAngles = new Vector3(0, holder.transform.eulerAngles.y+angleDist, 0);
            Vector3 spawnPoint = transform.position + holder.transform.forward*3;
            RaycastHit rH;
            if (Physics.Linecast(transform.position + Vector3.up * 0.5f, spawnPoint + Vector3.up * 0.5f, out rH, environmentLayer) == true)
            {
                spawnPoint = (rH.point - holder.transform.forward * 0.5f) - Vector3.up*0.5f;
            }
            GameObject g = (GameObject)Instantiate(knight, spawnPoint, Quaternion.Euler(Vector3.zero));
            g.GetComponent<GoodKnight>().attackSpeed = attackSpeed;
        }
    }

    /// <summary>
    /// Turning invisibility on starts a gradual fade. Turning it off restores each material's saved
    /// color and outline at once, using the parallel lists, and resets RogueArmor's timer when that
    /// armor is worn.
    /// </summary>
    public void SetInvisibility(bool b)
    {
        invisible = b;
        if (b)
        {
            StartCoroutine(GoInisibleCoroutine());
        }
        else
        {
            for (int i = 0; i < playerMats.Count; i++)
            {
                playerMats[i].color = playerMatColors[i];
                playerMats[i].SetColor("_OutlineColor", playerMatOutlineColor[i]);
            }
            if(GetComponent<RogueArmor>() != null)
            {
                GetComponent<RogueArmor>().notHitTimer = 0;
            }
            
        }
    }

    /// <summary>
    /// For up to 5 seconds, each frame moves every material's color toward black and its outline
    /// toward white by deltaTime of the remaining gap. The fade stops early as soon as invisible is
    /// cleared.
    /// </summary>
    private IEnumerator GoInisibleCoroutine()
    {
        float changeColorSpeed = 1;
        float timer = 5;
        while (timer > 0 && invisible == true)
        {
            timer -= Time.deltaTime;
            foreach (Material m in playerMats)
            {
                m.color = Color.Lerp(m.color, Color.black, Time.deltaTime * changeColorSpeed);
                m.SetColor("_OutlineColor", Color.Lerp(m.GetColor("_OutlineColor"), Color.white, Time.deltaTime * changeColorSpeed));
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Toggles the pause menu. Opening it sets timeScale to 0, which makes Update return before any
    /// input except the Escape check at its top.
    /// </summary>
    public void MenuButton()
    {
        if(hudObjects.menuUp == true)
        {
            Time.timeScale = 1;
            hudObjects.menu.SetActive(false);
            hudObjects.menuUp = false;
        }
        else
        {
            Time.timeScale = 0;
            hudObjects.menu.SetActive(true);
            hudObjects.menuUp = true;
        }
    }

    public void Restart()
    {
        FindObjectOfType<DungeonGen>().Restart();
    }

    public override void OnTriggerEnter(Collider collider)
    {

    }
}
