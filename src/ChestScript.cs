/*
 * Spawns one random item from itemsList when the scene starts, hides it inside the chest, and sets
 * a key price for it; the player opens the chest by pressing E while inside its trigger. Start
 * finds the player and level manager before choosing the item, because the choice reads the
 * player's equipment and the number of levels beaten. The choice prefers filling an empty armor
 * slot, then an empty spell slot, and redraws any item matching what the player already holds.
 * Opening deducts the keys, removes the price label, plays the sound and animation, and reveals
 * the item.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestScript : MonoBehaviour
{
    /// <summary>
    /// The spawned item, kept inactive until the chest opens.
    /// </summary>
    public GameObject itemInChest;
    public List<GameObject> itemsList = new List<GameObject>();
    public AudioClip sound;
    private KeyCode chestOpenKey = KeyCode.E;

    private int keyCost;
    /// <summary>
    /// Seconds after start during which the chest cannot be opened, counted down in Update.
    /// </summary>
    private float pickUpTimerBuffer = 1f;
    private GameObject keysLabel;

    private bool pickUpAllowed;
    private bool opened;

    private PlayerScript player;
    private LevelManager levelManager;

    private void Start()
    {
        player = FindObjectOfType<PlayerScript>();
         
        if (FindObjectOfType<LevelManager>() != null)
        {
            levelManager = FindObjectOfType<LevelManager>();
        }

        // Needs player and levelManager already assigned, because the item choice reads both.
        itemInChest = GetUnequipedSlotItem();

        if (itemInChest.GetComponent<ArmorScript>())
        {
            // Integer Random.Range excludes its upper bound, so the price shifts by -1, 0 or +1:
            // an item cost of 3 gives 2, 3 or 4. The item's own cost is then set to zero, so the
            // chest holds the only price.
            keyCost = itemInChest.GetComponent<ArmorScript>().keyCost + Random.Range(-1, 2);
            itemInChest.GetComponent<ArmorScript>().keyCost = 0;
        }
        else if (itemInChest.GetComponent<WeaponPickUp>())
        {
            keyCost = itemInChest.GetComponent<WeaponPickUp>().keyCost + Random.Range(-1, 2);
            itemInChest.GetComponent<WeaponPickUp>().keyCost = 0;
        }
        else if (itemInChest.GetComponent<SpellPickUp>())
        {
            keyCost = itemInChest.GetComponent<SpellPickUp>().keyCost + Random.Range(-1, 2);
            itemInChest.GetComponent<SpellPickUp>().keyCost = 0;
        }

        itemInChest.SetActive(false);
        // The label is shown only for a positive price; a price of zero or -1 leaves the chest
        // without a label.
        if (keyCost > 0)
        {
            keysLabel = (GameObject)Instantiate(Resources.Load("KeyAmount"));
            keysLabel.transform.parent = transform;
            // Places the label one unit along the chest's local negative z axis.
            keysLabel.transform.localPosition = Vector3.back * 1f;
            keysLabel.GetComponent<KeyLabel>().ChangeLable(keyCost.ToString());
        }
    }

    private void Update()
    {
        // An opened chest does nothing more.
        if (opened)
        {
            return;
        }

        if (pickUpTimerBuffer > 0)
        {
            pickUpTimerBuffer -= Time.deltaTime;
        }

        // Opening needs the player inside the trigger, the key pressed this frame, the start delay
        // elapsed and at least keyCost keys.
        if (pickUpAllowed && Input.GetKeyDown(chestOpenKey) && pickUpAllowed && pickUpTimerBuffer <= 0 && player.keys >= keyCost)
        {
            if (keysLabel != null)
            {
                Destroy(keysLabel.gameObject);
            }
            // Deducts the price by passing a negative amount to AddKeys.
            player.AddKeys(-keyCost);
            keyCost = 0;
            OpenChest();
        }
    }

    private void OpenChest()
    {
        opened = true;
        // Needs an Animator and a PointToLocation component on this object, and a sound source on
        // the player.
        player.soundEffectSource.PlayOneShot(sound);
        GetComponent<Animator>().SetTrigger("Open");
        GetComponent<PointToLocation>().EndScene();
        itemInChest.SetActive(true);
    }

    private GameObject SpawnItemInChest()
    {
        // Picks a prefab from itemsList at random and places it half a unit along world negative z
        // from the chest. An empty list throws here.
        GameObject item = (GameObject)Instantiate(itemsList[Random.Range(0, itemsList.Count)], transform.position + Vector3.back * .5f, Quaternion.Euler(Vector3.zero));

        // If the drawn item's toolTip matches the player's equipped piece of that type, or the
        // starting piece when none is equipped, it is destroyed and the method calls itself again.
        // A returned armor, spell or weapon item therefore never duplicates the piece it was
        // checked against.
        if (item.GetComponent<ArmorScript>())
        {
            ArmorScript itemInChestScript = item.GetComponent<ArmorScript>();

            if (player.armor == null && player.startingArmor != null)
            {
                if (player.startingArmor.GetComponent<ArmorScript>().toolTip == itemInChestScript.toolTip)
                {
                    Destroy(item);
                    item = SpawnItemInChest();
                    return item;
                }
            }
            else if (player.armor != null)
            {
                if (player.armor.GetComponent<ArmorScript>().toolTip == itemInChestScript.toolTip)
                {
                    Destroy(item);
                    item = SpawnItemInChest();
                    return item;
                }
            }
        }
        else if (item.GetComponent<SpellPickUp>())
        {
            SpellPickUp itemInChestScript = item.GetComponent<SpellPickUp>();

            if (player.spellPickUp == null && player.startingSpell != null)
            {
                if (player.startingSpell.GetComponent<SpellPickUp>().toolTip == itemInChestScript.toolTip)
                {
                    Destroy(item);
                    item = SpawnItemInChest();
                    return item;
                }
            }
            else if (player.spellPickUp != null)
            {
                if (player.spellPickUp.GetComponent<SpellPickUp>().toolTip == itemInChestScript.toolTip)
                {
                    Destroy(item);
                    item = SpawnItemInChest();
                    return item;
                }
            }
        }
        else if (item.GetComponent<WeaponPickUp>())
        {
            WeaponPickUp itemInChestScript = item.GetComponent<WeaponPickUp>();

            if (player.weaponPickup == null && player.startingWeapon != null)
            {
                if (player.startingWeapon.GetComponent<WeaponPickUp>().toolTip == itemInChestScript.toolTip)
                {
                    Destroy(item);
                    item = SpawnItemInChest();
                    return item;
                }
            }
            else if (player.weaponPickup != null)
            {
                if (player.weaponPickup.GetComponent<WeaponPickUp>().toolTip == itemInChestScript.toolTip)
                {
                    Destroy(item);
                    item = SpawnItemInChest();
                    return item;
                }
            }
        }

        // Items of other types, and items with no equipped or starting counterpart, are returned
        // as drawn.
        return item;
    }

    private GameObject GetUnequipedSlotItem()
    {
        // Without a LevelManager the slot preference is skipped.
        if (levelManager != null)
        {
            GameObject item;
            // && binds before ||. After any level is beaten, the armor slot counts as empty when
            // no armor is equipped; on the first level, it counts as empty when no starting armor
            // is set.
            if (levelManager.levelsBeat > 0 && player.armor == null || levelManager.levelsBeat == 0 && player.startingArmor == null)
            {
                // Up to four draws are made for an armor item, and each reject is removed with
                // DestroyImmediate before the next draw.
                item = SpawnItemInChest();

                if (item.GetComponent<ArmorScript>() != null)
                {
                    return item;
                }
                else
                {
                    DestroyImmediate(item);
                    item = SpawnItemInChest();
                    if (item.GetComponent<ArmorScript>() != null)
                    {
                        return item;
                    }
                    else
                    {
                        DestroyImmediate(item);
                        item = SpawnItemInChest();
                        if (item.GetComponent<ArmorScript>() != null)
                        {
                            return item;
                        }
                        else
                        {
                            DestroyImmediate(item);
                            item = SpawnItemInChest();
                            if (item.GetComponent<ArmorScript>() != null)
                            {
                                return item;
                            }
                            else
                            {
                                DestroyImmediate(item);
                            }
                        }
                    }
                }
            }

            // The same check for the spell slot, reached only when no armor item was returned.
            if (levelManager.levelsBeat > 0 && player.spellPickUp == null || levelManager.levelsBeat == 0 && player.startingSpell == null)
            {
                item = SpawnItemInChest();

                if (item.GetComponent<SpellPickUp>() != null)
                {
                    return item;
                }
                else
                {
                    DestroyImmediate(item);
                    item = SpawnItemInChest();
                    if (item.GetComponent<SpellPickUp>() != null)
                    {
                        return item;
                    }
                    else
                    {
                        DestroyImmediate(item);
                        item = SpawnItemInChest();
                        if (item.GetComponent<SpellPickUp>() != null)
                        {
                            return item;
                        }
                        else
                        {
                            DestroyImmediate(item);
                            item = SpawnItemInChest();
                            if (item.GetComponent<SpellPickUp>() != null)
                            {
                                return item;
                            }
                            else
                            {
                                DestroyImmediate(item);
                            }
                        }
                    }
                }
            }
        }

        // Fallback: one unrestricted draw of any type.
        return SpawnItemInChest();
    }

    private void OnTriggerEnter(Collider collider)
    {
        // pickUpAllowed tracks whether the player is inside this trigger.
        if (player.gameObject == collider.gameObject)
        {
            pickUpAllowed = true;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (player.gameObject == collider.gameObject)
        {
            pickUpAllowed = false;
        }
    }
}
