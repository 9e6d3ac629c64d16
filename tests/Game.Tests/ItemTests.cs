/*
 * Covers key drops, pickups bought with keys, chests and the dungeon store. Tests build items from
 * the Prefabs lists with Place and Item, walk the player with held keys and buy with a tap of E.
 * They then check keys, HUD labels and sprites, player stats and what is left lying in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
    static GameObject Place(GameObject prefab, Vector3 at) => (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
    /// <summary>
    /// Finds the prefab by exact name in the given list, and First throws when none matches.
    /// </summary>
    static GameObject Item(System.Collections.Generic.List<GameObject> list, string name, Vector3 at) => Place(list.First(x => x.name == name), at);

    [Fact]
    public void KeysDropFromKillsAndArePickedUp()
    {
        var p = Ready();
        // With these odds, the first kill drops no key, the second drops one where the unit died,
        // and the third adds none.
        p.keyDrop.chanceToDropKey = 199;
        p.keyDrop.increasePerChance = 100;
        var first = Spawn(0, new Vector3(3, 0, 3));
        first.TakeDamage(1000);
        Assert.Null(Find<KeyPickUp>());
        var second = Spawn(0, new Vector3(0, 0, 2));
        second.TakeDamage(1000);
        var key = Find<KeyPickUp>();
        Assert.Equal(new Vector3(0, 0, 2), key.transform.position);
        var third = Spawn(0, new Vector3(3, 0, 3));
        third.TakeDamage(1000);
        Assert.Single(FindAll<KeyPickUp>());

        // Walking forward for 0.7 seconds reaches the key at z 2 and picks it up, which updates
        // the HUD label and plays the key particles.
        Run("hold W", "wait 0.7", "release W");
        Assert.Equal(1, p.keys);
        Assert.Equal("1", p.hudObjects.keyLabel.text);
        Assert.True(key == null);
        Assert.Contains(FindAll<ParticleSystem>(), s => s.name == "KeyParticles");
    }

    [Fact]
    public void WeaponArmorAndSpellPickupsCostKeysAndSwapTheOldOneOut()
    {
        var p = Ready();
        p.AddKeys(2);
        var sword = Item(Prefabs.weapons, "FlameSword", new Vector3(0, 0, 1.5f));
        Run("frames 2");
        // The label shows a price of 3. With only the 2 keys given, E buys nothing, and one more
        // key lets the purchase go through.
        Assert.Equal("3", sword.GetComponentInChildren<KeyLabel>().textMesh[0].text);
        Run("hold W", "wait 0.5", "release W", "wait 1");
        Assert.False(p.hudObjects.pressE.activeSelf);
        Run("tap E");
        Assert.Equal(PlayerScript.Weapons.Sword, p.weapon);
        p.AddKeys(1);
        Run("tap E");
        Assert.Equal(PlayerScript.Weapons.FlameSword, p.weapon);
        Assert.Equal(0, p.keys);
        // The flame sword sets damage to 18 and swaps the shown weapon model, HUD sprite and
        // tooltip.
        Assert.Equal(18, p.damage);
        Assert.True(p.weaponGameObjects.flameSword.activeSelf && !p.weaponGameObjects.sword.activeSelf);
        Assert.Equal("FlameSword", p.hudObjects.weaponSprite.spriteName);
        Assert.Equal("FlameSword", p.hudObjects.weaponSprite.GetComponent<EquipmentToolTips>().toolTip);
        // The old sword drops at the player's feet with a cost of 0.
        var dropped = FindAll<WeaponPickUp>().Single();
        Assert.Equal(PlayerScript.Weapons.Sword, dropped.weaponType);
        Assert.Equal(0, dropped.keyCost);
        Assert.Equal(p.transform.position, dropped.transform.position);

        p.AddKeys(6);
        Item(Prefabs.armors, "DeathArmor", p.transform.position);
        Run("wait 1.1", "tap E", "frames 2");
        // DeathArmor lifts total max health to 300 and fills health. Swapping it for RogueArmor
        // removes the component and its head model and brings both back to 100.
        Assert.Equal(300, p.maxHealth + p.bonusMaxHealth);
        Assert.Equal(300, p.health);
        Assert.Equal("DeathArmor", p.hudObjects.armorSprite.spriteName);
        Assert.Contains(p.playerBones.head.GetComponentsInChildren<Transform>(), t => t.name == "DeathArmorHead");
        Item(Prefabs.armors, "RogueArmor", p.transform.position);
        Run("wait 1.1", "tap E", "frames 2");
        Assert.Null(p.GetComponent<DeathArmor>());
        Assert.NotNull(p.GetComponent<RogueArmor>());
        Assert.Equal(100, p.maxHealth + p.bonusMaxHealth);
        Assert.Equal(100, p.health);
        Assert.DoesNotContain(p.GetComponentsInChildren<Transform>(), t => t.name == "DeathArmorHead");
        Assert.Equal(2, FindAll<ArmorScript>().Length);

        p.AddKeys(2);
        Item(Prefabs.spells, "FireBall", p.transform.position);
        Run("wait 1.1", "tap E", "frames 2");
        // The fire ball replaces BurningHands, leaving one SpellScript, and recolors the magic
        // bar.
        Assert.Equal("FireBall", p.GetComponents<SpellScript>().Single().GetType().Name);
        Assert.Equal("fireBall", p.hudObjects.magicSprite.spriteName);
        Assert.Equal(new Color(0, 95 / 255f, 249 / 255f), p.hudObjects.magicBarSprite.color);
    }

    [Fact]
    public void ChestsSellOneItemAndBubbleChestsGiveXPAndHealth()
    {
        var p = Ready();
        var chest = Place(Prefabs.chests[0], new Vector3(0, 0, 2)).GetComponent<ChestScript>();
        Run("frames 2");
        // The chest's item stays hidden until bought and is none of the starting items.
        var item = chest.itemInChest;
        Assert.False(item.activeSelf);
        Assert.DoesNotContain(item.name, new[] { "Sword(Clone)", "ClothArmor(Clone)", "BurningHands(Clone)" });
        // The price is read from the second text of the chest's key label.
        int price = int.Parse(chest.GetComponentInChildren<KeyLabel>().textMesh[1].text);
        p.AddKeys(price);
        Run("hold W", "wait 0.3", "release W", "wait 1", "tap E");
        Assert.True(item.activeSelf);
        Assert.Equal(0, p.keys);
        // Buying spends every key, shows the item and removes the key label.
        Assert.Null(chest.GetComponentInChildren<KeyLabel>());

        p.health = 50;
        p.AddKeys(1);
        var bubble = Place(Prefabs.chests[1], p.transform.position + Vector3.forward);
        Run("wait 1.1", "tap E", "wait 2");
        Assert.Equal(0, p.keys);
        // A bubble chest costs one key and gives 50 XP and 30 health, 50 to 80.
        Assert.Equal(50, p.XP);
        Assert.Equal(80, p.health);
        // 18 over 10 particles rounds to 2 a particle.
        var small = Place(Prefabs.chests[1], p.transform.position + Vector3.back).GetComponent<BubbleChest>();
        small.XP = small.health = 18;
        p.health = 50;
        p.AddKeys(1);
        Run("wait 1.1", "tap E", "wait 2");
        // Ten particles at 2 each give 20: XP goes from 50 to 70 and health from 50 to 70.
        Assert.Equal(70, p.XP);
        Assert.Equal(70, p.health);
    }

    [Fact]
    public void StoreItemsAppearAfterABeatenLevelAtHigherPrices()
    {
        LoadDungeon();
        // The first dungeon has no weapon pickup at z 3.
        Assert.DoesNotContain(FindAll<WeaponPickUp>(), w => w.transform.position.z == 3);
        // After NextLevel, the stage is reloaded and waited on. Three store items then stand at z
        // 3, each priced 2 to 4 keys above its prefab.
        Find<LevelManager>().NextLevel();
        Application.LoadLevel(2);
        Run("frames 1");
        for (int i = 0; i < 40 && !Find<DungeonGen>().levelLoaded; i++) Game.Wait(0.5f);
        var store = FindAll<Transform>().Where(t => t.parent == null && t.position.z == 3 && (t.GetComponent<WeaponPickUp>() || t.GetComponent<SpellPickUp>())).ToArray();
        Assert.Equal(3, store.Length);
        foreach (var t in store)
        {
            int cost = t.GetComponent<WeaponPickUp>()?.keyCost ?? t.GetComponent<SpellPickUp>().keyCost;
            // The base price comes from the prefab's WeaponPickUp, and when that yields null it
            // falls back to the spell prefab's SpellPickUp.
            int basePrice = Prefabs.weapons.Concat(Prefabs.spells).First(x => x.name + "(Clone)" == t.name).GetComponent<WeaponPickUp>()?.keyCost
                ?? Prefabs.spells.First(x => x.name + "(Clone)" == t.name).GetComponent<SpellPickUp>().keyCost;
            Assert.InRange(cost - basePrice, 2, 4);
        }
    }

    [Fact]
    public void ChestsNeverHoldWhatIsHeldAndPreferAnEmptyArmorSlot()
    {
        var p = Ready();
        new GameObject("Manager").AddComponent<LevelManager>();
        // Replaces the chest prefab's item list with three choices.
        Prefabs.chests[0].GetComponent<ChestScript>().itemsList =
            new System.Collections.Generic.List<GameObject> { Prefabs.armors[0], Prefabs.spells[1], Prefabs.armors[3] };
        for (int i = 0; i < 5; i++) Place(Prefabs.chests[0], new Vector3(i * 3, 0, 5));
        Run("frames 2");
        // None of the five chests holds ClothArmor, the armor the tutorial player starts in.
        Assert.DoesNotContain(FindAll<ChestScript>(), c => c.itemInChest.name == "ClothArmor(Clone)");
        // With no starting armor set, a new chest picks RogueArmor from the list.
        p.startingArmor = null;
        var chosen = Place(Prefabs.chests[0], new Vector3(0, 0, 8)).GetComponent<ChestScript>();
        Run("frames 2");
        Assert.Equal("RogueArmor(Clone)", chosen.itemInChest.name);
    }
}
