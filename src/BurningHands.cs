using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Channelled spell: mana refills while idle, drains while the right mouse button is held, and
/// units inside the flame trigger take damage twice a second.
/// </summary>
public class BurningHands : SpellScript {
	//Attrubutes
	public int minMana = 30;
	public int maxMana = 100;
	public int manaCostPerSecond = 30;
	public int manaGainPerSecond = 3;
	public Color magicBarColor = StaticMethods.GetColor (0, 95, 249);
	public int damagePerSecond = 100;
	private float mana;
	private PlayerScript player;
	private GameObject particles;
	private GameObject flames;
	/// <summary>
	/// Stays true from the start of a cast until one second after it ends, which blocks both mana
	/// regeneration and a new cast.
	/// </summary>
	private bool castNotAllowed;
	private List<Unit> unitsInFlames = new List<Unit>();
	private float maxMagicBarWidth;
	private string spriteName = "firehand";
	private AudioClip flameSound;
	private AudioSource soundEffectSource;
	
	
	void Start () {
		//Sets references
		player = FindObjectOfType<PlayerScript>();
		
		//Sets UI elements
		player.hudObjects.magicSprite.spriteName = spriteName;
		maxMagicBarWidth = player.hudObjects.magicBarMaxWidth;
		player.hudObjects.magicBarSprite.color = magicBarColor;
		
		//Loads particles
		if (Resources.Load("SpellParticles/BurningHandsPart") == null){Debug.LogError("Burning Hand Particles Do Not Exist");}
		else{particles = (GameObject)Resources.Load("SpellParticles/BurningHandsPart");}
		
		//Loads sound
		if (Resources.Load("SpellSounds/flames") == null){Debug.LogError("Burning Hand Sound Does Not Exist");}
		else{flameSound = (AudioClip)Resources.Load("SpellSounds/flames");}
		soundEffectSource = Camera.main.GetComponent<AudioSource>();
	}
	
	void Update () {
		//Stops script if dead
		if (player.dead){return;}
		
		//Regenerates mana and clamps it to be either more than 0 or less than maximum mana
		if (!castNotAllowed && mana < maxMana){
			mana += Time.deltaTime * manaGainPerSecond;
			mana = Mathf.Clamp(mana, 0, maxMana);
		}
		//Starts casting if player is able to do so
		if (!player.IsAttacking() && !player.casting && Input.GetMouseButton(1) && !castNotAllowed && mana >= minMana){
			StartCoroutine(BurningHandsCoroutine());
		}
		UpdateMagicBar();
	}
	private IEnumerator BurningHandsCoroutine(){
		player.CastSpellProcs();//Add spell procs if needed
		//Sets flags
		castNotAllowed = true;
		player.inputAllowed = false;
		player.casting = true;
		player.model.GetComponent<Animator>().SetBool("Casting", true);
		
		//Instantiate the particle
		flames = GameObject.Instantiate(particles) as GameObject;
		// The flames are parented to the hand bone so they follow the hand as the player turns
		// toward the mouse.
		flames.transform.parent = player.playerBones.rightHand.transform;
		flames.transform.localPosition = Vector3.zero;
		flames.transform.rotation = player.playerBones.rightHand.transform.rotation;
		BoxCollider boxCollider = flames.AddComponent<BoxCollider>();
		boxCollider.isTrigger = true;
		// A 1x2x1 trigger centred one unit down along the hand's local axis reaches from the hand
		// out into the flame.
		boxCollider.size = new Vector3(1, 2, 1);
		boxCollider.center = new Vector3(0, -1, 0);
		flames.AddComponent<BurningHandsColliderScript>();
		
		//Plays Sound
		soundEffectSource.PlayOneShot(flameSound);
		float soundEffectTimer = 0f;
		// Starting at 0.5 makes the first damage tick happen on the very first frame of the cast.
		float timer = 0.5f;//Timer to count how often we should do damage
		
		//Waits for the player to stop holding down the mouse button
		//and lowers available mana
		while (Input.GetMouseButton (1) && mana > 0 && !player.hit){
			soundEffectTimer += Time.deltaTime;
			timer += Time.deltaTime;
			mana -= Time.deltaTime * manaCostPerSecond;
			
			// The clip is replayed every half of its length so copies overlap and the sound has no
			// gaps.
			if (soundEffectTimer >= flameSound.length/2){
				soundEffectSource.PlayOneShot(flameSound);
				soundEffectTimer = 0f;
			}
			LookAtMousePoint();
			//Cleans the veriable of null references since enemies can die
			if (timer >= 0.5f){
				timer = 0f;//Reset the timer
				
				// Loops backwards so removing a dead unit does not skip the next entry.
				for (int i = unitsInFlames.Count -1; i >= 0; i--){
					//If one of the units in the list is dead we remove it from the list and go to the next one
					if (unitsInFlames[i].dead){unitsInFlames.Remove(unitsInFlames[i]); continue;}
					//We do damage and get them hit so they pinball
					unitsInFlames[i].TakeDamage(Mathf.RoundToInt((damagePerSecond/2f)*player.skillStats.bonusMagicPercent));
					unitsInFlames[i].GetHit(player);
				}
			}
			
			yield return new WaitForEndOfFrame ();
		}
		//Disables the particle when the player stops using it
		foreach (ParticleSystem p in flames.GetComponentsInChildren<ParticleSystem>()){
			// Emission is stopped instead of destroying the object so live particles can fade out
			// during the one-second wait below.
			p.enableEmission = false;
		}
		foreach (Light l in flames.GetComponentsInChildren<Light>()){
			l.enabled = false;
		}
		//Sets flags
		player.inputAllowed = true;
		player.casting = false;
		player.model.GetComponent<Animator>().SetBool("Casting", false);

		//After a bit we destory the particle
		yield return new WaitForSeconds (1);
		// DestroyImmediate also removes the trigger, so no more enter or exit events reach the
		// list, and units still inside are cleared from it.
		DestroyImmediate (flames);
		unitsInFlames.Clear();
		
		//resets the casting flag
		castNotAllowed = false;
	}
	
