/*
 * A spinning weapon on the floor that the player takes by pressing E inside its trigger, after a
 * one-second delay and only with enough keys. A key cost adds a label. Buying the weapon takes the
 * keys, sets the cost to zero and hands the object to PlayerScript.PickUpWeapon.
 */
using UnityEngine;

public class WeaponPickUp : MonoBehaviour
{
	public GameObject weaponGameObject;
	public PlayerScript.Weapons weaponType;
	public int weaponDamage;
	public int keyCost = 0;

	private bool pickUpAllowed;
	private float pickUpTimerBuffer = 1;

	[HideInInspector]
	public PlayerScript player;
	private GameObject keysLabel;

	private KeyCode armorPickUpKey = KeyCode.E;

	[TextArea]
	public string toolTip = string.Empty;

	// Use this for initialization
	void Start ()
	{
		player = FindObjectOfType<PlayerScript>();
		if (keyCost > 0)
		{
			keysLabel = (GameObject)Instantiate(Resources.Load("KeyAmount"));
			keysLabel.transform.parent = transform;
			keysLabel.transform.localPosition = Vector3.back * 1;
			keysLabel.GetComponent<KeyLabel>().ChangeLable(keyCost.ToString());
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Spins the weapon 20 degrees per second around the vertical axis.
		weaponGameObject.transform.eulerAngles += new Vector3(0, 1, 0) * Time.deltaTime * 20;

		if (pickUpTimerBuffer > 0)
		{
			pickUpTimerBuffer -= Time.deltaTime;
		}

		if (player.inputAllowed && Input.GetKeyDown(armorPickUpKey) && pickUpAllowed && pickUpTimerBuffer <= 0 && player.keys >= keyCost)
		{
			player.AddKeys(-keyCost);
			keyCost = 0;
			if (keysLabel != null)
			{
				DestroyImmediate(keysLabel);
			}
			player.PickUpWeapon(gameObject);
			// keyCost is now 0, so this hides the prompt whenever the key count is not negative.
			if (player.keys >= keyCost)
			{
				player.hudObjects.pressE.SetActive(false);
			}
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if (player.gameObject == collider.gameObject)
		{
			pickUpAllowed = true;
			// The E prompt appears only when the player can afford the weapon, and exit hides it
			// under the same test.
			if (player.keys >= keyCost)
			{
				player.hudObjects.pressE.SetActive(true);
			}
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (player.gameObject == collider.gameObject)
		{
			pickUpAllowed = false;
			if (player.keys >= keyCost)
			{
				player.hudObjects.pressE.SetActive(false);
			}
		}
	}
}
