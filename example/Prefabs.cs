/*
 * Builds every template object and resource that the game scripts load, all inside one
 * Host.BuildAssets callback, and keeps the templates in static fields and lists for scenes and the
 * player to use. Resources registers standalone effects, sounds and UI pieces under load paths.
 * Items, Enemies and World fill the item lists, the enemy list, the dragon and the level pieces.
 * Player is built last because it reads weapons[0], armors[0], spells[0] and enemies[3], and the
 * result is registered under both "Player" and "TutorialPlayer". Each template is a root object
 * made of placeholder meshes, colliders and the game's components with fixed values.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The prefabs and Resources the scripts load, built as blank placeholders carrying the game's
/// own components with plain values. They stand in for the engine's prefab files.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Single templates, filled in while Create runs.
    /// </summary>
    public static GameObject player, tile, wall, door, wallLight, trapDoor, dragon, cloakedFigure;
    /// <summary>
    /// Template lists. The first entry of weapons, armors and spells is the starting item, and
    /// enemies holds seven units with the knight at index 3.
    /// </summary>
    public static List<GameObject> enemies, chests, weapons, armors, spells;

    public static void Create()
    {
        // Every prefab is made inside the host's asset-building callback rather than directly.
        Host.BuildAssets(() =>
        {
            Resources();
            Items();
            Enemies();
            World();
            // Player must come after Items and Enemies, because it indexes the lists they fill.
            player = Player();
            UnityEngine.Resources.Register("Player", player);
            // Both paths return the same template.
            UnityEngine.Resources.Register("TutorialPlayer", player);
        });
    }

    /// <summary>
    /// Templates are root objects with no parent, placed at the origin.
    /// </summary>
    static GameObject Asset(string name) => Obj(name);

    /// <summary>
    /// Particles start at speed 1; count caps the live particles and lifetime sets how long each
    /// one lasts.
    /// </summary>
    static GameObject WithParticles(string name, int count = 10, float lifetime = 2)
    {
        var g = Asset(name);
        Particles(g, count, 1, lifetime);
        return g;
    }

    static void Resources()
    {
        // Registers an object under a Resources path that the scripts load from.
        void R(string path, Object o) => UnityEngine.Resources.Register(path, o);

        // The XP and health effects get 5-second particle lifetimes and their own scripts.
        var xp = WithParticles("XPParticles", 10, 5);
        Add<XPParticles>(xp);
        R("XPParticles", xp);
        var health = WithParticles("HealthParticles", 10, 5);
        Add<HealthParticles>(health);
        R("HealthParticles", health);
        // These four one-off effects destroy themselves after 2 seconds; only RageParticles is
        // placed under the SpellParticles folder.
        foreach (var n in new[] { "Blood", "LargeUnitBlood", "BlinkParticles", "RageParticles" })
        {
            var g = WithParticles(n);
            Add<SelfDestruct>(g, s => s.timer = 2);
            R(n == "RageParticles" ? "SpellParticles/RageParticles" : n, g);
        }

        var keyAmount = Asset("KeyAmount");
        // The key count label has two text meshes, front and back, and both are handed to
        // KeyLabel.
        var front = Add<TextMesh>(Obj("Front", keyAmount));
        var back = Add<TextMesh>(Obj("Back", keyAmount));
        Add<KeyLabel>(keyAmount, k => k.textMesh = new[] { front, back });
        Add<AlwaysFaceCamera>(keyAmount);
        R("KeyAmount", keyAmount);

        var toolTip = Asset("ToolTip");
        Add<UISprite>(toolTip);
        // The tooltip's label child is given to ToolTipScript so the script can set its text.
        var tipLabel = Label(toolTip, "Label");
        Add<ToolTipScript>(toolTip, t => t.label = tipLabel);
        R("ToolTip", toolTip);

        var pointer = Asset("Pointer");
        Add<UISprite>(pointer, s => s.spriteName = "Pointer");
        R("Pointer", pointer);

        var message = Asset("Message");
        Add<UISprite>(message);
        Label(message, "Text");
        R("Message", message);

        var stageText = Asset("StageText");
        Add<UILabel>(stageText);
        // The stage text carries a 0.2-second position tween.
        Add<TweenPosition>(stageText, t => t.duration = 0.2f);
        R("StageText", stageText);

        var burning = WithParticles("BurningHandsPart");
        // The burning hands effect carries a light on a child object.
        Add<Light>(Obj("Light", burning));
        R("SpellParticles/BurningHandsPart", burning);
        var fireBall = Asset("FireBall");
        Mesh(fireBall);
        // The fireball is a bolt that does not hit the player, with damage 40 and speed 8; it
        // removes itself after 5 seconds.
        Add<Bolt>(fireBall, b => { b.damage = 40; b.speed = 8; b.hitPlayer = false; });
        Add<SelfDestruct>(fireBall, s => s.timer = 5);
        R("SpellParticles/FireBall", fireBall);
        var fireBallParticles = WithParticles("FireBallParticles");
        Add<SelfDestruct>(fireBallParticles, s => s.timer = 1);
        R("SpellParticles/FireBallParticles", fireBallParticles);
        R("SpellParticles/IceFogNova", WithParticles("IceFogNova"));
        R("SpellSounds/flames", Clip("flames", 1));

        var demon = Asset("Demon");
        Mesh(demon);
        R("ArmorAbility/Demon", demon);
        var demonArrow = Asset("DemonArrow");
        Mesh(demonArrow);
        Add<SelfDestruct>(demonArrow, s => s.timer = 3);
        R("ArmorAbility/DemonArrow", demonArrow);
        var magicBall = Asset("MagicBall");
        Mesh(magicBall);
        // The magic ball's sphere has a radius of 0.3 and is a trigger, so it reports overlaps
        // without blocking.
        Add<SphereCollider>(magicBall, s => { s.isTrigger = true; s.radius = 0.3f; });
        R("ArmorAbility/MagicBall", magicBall);
        R("ArmorAbility/WizardBallExplosion", WithParticles("WizardBallExplosion"));
        // Each armor ability sound is a half-second clip.
        foreach (var n in new[] { "demonSpawn", "demonAttack", "MagicBallOut", "MagicBallExplode" })
            R("ArmorAbility/" + n, Clip(n, 0.5f));
    }

    static GameObject Pickup(string name)
    {
        var g = Asset(name);
        // All pickups share a 1 by 1 by 1 trigger box centred at half height, so its bottom face
        // rests on the object's origin.
        Box(g, new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), true);
        return g;
    }

    static GameObject Weapon(string name, PlayerScript.Weapons type, int damage, int cost)
    {
        var g = Pickup(name);
        // The visible model is a child raised 0.3 units, and its GameObject is handed to the
        // pickup script.
        var model = Obj("Model", g, new Vector3(0, 0.3f, 0));
        Mesh(model);
        // The name is also used as the tooltip; keyCost is the price in keys.
        Add<WeaponPickUp>(g, w => { w.weaponGameObject = model; w.weaponType = type; w.weaponDamage = damage; w.keyCost = cost; w.toolTip = name; });
        return g;
    }

    static GameObject Armor(string name, int cost, System.Type ability)
    {
        var g = Pickup(name);
        var pieces = new List<GameObject>();
        // The order of this array fixes the indices of the pieces list used below, from 0 for the
        // head to 5 for the left foot.
        foreach (var piece in new[] { "Head", "Chest", "RightHand", "LeftHand", "RightFoot", "LeftFoot" })
        {
            // Each piece is named after the armor plus the body part, for example DemonArmorHead.
            var p = Obj(name + piece, g, new Vector3(0, 0.5f, 0));
            Mesh(p);
            pieces.Add(p);
        }
        Add<ArmorScript>(g, a =>
        {
            a.keyCost = cost;
            a.toolTip = name;
            a.spriteName = name;
            a.headArmor = pieces[0];
            a.chestArmor = pieces[1];
            a.rightHandArmor = pieces[2];
            a.leftHandArmor = pieces[3];
            a.rightFootArmor = pieces[4];
            a.leftFootArmor = pieces[5];
        });
        // The ability component is added by type; ClothArmor passes null and gets none.
        if (ability != null) g.AddComponent(ability);
        return g;
    }

    static GameObject Spell(string name, PlayerScript.Spells type, int cost)
    {
        var g = Pickup(name);
        var model = Obj("Model", g, new Vector3(0, 0.3f, 0));
        Mesh(model);
        // Built the same way as a weapon pickup, but it carries a spell type instead.
        Add<SpellPickUp>(g, s => { s.spellGameObject = model; s.spellType = type; s.keyCost = cost; s.toolTip = name; });
        return g;
    }

    static void Items()
    {
        // Index 0 of each list is the starting item that the player is given.
        weapons = new List<GameObject>
        {
            Weapon("Sword", PlayerScript.Weapons.Sword, 10, 0),
            Weapon("FlameSword", PlayerScript.Weapons.FlameSword, 18, 3),
            Weapon("Hammer", PlayerScript.Weapons.Hammer, 25, 3),
            Weapon("SwordAndShield", PlayerScript.Weapons.SwordAndShield, 12, 2),
            Weapon("Daggers", PlayerScript.Weapons.Daggers, 8, 2),
            Weapon("Bow", PlayerScript.Weapons.Bow, 12, 2),
            Weapon("MagicStaff", PlayerScript.Weapons.MagicStaff, 12, 2),
        };
        armors = new List<GameObject>
        {
            Armor("ClothArmor", 0, null),
            Armor("DemonArmor", 3, typeof(DemonArmor)),
            Armor("DeathArmor", 3, typeof(DeathArmor)),
            Armor("RogueArmor", 3, typeof(RogueArmor)),
            Armor("WizardRobes", 3, typeof(WizardRobes)),
        };
        spells = new List<GameObject>
        {
            Spell("BurningHands", PlayerScript.Spells.BurningHands, 0),
            Spell("FireBall", PlayerScript.Spells.FireBall, 2),
            Spell("IceExplosion", PlayerScript.Spells.IceExplosion, 2),
            Spell("Rage", PlayerScript.Spells.Rage, 2),
        };
        // Chest loot is every item except the starting ones: 6 weapons, 4 armors and 3 spells, 13
        // in all. GetRange(1, Count - 1) needs each list to hold at least one item.
        var all = new List<GameObject>();
        all.AddRange(weapons.GetRange(1, weapons.Count - 1));
        all.AddRange(armors.GetRange(1, armors.Count - 1));
        all.AddRange(spells.GetRange(1, spells.Count - 1));

        // Both chests share this controller: Closed loops until the Open trigger fires, and Open
        // has no transition back.
        var chestController = Controller(Layer("Base", 1, new[] { State("Closed", 1, true), State("Open", 0.5f) }, On("Closed", "Open", "Open")));
        var chest = Asset("Chest");
        Mesh(Obj("Model", chest));
        // The trigger footprint is 1.6 by 1.6, wider than a pickup's.
        Box(chest, new Vector3(0, 0.5f, 0), new Vector3(1.6f, 1, 1.6f), true);
        Animator(chest, chestController);
        // The chest gets its own copy of the loot list.
        Add<ChestScript>(chest, c => { c.itemsList = new List<GameObject>(all); c.sound = Clip("chestOpen"); });
        Add<PointToLocation>(chest);
        var bubble = Asset("BubbleChest");
        Mesh(Obj("Model", bubble));
        Box(bubble, new Vector3(0, 0.5f, 0), new Vector3(1.6f, 1, 1.6f), true);
        Animator(bubble, chestController);
        // The bubble chest gives 50 XP and 30 health and costs one key.
        Add<BubbleChest>(bubble, b => { b.XP = 50; b.health = 30; b.keyCost = 1; b.sound = Clip("bubbleOpen"); });
        Add<PointToLocation>(bubble);
        chests = new List<GameObject> { chest, bubble };
    }

    /// <summary>The common parts of a unit: model with an animator, ice block, body and rigidbody.</summary>
    static T Unit<T>(string name, RuntimeAnimatorController controller, int challenge, int health, int damage, float speed) where T : Unit
    {
        // Every unit is a root object with a Model child that carries the mesh and Animator.
        var g = Asset(name);
        var model = Obj("Model", g);
        Mesh(model);
        Animator(model, controller);
        // The ice block starts hidden.
        var ice = Obj("IceBlock", g, null, false);
        Mesh(ice);
        // The body box is 0.6 wide and 1 tall, centred at half height so it stands on the origin;
        // it is solid, not a trigger.
        Box(g, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f));
        Add<Rigidbody>(g);
        // Returns the unit component rather than the GameObject, so callers can set the fields of
        // their own type; every unit starts with 20 XP.
        return Add<T>(g, u =>
        {
            u.model = model; u.iceBlock = ice; u.challengePoints = challenge;
            u.maxHealth = health; u.damage = damage; u.speed = speed; u.XP = 20;
        });
    }

    static GameObject Child(GameObject parent, string name, bool active = false, bool mesh = true)
    {
        // Children made here start inactive unless asked otherwise, and get a mesh by default.
        var g = Obj(name, parent, null, active);
        if (mesh) Mesh(g);
        return g;
    }

    static void Enemies()
    {
        // The unit arguments are challenge points, health, damage and speed, in that order; the
        // skeleton has 1, 30, 5 and 1.5.
        var skeleton = Unit<Skeleton>("Skeleton", UnitController(State("Attack", 0.5f)), 1, 30, 5, 1.5f);
        skeleton.attackDistance = 0.8f;

        var spider = Unit<Spider>("Spider", UnitController(State("Shoot", 0.3f)), 2, 30, 5, 1);
        spider.poisonShot = Child(spider.gameObject, "PoisonShot");
        spider.webBolt = Child(spider.gameObject, "WebBolt");
        spider.web = Child(spider.gameObject, "Web");
        // The web gets a flat trigger box, 1.5 by 0.5 by 1.5.
        Box(spider.web, Vector3.zero, new Vector3(1.5f, 0.5f, 1.5f), true);
        spider.poisonSpeed = 4;
        spider.webSpeed = 4;
        spider.webSlowPercent = 0.5f;

        // The wizard's controller adds Shoot and Spotted actions, each entered from Idle by its
        // own trigger.
        var wizard = Unit<Wizard>("Wizard", UnitController(State("Shoot", 0.3f), State("Spotted", 0.3f)), 2, 30, 5, 1);
        wizard.magicParticles = Child(wizard.gameObject, "MagicParticles");
        Particles(wizard.magicParticles);
        wizard.magicMissile = Child(wizard.gameObject, "MagicMissile");
        Add<SelfDestruct>(wizard.magicMissile, s => s.timer = 6);
        wizard.magicMissileSpeed = 3;

        var knight = Unit<GoodKnight>("GoodKnight", KnightController(), 2, 40, 8, 1.5f);
        knight.attackDistance = 1;
        // The knight's attack box sits 0.6 units ahead of the body, at half height.
        knight.attackCollider = Obj("AttackBox", knight.gameObject, new Vector3(0, 0.5f, 0.6f));
        Box(knight.attackCollider, Vector3.zero, new Vector3(0.8f, 1, 0.8f), true);

        // The small ice man is built before the ice man, which keeps it as a template; it is not
        // added to the enemies list.
        var small = Unit<IceManSmall>("IceManSmall", SmallIceManController(), 1, 15, 3, 1.5f);
        small.attackDistance = 0.8f;
        // The ice man's attack fires a HitGround event 0.3 seconds into its 0.6-second state.
        var iceMan = Unit<IceMan>("IceMan", UnitController(State("Attack", 0.6f, false, (0.3f, "HitGround"))), 3, 60, 10, 1);
        iceMan.smallIceMan = small.gameObject;
        iceMan.large = true;
        iceMan.attackDistance = 2;
        iceMan.attackAreaDistance = 1;

        var gasMan = Unit<GasMan>("GasMan", UnitController(State("Attack", 0.5f)), 2, 30, 5, 1.5f);
        gasMan.attackDistance = 0.8f;
        gasMan.posionExplosion = Child(gasMan.gameObject, "PoisonExplosion");
        gasMan.poisonGasCloud = Child(gasMan.gameObject, "PoisonGasCloud");
        Box(gasMan.poisonGasCloud, new Vector3(0, 0.5f, 0), new Vector3(3, 1, 3), true);

        var scareOr = Unit<ScareOr>("ScareOr", UnitController(State("Attack", 0.5f), State("Turning", 0.3f)), 2, 40, 10, 4);
        scareOr.attackDistance = 0.8f;
        scareOr.deathParticles = Child(scareOr.gameObject, "DeathParticles");

        // This order sets the indices, and Player reads index 3, the GoodKnight. The small ice man
        // and the dragon are not in the list.
        enemies = new List<GameObject> { skeleton.gameObject, spider.gameObject, wizard.gameObject, knight.gameObject, iceMan.gameObject, gasMan.gameObject, scareOr.gameObject };

        // The dragon has challenge 10, health 300 and damage 20.
        var d = Unit<Dragon>("Dragon", UnitController(State("FlameShot", 0.6f, false, (0.3f, "FlameShot"))), 10, 300, 20, 1);
        d.large = true;
        d.XP = 100;
        // The model is scaled threefold, and the box below is resized to 2 by 2 by 2 and centred
        // at height 1 so its bottom still rests on the origin.
        d.model.transform.localScale = new Vector3(3, 3, 3);
        d.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        d.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
        d.deathColor = Color.black;
        d.dragonBreath = Clip("dragonBreath");
        d.treasure = Child(d.gameObject, "Treasure");
        d.deathParticles = Child(d.gameObject, "DeathParticles");
        d.flameBreath = Child(d.gameObject, "FlameBreath");
        d.flameBreathWarning = Child(d.gameObject, "FlameBreathWarning");
        // The flame breath trigger is centred 2 units ahead of the dragon and is 3 units deep.
        d.flameBreathCollider = Obj("FlameBreathCollider", d.gameObject, new Vector3(0, 0.5f, 2));
        Box(d.flameBreathCollider, Vector3.zero, new Vector3(2, 1, 3), true);
        d.flameShotWarning = Child(d.gameObject, "FlameShotWarning");
        d.meteor = Child(d.gameObject, "Meteor");
        d.meteorExplosion = Child(d.gameObject, "MeteorExplosion");
        d.flameShotCollider = Obj("FlameShotCollider", d.gameObject);
        Add<SphereCollider>(d.flameShotCollider, s => { s.isTrigger = true; s.radius = 1; });
        // Reparenting without keeping the world position puts the warning at the flame shot
        // collider's origin, so it moves with that collider.
        d.flameShotWarning.transform.SetParent(d.flameShotCollider.transform, false);
        Add<PointToLocation>(d.gameObject);
        dragon = d.gameObject;
    }

    static RuntimeAnimatorController KnightController()
    {
        // WindUp's playback speed is read from the WindUpSpeed parameter.
        var windUp = State("WindUp", 0.5f);
        windUp.speedParameter = "WindUpSpeed";
        // The Attack trigger leads from Idle into WindUp, which always runs into Attack when it
        // ends, so the strike only comes after the wind-up. The strike's Attack event fires 0.1
        // seconds in.
        return Controller(Layer("Base", 1,
            new[] { State("Idle", 1, true), windUp, State("Attack", 0.3f, false, (0.1f, "Attack")), State("Hit", 0.3f), State("Death", 1) },
            On(null, "Death", "Death"), On(null, "Hit", "Hit"), AtEnd("Hit", "Idle"),
            On("Idle", "WindUp", "Attack"), AtEnd("WindUp", "Attack"), AtEnd("Attack", "Idle")));
    }

    /// <summary>
    /// Spawn comes first, so it is the default state; its Spawned event fires at 0.45 of its 0.5
    /// seconds, before it moves on to Idle. Unlike UnitController, Hit is reached only from Idle,
    /// so a hit during Spawn or Attack does not cut that state short; Death still fires from any
    /// state.
    /// </summary>
    static RuntimeAnimatorController SmallIceManController() =>
        Controller(Layer("Base", 1,
            new[] { State("Spawn", 0.5f, false, (0.45f, "Spawned")), State("Idle", 1, true), State("Attack", 0.5f), State("Hit", 0.3f), State("Death", 1) },
            AtEnd("Spawn", "Idle"), On(null, "Death", "Death"), On("Idle", "Hit", "Hit"), AtEnd("Hit", "Idle"),
            On("Idle", "Attack", "Attack"), AtEnd("Attack", "Idle")));

    static void World()
    {
        tile = Asset("Tile");
        // Tiles and walls go on the environment layer.
        tile.layer = EnvironmentLayer;
        // The tile's box spans one unit in x and z from the origin, with its top face at y = 0, so
        // tiles placed on whole coordinates meet edge to edge.
        Box(tile, new Vector3(0.5f, -0.05f, 0.5f), new Vector3(1, 0.1f, 1));
        Mesh(tile);

        wall = Asset("Wall");
        wall.layer = EnvironmentLayer;
        // The wall is 2 units high and 0.1 thick, centred half a unit back along z.
        Box(wall, new Vector3(0, 1, -0.5f), new Vector3(1, 2, 0.1f));
        Mesh(wall);
        Add<SpaceWalls>(wall, s => s.maxDistance = 2);

        door = Asset("Door");
        Mesh(door);

        wallLight = Asset("WallLight");
        Add<Light>(wallLight);
        var flame = Obj("Flame", wallLight, new Vector3(0, 1.2f, -0.4f));
        Mesh(flame);
        // The flame's sheet is 4 columns by 2 rows, stepped at 10 frames per second.
        Add<AnimatedMat>(flame, a => { a.columns = 4; a.rows = 2; a.framesPerSecond = 10; });

        trapDoor = Asset("TrapDoor");
        // The door mesh is offset half a unit from the hinge, so turning the hinge swings the door
        // about its edge.
        var hinge = Obj("Hinge", trapDoor, new Vector3(0, 0, 0));
        Mesh(Obj("Door", hinge, new Vector3(0.5f, 0, 0.5f)));
        Box(trapDoor, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(1.5f, 1, 1.5f), true);
        Add<TrapDoor>(trapDoor, t => t.hinge = hinge);
        Add<PointToLocation>(trapDoor);

        cloakedFigure = Asset("CloakedFigure");
        Mesh(Obj("Model", cloakedFigure));
        var exclamation = Obj("Exclamation", cloakedFigure, new Vector3(0, 1.5f, 0));
        Mesh(exclamation);
        Box(cloakedFigure, new Vector3(0, 0.5f, 0), new Vector3(2, 1, 2), true);
        // The exclamation sits 1.5 units above the figure and is handed to MessageBox.
        Add<MessageBox>(cloakedFigure, m => m.exclamation = exclamation);
    }

    static RuntimeAnimatorController PlayerController()
    {
        // The bone that most swings turn.
        const string hand = "RightArm";
        // The base layer is at full weight and holds the sword combo plus Blink, Hit, ShieldBlock
        // and Death, each reachable from any state by its own trigger.
        var base0 = Layer("Sword", 1,
            new[]
            {
                State("Idle", 1, true), Swing("SwordSlash1", 0.5f, hand, -110, 90), Swing("SwordSlash2", 0.5f, hand, 110, -90),
                Swing("SwordSlash3", 0.6f, hand, -110, 110), State("Blink", 0.1f, false, (0f, "Blink")), State("Hit", 0.3f),
                State("ShieldBlock", 0.3f), State("Death", 1)
            },
            On(null, "Death", "Death"), On(null, "Hit", "Hit"), On(null, "Blink", "Blink"), On(null, "ShieldBlock", "ShieldBlock"),
            On("Idle", "SwordSlash1", "Attack"), On("SwordSlash1", "SwordSlash2", "Attack"), On("SwordSlash2", "SwordSlash3", "Attack"),
            AtEnd("SwordSlash1", "Idle"), AtEnd("SwordSlash2", "Idle"), AtEnd("SwordSlash3", "Idle"),
            AtEnd("Blink", "Idle"), AtEnd("Hit", "Idle"), AtEnd("ShieldBlock", "Idle"));
        // Builds a zero-weight layer for one weapon. Idle enters the first attack on the Attack
        // trigger, each attack chains to the next on another Attack trigger, and every attack
        // falls back to Idle when it ends. Daggers, with three attacks, get six transitions. The
        // attacks array must not be empty.
        AnimatorLayer Weapon(string name, params AnimatorState[] attacks)
        {
            var states = new List<AnimatorState> { State("Idle", 1, true) };
            states.AddRange(attacks);
            var transitions = new List<AnimatorTransition> { On("Idle", attacks[0].name, "Attack") };
            for (int i = 0; i < attacks.Length; i++)
            {
                // The last attack has no successor, so the chain ends there.
                if (i + 1 < attacks.Length) transitions.Add(On(attacks[i].name, attacks[i + 1].name, "Attack"));
                transitions.Add(AtEnd(attacks[i].name, "Idle"));
            }
            return Layer(name, 0, states.ToArray(), transitions.ToArray());
        }
        // The layers are ordered with the sword base first, then Bow, Hammer, SwordAndShield,
        // Daggers and MagicStaff; only DaggerSlice2 turns the left arm.
        return Controller(base0,
            Weapon("Bow", State("BowShoot", 0.6f, false, (0.1f, "PullBow"), (0.4f, "ReleaseBow"))),
            Weapon("Hammer", Swing("HammerSmash", 0.8f, hand, -120, 60, (0.5f, "HammerHit"))),
            Weapon("SwordAndShield", Swing("ShieldSlash1", 0.5f, hand, -110, 90), Swing("ShieldSlash2", 0.5f, hand, 110, -90)),
            Weapon("Daggers", Swing("DaggerSlice1", 0.4f, hand, -110, 90), Swing("DaggerSlice2", 0.4f, "LeftArm", 110, -90),
                Swing("DaggerSlice3", 0.5f, hand, -110, 110)),
            Weapon("MagicStaff", State("MagicStaffBolt", 0.6f, false, (0.3f, "StaffCast"))));
    }

    /// <summary>
    /// All attack values share a 0.15-second translate time, a forward velocity of 2 along z,
    /// damage 10 and a 0.3-second sound clip named after the animation; only the swing time and
    /// start delay vary.
    /// </summary>
    static PlayerScript.AttackValues Attack(string clip, PlayerScript.AttackValues.SwingDirection dir, bool combo,
        float swing = 0.3f, float delay = 0.1f) => new PlayerScript.AttackValues
        {
            clipName = clip, swingDirection = dir, comboAllowed = combo, swingTimer = swing, startDelayTimer = delay,
            translateTimer = 0.15f, velocity = new Vector3(0, 0, 2), damage = 10, soundeffect = Clip(clip, 0.3f)
        };

    static GameObject WeaponModel(GameObject hand, string name, bool weaponCollider, out TrailRenderer trail)
    {
        // The model sits half a unit along the arm's z axis and has a trail renderer on a child.
        var g = Obj(name, hand, new Vector3(0, 0, 0.5f));
        Mesh(g);
        trail = Add<TrailRenderer>(Obj(name + "Trail", g));
        // Only weapons that strike get the Weapon tag and a trigger box, which is 1 unit long
        // along z.
        if (weaponCollider)
        {
            g.tag = "Weapon";
            Box(g, Vector3.zero, new Vector3(0.15f, 0.15f, 1));
            g.GetComponent<BoxCollider>().isTrigger = true;
        }
        return g;
    }

    static GameObject Player()
    {
        var g = Asset("Player");
        // The player has the same 0.6 by 1 by 0.6 solid body as the units.
        Box(g, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f));
        Add<Rigidbody>(g);
        var model = Obj("Model", g);
        Mesh(model);
        Animator(model, PlayerController());
        // The arms turn through a swing and carry the weapons; a hand's -y points ahead of it.
        var rightArm = Obj("RightArm", model, new Vector3(0.3f, 0.7f, 0));
        // The arms sit at height 0.7, 0.3 units to either side, and the hands sit 0.3 units
        // forward of them.
        var leftArm = Obj("LeftArm", model, new Vector3(-0.3f, 0.7f, 0));
        var bones = new PlayerScript.PlayerBones
        {
            rightHand = Obj("RightHand", rightArm, new Vector3(0, 0, 0.3f)),
            leftHand = Obj("LeftHand", leftArm, new Vector3(0, 0, 0.3f)),
            head = Obj("Head", model, new Vector3(0, 0.9f, 0)),
            chest = Obj("Chest", model, new Vector3(0, 0.6f, 0)),
            rightFoot = Obj("RightFoot", model, new Vector3(0.15f, 0, 0)),
            leftFoot = Obj("LeftFoot", model, new Vector3(-0.15f, 0, 0)),
        };
        // Both hands are turned -90 degrees about x.
        bones.rightHand.transform.localEulerAngles = new Vector3(-90, 0, 0);
        bones.leftHand.transform.localEulerAngles = new Vector3(-90, 0, 0);
        var w = new PlayerScript.WeaponGameObjects();
        // Weapons hang from the arms rather than the hands, so they turn with a swing.
        w.sword = WeaponModel(rightArm, "Sword", true, out w.swordTrailRenderer);
        w.flameSword = WeaponModel(rightArm, "FlameSword", true, out w.flameSwordTrail);
        w.hammer = WeaponModel(rightArm, "Hammer", true, out w.hammerTrailRenderer);
        w.oneHandedSword = WeaponModel(rightArm, "OneHandedSword", true, out w.swordShieldTrailRenderer);
        w.rHandDagger = WeaponModel(rightArm, "RightDagger", true, out w.rHandDaggerTrail);
        w.lHandDagger = WeaponModel(leftArm, "LeftDagger", true, out w.lHandDaggerTrail);
        // The shield, bow and staff have no collider, and their trails are thrown away.
        w.shield = WeaponModel(leftArm, "Shield", false, out _);
        w.bow = WeaponModel(rightArm, "Bow", false, out _);
        Add<Animator>(w.bow);
        // The arrow sits on the bow, which has its own Animator.
        w.arrow = Obj("Arrow", w.bow, new Vector3(0, 0, 0.3f));
        Mesh(w.arrow);
        w.magicStaff = WeaponModel(rightArm, "MagicStaff", false, out _);
        // The hammer smash particles start hidden, below and ahead of the hammer head.
        w.hammerSmashParticles = Obj("HammerSmash", w.hammer, new Vector3(0, -0.7f, 0.5f), false);
        Particles(w.hammerSmashParticles);
        // An inactive holder on the player root with three staff bolts fanned out, at x offsets of
        // -0.3, 0 and 0.3 and turns of -15, 0 and 15 degrees.
        w.magicStaffBolts = Obj("StaffBolts", g, null, false);
        for (int i = -1; i <= 1; i++)
        {
            var bolt = Obj("StaffBolt", w.magicStaffBolts, new Vector3(i * 0.3f, 0, 0));
            bolt.transform.localEulerAngles = new Vector3(0, i * 15, 0);
            Mesh(bolt);
            Add<SelfDestruct>(bolt, s => s.timer = 4);
        }

        // The skill effect objects start hidden, and the death explosion holder has no mesh of its
        // own.
        var stats = new PlayerScript.SkillStats
        {
            multiCastBolt = Child(g, "MultiCastBolt"),
            deathExplosion = Child(g, "DeathExplosion", false, false),
            speedTrail = Child(g, "SpeedTrail"),
            shieldGameObject = Child(g, "Shield"),
            levelUpParticles = Child(g, "LevelUpParticles"),
            deathParticles = Child(g, "DeathParticles"),
            levelUpSound = Clip("levelUp"),
            damageReductionPercent = 1,
        };
        Particles(stats.levelUpParticles);
        Particles(stats.deathParticles);
        Add<SelfDestruct>(stats.multiCastBolt, s => s.timer = 4);
        // Four explosion bolts are turned 0, 90, 180 and 270 degrees, one per direction, and none
        // of them hits the player.
        for (int i = 0; i < 4; i++)
        {
            var bolt = Obj("ExplosionBolt", stats.deathExplosion);
            bolt.transform.localEulerAngles = new Vector3(0, i * 90, 0);
            Mesh(bolt);
            Add<Bolt>(bolt, b => { b.hitPlayer = false; b.speed = 5; });
        }

        // The script is added before the HUD is built because the HUD's buttons target it.
        var script = g.AddComponent<PlayerScript>();
        var hud = Hud(g, script);
        script.model = model;
        script.iceBlock = Child(g, "IceBlock");
        script.speed = 3;
        script.maxHealth = 100;
        script.damage = 10;
        script.startingWeapon = weapons[0];
        script.startingArmor = armors[0];
        script.startingSpell = spells[0];
        script.skillTree = SkillTree();
        // enemies[3] is the GoodKnight template.
        script.knight = enemies[3];
        script.weaponGameObjects = w;
        script.playerBones = bones;
        script.hudObjects = hud;
        script.skillStats = stats;
        // The key drop template comes from Key below.
        script.keyDrop = new PlayerScript.KeyDrop { key = Key() };
        script.soundEffects = new PlayerScript.SoundEffects
        {
            hit = Clip("hit"), blink = Clip("blink"), equipmentPickup = Clip("equip"), playerHit = Clip("playerHit"), gameOver = Clip("gameOver")
        };
        // S is the rightward swing, L the leftward swing and B the back swing.
        var S = PlayerScript.AttackValues.SwingDirection.right;
        var L = PlayerScript.AttackValues.SwingDirection.left;
        var B = PlayerScript.AttackValues.SwingDirection.back;
        // There is one entry per animation clip. comboAllowed is true exactly where the controller
        // chains to a next attack on Attack, so SwordSlash1 and SwordSlash2 allow a combo but
        // SwordSlash3 does not.
        script.attackList = new List<PlayerScript.AttackValues>
        {
            Attack("SwordSlash1", S, true), Attack("SwordSlash2", L, true), Attack("SwordSlash3", B, false),
            Attack("BowShoot", B, false, 0.1f, 0.3f), Attack("HammerSmash", S, false, 0.4f, 0.2f),
            Attack("ShieldSlash1", S, true), Attack("ShieldSlash2", L, false),
            Attack("DaggerSlice1", S, true, 0.25f), Attack("DaggerSlice2", L, true, 0.25f), Attack("DaggerSlice3", S, false),
            Attack("MagicStaffBolt", B, false, 0.1f, 0.3f),
        };
        // Added last, after all the fields are set.
        Add<DontDestroy>(g);
        return g;
    }

    static GameObject Key()
    {
        var key = Asset("Key");
        var model = Obj("Model", key, new Vector3(0, 0.3f, 0));
        Mesh(model);
        // The key particles start hidden.
        var particles = Obj("KeyParticles", key, null, false);
        Particles(particles);
        Box(key, new Vector3(0, 0.5f, 0), new Vector3(0.6f, 1, 0.6f), true);
        // The key's model, particles and pickup sound all go to KeyPickUp.
        Add<KeyPickUp>(key, k => { k.keyGameObject = model; k.keyParticles = particles; k.sound = Clip("key"); });
        return key;
    }

    static PlayerScript.HudObjects Hud(GameObject player, PlayerScript script)
    {
        // The HUD rides with the player, far above the level so its colliders meet nothing.
        var root = Obj("UI Root", player, new Vector3(0, 1000, 0));
        Add<UIRoot>(root);
        // The bars are 200 wide, and the danger meter stands upright at 20 by 200. The skill tree,
        // potion and loading panels start active, while press E, menu and death start hidden.
        var h = new PlayerScript.HudObjects
        {
            healthBarSprite = Sprite(root, "HealthBar", 200, 20),
            magicBarSprite = Sprite(root, "MagicBar", 200, 20),
            XPBarSprite = Sprite(root, "XPBar", 200, 10),
            dangerMeterSprite = Sprite(root, "DangerMeter", 20, 200),
            magicSprite = Sprite(root, "MagicIcon"),
            weaponSprite = Sprite(root, "WeaponIcon"),
            armorSprite = Sprite(root, "ArmorIcon"),
            skillTreeSprite = Sprite(root, "SkillTreeButton"),
            potionMenuSprite = Sprite(root, "PotionButton"),
            keyLabel = Label(root, "KeyLabel", "0"),
            skillNumberLabel = Label(root, "SkillPointsLabel"),
            skillTreeGameObject = Obj("SkillTreePanel", root),
            skillTreeHolder = Obj("SkillTreeHolder", root),
            potionGameObject = Obj("PotionPanel", root),
            loadingScreen = Obj("LoadingScreen", root),
            pressE = Obj("PressE", root, null, false),
            menu = Obj("Menu", root, null, false),
            death = Obj("Death", root, null, false),
        };
        // Each equipment icon gets a tooltip bound to its slot.
        Add<EquipmentToolTips>(h.magicSprite.gameObject, e => e.equipmentType = EquipmentToolTips.EquipmentType.Magic);
        Add<EquipmentToolTips>(h.weaponSprite.gameObject, e => e.equipmentType = EquipmentToolTips.EquipmentType.Weapon);
        Add<EquipmentToolTips>(h.armorSprite.gameObject, e => e.equipmentType = EquipmentToolTips.EquipmentType.Armor);
        // Each button names a PlayerScript method as a string, so the string must match a method
        // on that script.
        Button(h.skillTreeSprite.gameObject, script, "SkillTreeButtonClicked");
        Button(h.potionMenuSprite.gameObject, script, "PotionMenuButtonClicked");
        Button(Sprite(root, "MenuButton").gameObject, script, "MenuButton");
        // Restart is wired on both the menu panel and the death panel.
        Button(Sprite(h.menu, "RestartButton").gameObject, script, "Restart");
        Button(Sprite(h.death, "DeathRestartButton").gameObject, script, "Restart");
        Button(Sprite(root, "FirstPersonButton").gameObject, script, "GoFirstPerson");
        Button(Sprite(root, "CancelFirstPersonButton").gameObject, script, "CancelFirstPerson");
        return h;
    }

    static GameObject SkillTree()
    {
        var tree = Asset("SkillTree");
        // column and lastRow are shared by every Skill call so the grid can be laid out across
        // calls.
        int column = 0, lastRow = -1;
        T Skill<T>(int row, int max, bool percent, Skill pre = null) where T : Skill
        {
            // A new row resets the column. Rows must be created in order, because going back to an
            // earlier row would restart at column 0 and overlap the skills already there.
            if (row != lastRow) { column = 0; lastRow = row; }
            // Each skill sits 80 units right of the previous one and 80 units lower per row. For
            // example, the fifth skill on row 0 is at x 320, and CritStrike, the first on row 1,
            // is at (0, -80).
            var g = Obj(typeof(T).Name, tree, new Vector3(column++ * 80, -row * 80, 0));
            Add<UISprite>(g, s => { s.spriteName = g.name; s.height = 64; });
            var label = Label(g, "Points");
            // The GameObject is named after the skill type, and that name is also used as the
            // sprite name and tooltip.
            return Add<T>(g, s => { s.row = row; s.maxPointsAllowed = max; s.percentUpdate = percent; s.preRequisite = pre; s.pointsLabel = label; s.toolTip = g.name; });
        }
        // Only the first three skills on row 0 update by percent.
        var damage = Skill<DamageUp>(0, 5, true);
        damage.bonusDamagePercent = 0.1f;
        Skill<HealthUp>(0, 5, true).bonusMaxHealthPercent = 0.1f;
        Skill<SpeedUp>(0, 5, true).bonusSpeedPercent = 0.1f;
        Skill<MagicUp>(0, 5, false).bonusMagicPercent = 0.1f;
        var armor = Skill<ArmorUp>(0, 3, false);
        armor.damageReductionChance = 0.2f;
        armor.damageReductionPercent = -0.2f;
        // The prerequisites are: CritStrike needs DamageUp, CritDmgPercentUp and CritStun need
        // CritStrike, ReflectDamage needs ArmorUp, and FreezeReflect needs ReflectDamage.
        var crit = Skill<CritStrike>(1, 3, false, damage);
        crit.critChance = 0.2f;
        crit.critDamagePercentPerPoint = 0.25f;
        Skill<CritDmgPercentUp>(1, 3, false, crit).critDamagePercent = 0.25f;
        Skill<LowHPDamageUP>(1, 3, false).halfHealthBonusDamage = 0.2f;
        var reflect = Skill<ReflectDamage>(1, 3, false, armor);
        reflect.damageReturnedPercent = 0.1f;
        var barrier = Skill<TimeBarrier>(1, 3, false);
        barrier.shieldRegenerationTimer = 5;
        barrier.shieldAmountPerLevel = 10;
        var deathDamage = Skill<DeathDamageUp>(2, 3, false);
        deathDamage.bonusDamagePercent = 0.1f;
        deathDamage.bonusDamageSeconds = 3;
        var deathSpeed = Skill<DeathSpeedBoost>(2, 3, false);
        deathSpeed.speedBoostSeconds = 2;
        deathSpeed.speedBoostPerPoint = 0.5f;
        var multi = Skill<MultiCast>(2, 3, false);
        multi.magicMissilePerLevel = 1;
        multi.magicMissileDamage = 5;
        multi.missileAngle = new[] { 0, 30, 45 };
        var castDamage = Skill<SpellCastDamage>(2, 3, false);
        castDamage.bonusDamagePercent = 0.2f;
        castDamage.bonusDamageSeconds = 3;
        Skill<FreezeReflect>(2, 3, false, reflect).reflectFreezePercent = 0.1f;
        // NoSlow and CritStun each allow a single point.
        Skill<NoSlow>(2, 1, false);
        Skill<DeathExplosion>(3, 3, false).deathExplosionDamage = 10;
        Skill<CritStun>(3, 1, false, crit);
        return tree;
    }
}