	//Looks at mouse point
	public void LookAtMousePoint(){
		// The shown code looks up the MouseDetector every frame that the flames are held.
		Vector3 point = FindObjectOfType<MouseDetector>().MousePosition();//Gets the mouse position

		//Looks at the mouse point
		player.transform.LookAt(new Vector3(point.x, transform.position.y, point.z));
		
	}
	
	#region FireCollider
	//Class to collider enemies with fire particle
	public class BurningHandsColliderScript : MonoBehaviour{
		private PlayerScript player;
		private void Start(){//Set reference
			player = FindObjectOfType<PlayerScript>();
		}
		void OnTriggerEnter(Collider collider){
			// Skips the player's own collider, since the trigger sits on the player's hand.
			if (player.gameObject == collider.gameObject){return;}//We halt if the collider is the player
			Unit u = collider.gameObject.GetComponent<Unit>();
			if (u == null){return;}//Halts if this is not a unit script.
			if (u.dead){return;}//We halt if the collider is dead
			
			//We tell the fire particle script we are inside it
			 GetComponentInParent<BurningHands>().EnteredFlameCollider(collider.gameObject.GetComponent<Unit>());
		}
		void OnTriggerExit(Collider collider){
			if (player.gameObject == collider.gameObject){return;}//If the player hhis the trigger we stop the script
			if (collider.gameObject.GetComponent<Unit>() == null) {return;} //Stops the script if it has no Unit componet
			//We tell the fire particle script the collider is no longer inside it
			 GetComponentInParent<BurningHands>().LeaveFlameCollider(collider.gameObject.GetComponent<Unit>());
		}
	}
	//Addes an unit to a list that is being damaged by the burning hands skill.
	public void EnteredFlameCollider(Unit u){
		// The same unit can be added more than once if it enters again, and would then take damage
		// once per entry each tick.
		unitsInFlames.Add(u);
	}
	//Removes an unit from the list of everything that can receive damaga from the burning hands skill
	public void LeaveFlameCollider(Unit u){
		// Remove takes out only one entry per call.
		unitsInFlames.Remove(u);
	}
	#endregion
	#region OtherMethods
	//Updates the graphic
	public void UpdateMagicBar(){
		//Sets color
		if (player.hudObjects.magicBarSprite.color != magicBarColor){
			player.hudObjects.magicBarSprite.color = magicBarColor;
		}
		 // The bar width scales with mana; with width 200, mana 45 and max 100 it is 90 pixels.
		 player.hudObjects.magicBarSprite.width = Mathf.RoundToInt(mana * maxMagicBarWidth/maxMana);
	}

	#endregion
	
	//Destroys particle when object is destroyed
	public void OnDestroy(){
		if (flames != null){
			DestroyImmediate(flames);
		}
	}
}
