using UnityEngine;
using System.Collections;

/// <summary>
/// Rage fills from hits through BuildRage, not over time; once cast it drains to zero and raises
/// damage meanwhile.
/// </summary>
public class Rage : SpellScript {
	//Attributes
	public int minRageCost = 30;
	public int maxRage = 100;
	public int rageCostPerSecond = 10;
	public int rageGainedPerHit = 10;
	[HideInInspector]
	public bool raging;
	
	public float bonusDamagePercent = 0.5f;
	public float sizeScaler = 2f;
	
	private float rage;
	private PlayerScript player;
	private bool castNotAllowed;
	private float maxMagicBarWidth;
	public Color magicBarColor = StaticMethods.GetColor (201, 71, 0);
	private string spriteName = "Rageye";
	private GameObject particles;
	
	// Use this for initialization
	void Start () {
		player = FindObjectOfType<PlayerScript>();
		
		//Sets UI elements
		player.hudObjects.magicSprite.spriteName = spriteName;
		maxMagicBarWidth = player.hudObjects.magicBarMaxWidth;
		player.hudObjects.magicBarSprite.color = magicBarColor;
		
		if (Resources.Load("SpellParticles/RageParticles") == null){Debug.LogError("Rage Particles Do Not Exist");}
		else{particles = (GameObject)Resources.Load("SpellParticles/RageParticles");}
	}
	
	// Update is called once per frame
	void Update () {
		if(player.dead){return;}//Stops if dead
		//starts casting
		if (!player.IsAttacking() && !player.casting && Input.GetMouseButton(1) && !castNotAllowed && rage >= minRageCost){
			// Started on the player, so the coroutine is tied to the player's lifetime rather than
			// this component's.
			player.StartCoroutine(RageCoroutine());
		}
		
		UpdateMagicBar();//Updates the graohic of the spell

	}
	
	private IEnumerator RageCoroutine(){
		player.CastSpellProcs();//Activate spell procs if any
		
		GameObject g = Instantiate (particles) as GameObject;
		g.transform.position = transform.position + Vector3.up * 0.5f;
		Destroy (g, 2);
		
		// The bonus is figured once at cast time; with damage 20, bonus 10 and 0.5, it adds 15.
		int bonusDamage = Mathf.RoundToInt((player.damage + player.bonusDamage) * bonusDamagePercent);
		player.bonusDamage += bonusDamage;//Increase damage
		raging = true;
		castNotAllowed = true;
		//Sets flags
		player.model.GetComponent<Animator>().SetBool("Casting", true);
	
		// The matching divide after the loop returns the model to its earlier size only if
		// sizeScaler is unchanged.
		player.model.transform.localScale = player.model.transform.localScale * sizeScaler;
		
		bool doneCastingAnimation = false;
		float timer = 0f;
		//Gets powered while player has rage
		while (rage > 0){
			
			// The casting animation is held for 0.2 seconds and then released while rage keeps
			// draining.
			if (timer < 0.2f){
				timer += Time.deltaTime;
			}
			if (timer >= 0.2f && !doneCastingAnimation){
				player.model.GetComponent<Animator>().SetBool("Casting", false);
				doneCastingAnimation = true;
			}
			
			rage -= Time.deltaTime * rageCostPerSecond;
			yield return new WaitForEndOfFrame();
		}
		player.model.transform.localScale = player.model.transform.localScale / sizeScaler;
		player.inputAllowed = true;
		raging = false;
		// Removes the exact amount added, even if player.bonusDamage changed during the rage.
		player.bonusDamage -= bonusDamage;//Remove damage bonus
		yield return new WaitForSeconds (1);
		castNotAllowed = false;
	}
	//adds rage points for rage
	public void BuildRage(){
		// No rage is gained while raging, so the drain always ends.
		if (raging){return;}
		rage += rageGainedPerHit;
		// With 10 per hit and max 100, ten hits fill the bar.
		rage = Mathf.Clamp(rage, 0, maxRage);
	}

	//Updates the graphic
	public void UpdateMagicBar(){
		//Sets color
		if (player.hudObjects.magicBarSprite.color != magicBarColor){
			player.hudObjects.magicBarSprite.color = magicBarColor;
		}
		//Sets width in a proportion to the max magix and the current magic
		player.hudObjects.magicBarSprite.width = Mathf.RoundToInt(rage * maxMagicBarWidth/maxRage);
	}
}
