/*
 * Runs a key-locked chest that can be opened once. When the player is in its trigger, the
 * one-second start buffer has run out, E is pressed and the player has enough keys, it pays the
 * cost and opens. Opening plays a sound, fires the Animator's Open trigger, ends the
 * PointToLocation pointer and spawns XP and health particle effects aimed at the player, each
 * destroyed after five seconds. After that, Update returns at once, so the chest cannot be opened
 * or charged again.
 */
using UnityEngine;

public class BubbleChest : MonoBehaviour
{

    public int XP = 10;
    public int health = 10;
    public int keyCost = 1;
    private KeyCode chestOpenKey = KeyCode.E;
    private float pickUpTimerBuffer = 1f;
    public AudioClip sound;
    private GameObject keysLabel;
    private bool pickUpAllowed;
    private bool opened;
    private PlayerScript player;

    // Use this for initialization
    void Start()
    {
        this.player = GameObject.FindObjectOfType<PlayerScript>();
        // The cost label is attached only for a positive cost, one unit back in local space, and
        // is destroyed when the chest opens.
        if (keyCost > 0)
        {
            keysLabel = (GameObject)Instantiate(Resources.Load("KeyAmount"));
            keysLabel.transform.parent = this.transform;
            keysLabel.transform.localPosition = Vector3.back * 1f;
            keysLabel.GetComponent<KeyLabel>().ChangeLable(keyCost.ToString());
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (this.opened)
        {
            return;
        }
        if (pickUpTimerBuffer > 0)
        {
            pickUpTimerBuffer -= Time.deltaTime;
        }
        if (this.pickUpAllowed)
        {
            if (Input.GetKeyDown(chestOpenKey) && this.pickUpAllowed)
            {
                if (pickUpTimerBuffer <= 0)
                {
                    if (this.player.keys >= this.keyCost)
                    {
                        if (keysLabel != null)
                        {
                            Destroy(keysLabel.gameObject);
                        }
                        this.player.AddKeys(-this.keyCost);
                        this.keyCost = 0;
                        this.OpenChest();
                    }
                }
            }
        }
    }

    void OpenChest()
    {
        this.opened = true;
        this.player.soundEffectSource.PlayOneShot(this.sound);
        GetComponent<Animator>().SetTrigger("Open");
        // The chest's pointer is ended once it is opened.
        gameObject.GetComponent<PointToLocation>().EndScene();

        // The particle effects start two units above the chest and receive the player as their
        // target, with amounts taken from the XP and health fields.
        GameObject particles = (GameObject)Instantiate(Resources.Load("XPParticles"), this.transform.position + Vector3.up * 2, Quaternion.Euler(new Vector3(-90, 0, 0)));

        particles.GetComponent<XPParticles>().target = this.player.gameObject;
        particles.GetComponent<XPParticles>().totalXP = this.XP;
        Destroy(particles, 5);
        GameObject health = (GameObject)Instantiate(Resources.Load("HealthParticles"), this.transform.position + Vector3.up * 2, Quaternion.Euler(new Vector3(-90, 0, 0)));
        health.GetComponent<HealthParticles>().target = this.player.gameObject;
        health.GetComponent<HealthParticles>().totalHealth = this.health;
        Destroy(health, 5);
    }

    /// <summary>
    /// Only the player's own collider changes pickUpAllowed, and other objects entering the trigger
    /// are ignored.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (this.player.gameObject == collider.gameObject)
        {
            pickUpAllowed = true;
        }
    }
    void OnTriggerExit(Collider collider)
    {
        if (this.player.gameObject == collider.gameObject)
        {
            pickUpAllowed = false;
        }
    }
}
