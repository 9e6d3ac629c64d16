/*
 * Makes an armor pickup that the player takes with E while inside its trigger, once a one-second
 * buffer has passed and if the player has enough keys. Start finds the player and the display
 * name, and attaches a key-cost label when keyCost is positive. Update checks the gates, charges
 * the keys, removes the label and passes the object to PlayerScript.PickUpArmor. The trigger
 * callbacks turn pickUpAllowed and the "press E" HUD hint on and off.
 */
using UnityEngine;
[RequireComponent(typeof(BoxCollider))]
public class ArmorScript : MonoBehaviour {
	
	public string spriteName = "Default";
	/// <summary>
	/// Counts down in Update from one second, and pickup is refused until it reaches zero.
	/// </summary>
	private float pickUpTimerBuffer = 1f;
	public int keyCost = 0;
	public GameObject headArmor;
	public GameObject chestArmor;
	public GameObject rightHandArmor;
	public GameObject leftHandArmor;
	public GameObject rightFootArmor;
	public GameObject leftFootArmor;
	[TextArea]
	public string toolTip;
	
	private bool pickUpAllowed = false;
	
	[HideInInspector]
	public PlayerScript player;
	private GameObject keysLabel;
	private KeyCode armorPickUpKey = KeyCode.E;

    // Use this for initialization
    public virtual void Start()
    {
        this.player = GameObject.FindObjectOfType<PlayerScript>();

        // If spriteName is still the placeholder, it falls back to the GameObject's name.
        if (this.spriteName == "Default")
        {
            this.spriteName = this.name;
        }

        if (this.keyCost > 0)
        {
            this.keysLabel = (GameObject)Instantiate(Resources.Load("KeyAmount"));
            this.keysLabel.transform.parent = this.transform;
            this.keysLabel.transform.localPosition = Vector3.back * 1f;
            this.keysLabel.GetComponent<KeyLabel>().ChangeLable(keyCost.ToString());
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (this.pickUpTimerBuffer > 0f)
        {
            this.pickUpTimerBuffer -= Time.deltaTime;
        }
        if (this.player.inputAllowed)
        {
            if (Input.GetKeyDown(this.armorPickUpKey))
            {
                if (this.pickUpAllowed)
                {
                    if (this.pickUpTimerBuffer <= 0)
                    {
                        if (this.player.keys >= this.keyCost)
                        {
                            this.player.AddKeys(-this.keyCost);
                            // The cost is zeroed after payment, so the check below compares
                            // against zero and hides the hint for any non-negative key count.
                            this.keyCost = 0;
                            if (this.keysLabel != null)
                            {
                                DestroyImmediate(this.keysLabel);
                            }
                            this.player.PickUpArmor(gameObject);

                            if (this.player.keys >= this.keyCost)
                            {
                                this.player.hudObjects.pressE.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
    }

	private void OnTriggerEnter(Collider collider) {
		if(player.gameObject == collider.gameObject) {
			this.pickUpAllowed = true;
            // The hint appears only when the player can afford the armor, and exit hides it under
            // the same test.
            if (player.keys >= keyCost)
            {
                player.hudObjects.pressE.SetActive(true);
            }
		}
	}

	private void OnTriggerExit(Collider collider) {
		if(player.gameObject == collider.gameObject) {
			this.pickUpAllowed = false;
            if (player.keys >= keyCost)
            {
                player.hudObjects.pressE.SetActive(false);
            }
		}
	}
}
