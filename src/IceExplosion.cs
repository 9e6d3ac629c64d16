using UnityEngine;
using System.Collections;

/// <summary>
/// Cooldown spell that spawns a growing trigger sphere which freezes every unit it touches.
/// </summary>
public class IceExplosion : SpellScript {
	//Attirubte
	public float castResetTime = 5f;
	public Color magicBarColor = StaticMethods.GetColor (0, 95, 249);
	public float freezeSeconds = 5f;
	private float resetTimer;//The timer that resets
	private PlayerScript player;
	private bool castNotAllowed;//Flag to make sure we cannot cast more than 1 at a time.
	private float maxMagicBarWidth;
	private GameObject iceFogParticles;
	private string spriteName = "IceWall";

	void Start () {
		player = FindObjectOfType<PlayerScript>();
		
		//Sets UI elements
		player.hudObjects.magicSprite.spriteName = spriteName;
		maxMagicBarWidth = player.hudObjects.magicBarMaxWidth;
		player.hudObjects.magicBarSprite.color = magicBarColor;
		
		//Loads particles
		if (Resources.Load("SpellParticles/IceFogNova") == null){Debug.LogError("Ice Explosion Particles Do Not Exist");}
		else{iceFogParticles = (GameObject)Resources.Load("SpellParticles/IceFogNova");}
	}

	void Update () {
		if (player.dead){return;}//Stops if dead
		
		//Timer that resets casting
		if (!castNotAllowed && resetTimer < castResetTime){
			resetTimer += Time.deltaTime;//Starts reseting
			resetTimer = Mathf.Clamp(resetTimer, 0, castResetTime);
		}
		
		//Starts casting
		if (!player.IsAttacking() && !player.casting && Input.GetMouseButton(1) && !castNotAllowed && resetTimer >= castResetTime){
			StartCoroutine(CastIceWallCoroutine());
		}
	
		UpdateMagicBar();//Updates the graphic of the spell

	}
	
	private IEnumerator CastIceWallCoroutine(){
		player.CastSpellProcs();//Add spell procs if needed
		
		castNotAllowed = true;//Sets the flag that castings are not allowed
		
		//Sets flags
		player.casting = true;
		player.model.GetComponent<Animator>().SetBool("Casting", true);
		GameObject particles = Instantiate (iceFogParticles, player.transform.position, player.transform.rotation) as GameObject;
		SphereCollider sphereCollider = particles.AddComponent<SphereCollider>();
		sphereCollider.isTrigger = true;
		particles.AddComponent<IceExplosionCollider>();
		resetTimer = 0f;//Reset the resetTimer
		// The sphere expands for about one second.
		float timer = 1;//Sets a timer that counts to 0
		float radiusIncrease = 4f;
		
		// Destroyed 0.1 seconds after the expansion loop should end, so the trigger lasts the
		// whole growth.
		Destroy (particles, timer + 0.1f);
		
		//Waits for the animation
		while (timer >= 0){
			timer -= Time.deltaTime;
			// Grows by 4 units a second, so after about one second the radius is about 4 plus its
			// starting size.
			sphereCollider.radius += radiusIncrease * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		//Sets flags
		player.casting = false;
		player.model.GetComponent<Animator>().SetBool("Casting", false);
		
		yield return new WaitForSeconds (1);//Just a safety delay
		castNotAllowed = false;//Sets the flag
	}
		
	//Updates the graphic
	public void UpdateMagicBar(){
		//Sets color
		if (player.hudObjects.magicBarSprite.color != magicBarColor){
			player.hudObjects.magicBarSprite.color = magicBarColor;
		}
		//Sets width in a proportion to the max magix and the current magic
		player.hudObjects.magicBarSprite.width = Mathf.RoundToInt(resetTimer * maxMagicBarWidth/castResetTime);
	}
	public class IceExplosionCollider : MonoBehaviour{
		private PlayerScript player;
		private void Start(){//Set reference
			player = FindObjectOfType<PlayerScript>();
		}
		void OnTriggerEnter(Collider collider){
			if (player.gameObject == collider.gameObject){return;}//We halt if the collider is the player
			Unit u = collider.gameObject.GetComponent<Unit>();
			if (u == null){return;}//Halts if this is not a unit script.
			if (u.dead){return;}//We halt if the collider is dead

			// freezeSeconds is read from the IceExplosion on the player's object or one of its
			// parents, not from the spawned particles.
			u.Freeze(player.GetComponentInParent<IceExplosion>().freezeSeconds);
		}
	}
}
