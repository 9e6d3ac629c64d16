/*
 * Drives the game with no player at the keyboard. Start resets the host, seeds the random
 * generator, hands the host the scene list and loader, builds the prefabs and loads a scene;
 * Frames then advances the host one frame at a time. Run turns one text command into key states, a
 * mouse aim point, NGUI messages sent to named objects, or status and listing queries, and Main
 * feeds it standard input line by line. The aim point is the one piece of state kept between
 * commands, and it is applied to the mouse position again before every frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host: does what the Unity player does for the scripts. It loads a scene, plays frames and
/// turns typed commands into input and NGUI events.
/// </summary>
public static class Game
{
    /// <summary>
    /// World point the mouse is held over; null leaves the mouse position alone.
    /// </summary>
    static Vector3? aim;

    public static void Start(int scene, int seed)
    {
        Host.Reset();
        UnityEngine.Random.InitState(seed);
        // aim is static, so a new start clears any aim left from an earlier one.
        aim = null;
        Host.sceneNames = Scenes.Names;
        Host.sceneBuilder = Scenes.Load;
        // Prefabs are built after the host reset and before the first scene loads.
        Prefabs.Create();
        Host.LoadScene(scene);
    }

    public static void Frames(int count)
    {
        // A quit request ends the loop early, even partway through the count.
        for (int i = 0; i < count && !Host.quitRequested; i++)
        {
            var cam = Camera.main;
            // The aim point is projected through the current main camera on every frame, so the
            // mouse keeps pointing at the same world spot as the camera moves; a frame with no
            // main camera leaves the mouse where it was.
            if (aim is Vector3 a && cam != null) Input.mousePosition = cam.WorldToScreenPoint(a);
            Host.Frame();
        }
    }

    /// <summary>
    /// Seconds become a whole number of frames at one fixed step per frame. With a step of 0.02,
    /// wait 0.5 runs 25 frames, and a wait shorter than half a step runs none.
    /// </summary>
    public static void Wait(float seconds) => Frames((int)Math.Round(seconds / Time.fixedStep));

    /// <summary>
    /// Matching ignores case, so "space" and "Space" name the same key; an unknown name throws.
    /// </summary>
    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    /// <summary>
    /// Returns the first object with exactly this name, or null if there is none.
    /// </summary>
    public static GameObject Find(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Run(string line)
    {
        // Repeated spaces produce no empty words.
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return "";
        // Numbers are parsed in the invariant culture, so a decimal point is always a dot.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        // True only when the word is present and is exactly "on"; for example, "hover Start" sends
        // false.
        bool On(int i) => w.Length > i && w[i] == "on";
        switch (w[0])
        {
            case "frames": Frames(int.Parse(w[1])); return "";
            case "wait": Wait(F(1)); return "";
            case "hold": Input.SetKey(Key(w[1]), true); return "";
            case "release": Input.SetKey(Key(w[1]), false); return "";
            // The key is down for exactly one frame and is up again before the next command.
            case "tap":
                Input.SetKey(Key(w[1]), true);
                Frames(1);
                Input.SetKey(Key(w[1]), false);
                return "";
            // The two numbers are x and z on the ground plane at y = 0.
            case "aim": aim = new Vector3(F(1), 0, F(2)); return "";
            // Click passes no value; hover and press pass the on flag.
            case "click": return Send(w[1], "OnClick", null);
            case "hover": return Send(w[1], "OnHover", On(2));
            case "press": return Send(w[1], "OnPress", On(2));
            case "status": return Status();
            case "list": return List(w.Length > 1 ? w[1] : null);
            case "quit": Host.quitRequested = true; return "bye";
            default: return "unknown command: " + w[0];
        }
    }

    static string Send(string name, string message, object value)
    {
        var g = Find(name);
        if (g == null) return "no object " + name;
        // The message only goes to the named object; what happens depends on whatever handles it
        // there.
        g.SendMessage(message, value);
        return "";
    }

    static string List(string typeName)
    {
        // With no name, every Transform is listed; otherwise the three assemblies are searched in
        // order for the first type whose short name matches.
        Type type = typeName == null ? typeof(Transform) : new[] { typeof(PlayerScript).Assembly, typeof(GameObject).Assembly, typeof(UIRoot).Assembly }
            .Select(a => a.GetTypes().FirstOrDefault(t => t.Name == typeName)).FirstOrDefault(t => t != null);
        if (type == null) return "no type " + typeName;
        var sb = new StringBuilder();
        foreach (Component c in UnityEngine.Object.FindObjectsOfType(type))
            sb.AppendLine($"{c.name} {c.transform.position} {(c.gameObject.activeInHierarchy ? "active" : "inactive")}");
        // One line per component with its name, world position and active state; the trailing
        // newline is trimmed.
        return sb.ToString().TrimEnd();
    }

    public static string Status()
    {
        var p = UnityEngine.Object.FindObjectOfType<PlayerScript>();
        var sb = new StringBuilder();
        sb.AppendLine($"scene {Application.loadedLevel} ({Application.loadedLevelName}), time {Time.time:F2}, time scale {Time.timeScale}");
        // When there is no player, only the scene line is reported.
        if (p == null) return sb.Append("no player").ToString();
        var h = p.hudObjects;
        string spells = string.Join(",", p.GetComponents<SpellScript>().Select(s => s.GetType().Name));
        string armor = p.armor != null ? p.armor.GetComponent<ArmorScript>().toolTip : "none";
        // Health is shown against the maximum plus its bonus.
        sb.AppendLine($"health {p.health}/{p.maxHealth + p.bonusMaxHealth}, XP {p.XP}/{p.maxXP}, level {p.level}, keys {p.keys}");
        sb.AppendLine($"damage {p.damage}+{p.bonusDamage}, speed {p.speed}+{p.bonusSpeed}, weapon {p.weapon}, armor {armor}, spell {spells}");
        sb.AppendLine($"skill points {h.skillPoints} (used {h.skillPointsUsed}), input {(p.inputAllowed ? "on" : "off")}, dead {p.dead}, invisible {p.invisible}");
        // The bars report their width, but the danger meter reports its height because it stands
        // upright.
        sb.AppendLine($"bars: health {h.healthBarSprite.width}, magic {h.magicBarSprite.width}, XP {h.XPBarSprite.width}, danger {h.dangerMeterSprite.height}");
        sb.AppendLine($"labels: keys '{h.keyLabel.text}', skill points '{h.skillNumberLabel.text}'{(h.skillNumberLabel.gameObject.activeSelf ? "" : " (hidden)")}");
        sb.AppendLine($"sprites: weapon {h.weaponSprite.spriteName}, armor {h.armorSprite.spriteName}, magic {h.magicSprite.spriteName}");
        // A panel is listed only when its own active flag is set, whatever the state of its
        // parents.
        var panels = new[] { ("menu", h.menu), ("skill tree", h.skillTreeGameObject), ("potions", h.potionGameObject), ("loading", h.loadingScreen), ("press E", h.pressE), ("death", h.death) }
            .Where(x => x.Item2.activeSelf).Select(x => x.Item1);
        sb.AppendLine("panels up: " + string.Join(", ", panels));
        sb.Append($"position {p.transform.position}");
        return sb.ToString();
    }

    public static int Main(string[] args)
    {
        int scene = 0, seed = 1;
        for (int i = 0; i < args.Length; i++)
        {
            // "--seed" takes the next argument as the seed; any other argument is read as the
            // scene number, and the last one wins.
            if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else scene = int.Parse(args[i]);
        }
        Start(scene, seed);
        string line;
        // Reading stops at a quit command or when input ends.
        while (!Host.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Silent commands return an empty string, so nothing is printed for them.
            string answer = Run(line);
            if (answer.Length > 0) Console.WriteLine(answer);
        }
        return 0;
    }
}
