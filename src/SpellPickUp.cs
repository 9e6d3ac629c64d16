using UnityEngine;

//This script is attatched to game objects that can be picked up by the player and attach a spell

public class SpellPickUp : MonoBehaviour {
	//Attributes
	public int keyCost;
	/// <summary>
	/// This object is the one moved up and down; it is not the same as the pickup itself.
	/// </summary>
	public GameObject spellGameObject;
	public PlayerScript.Spells spellType;
	[TextArea]
	public string toolTip;//This is the text we will print on gui box when the player is looking at it
	
	/// <summary>
	/// Blocks pick-up during the first second after spawning.
	/// </summary>
	private float pickUpTimerBuffer = 1f;
	private KeyCode armorPickUpKey = KeyCode.E;
	private bool pickUpAllowed;
	[HideInInspector]
	public PlayerScript player;
	private bool goingUp;//Used to move the armor in a wave pattern
	private GameObject keysLabel;
	
	void Start () {
		player = FindObjectOfType<PlayerScript>();
		// A free item shows no cost label.
		if (keyCost > 0){
			keysLabel = Instantiate (Resources.Load ("KeyAmount")) as GameObject;
			keysLabel.transform.parent = transform;
			keysLabel.transform.localPosition = Vector3.back * 1f;
			keysLabel.GetComponent<KeyLabel>().ChangeLable(keyCost.ToString());
		}
	}
	
	void Update () {
		//Moves the armor peice up and down
		if (goingUp){
			// Bobs between heights 0.2 and 0.5 in world space at half a unit per second.
			if (spellGameObject.transform.position.y < 0.5){
				spellGameObject.transform.Translate(Vector3.up * Time.deltaTime * 0.5f);
			}else{
				goingUp = false;
			}
		}else{
			if (spellGameObject.transform.position.y > 0.2){
				spellGameObject.transform.Translate(Vector3.up * Time.deltaTime * -0.5f);
			}else{
				goingUp = true;
			}
		}
		
		//we lower the timer that disables the item 
		//when we instansiate it so the player don't
		//ppick it up just as it drops
		if (pickUpTimerBuffer > 0){
			pickUpTimerBuffer -= Time.deltaTime;
		}
		
		//If we havee picked it up we add it to our standrad attack, have some buffer
		//that disables it so the player doesn't th ething just as it pops up
		if (player.inputAllowed && Input.GetKeyDown(armorPickUpKey) && pickUpAllowed && pickUpTimerBuffer <= 0 && player.keys >= keyCost){
			// Keys are taken before keyCost is zeroed, so the price is charged only once.
			player.AddKeys(-keyCost);
			keyCost = 0;
			if (keysLabel != null){
				DestroyImmediate(keysLabel);
			}
			player.PickUpSpell(gameObject);
			// keyCost is 0 by now, so this check always passes and hides the prompt.
			if (player.keys >= keyCost){
				player.hudObjects.pressE.SetActive(false);
			}
		}
	}
	#region Picking up
	//Checks if the player collides with the item and sets a pick up flag that allows
	//the player to pick it up
	void OnTriggerEnter(Collider collider){
		if (player.gameObject == collider.gameObject){
			pickUpAllowed = true;
			// The prompt is shown only when the player can pay.
			if (player.keys >= keyCost){
				player.hudObjects.pressE.SetActive(true);
			}
		}
	}
	void OnTriggerExit(Collider collider){
		if (player.gameObject == collider.gameObject){
			pickUpAllowed = false;
			if (player.keys >= keyCost){
				player.hudObjects.pressE.SetActive(false);
			}
		}
	}
	#endregion

}
