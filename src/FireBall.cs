using UnityEngine;
using System.Collections;
//fireball spell
public class FireBall : SpellScript {
	//Attributes
	public float castResetTime = 5f;
	public Color magicBarColor = StaticMethods.GetColor (0, 95, 249);
	private float resetTimer;//The timer that resets
	private PlayerScript player;
	private bool castNotAllowed;//Flag to make sure we cannot cast more than 1 at a time.
	private float maxMagicBarWidth;
	private GameObject fireball;
	private GameObject fireballParticles;
	private string spriteName = "fireBall";
	
	public void Start(){
		player = FindObjectOfType<PlayerScript>();
		//Sets UI elements
		player.hudObjects.magicSprite.spriteName = spriteName;
		maxMagicBarWidth = player.hudObjects.magicBarMaxWidth;
		player.hudObjects.magicBarSprite.color = magicBarColor;
		//Loads particles
		if (Resources.Load("SpellParticles/FireBall") == null){Debug.LogError("FireBall Do Not Exist");}
		else{fireball = (GameObject)Resources.Load("SpellParticles/FireBall");}
		if (Resources.Load("SpellParticles/FireBallParticles") == null){Debug.LogError("FireBallParticles Particles Do Not Exist");}
		else{fireballParticles = (GameObject)Resources.Load("SpellParticles/FireBallParticles");}
	}
	
	private void Update () {
		if (player.dead){return;}//Don't update if dead
		//Timer that resets casting
		if (!castNotAllowed && resetTimer < castResetTime){
			resetTimer += Time.deltaTime;//Starts reseting
			resetTimer = Mathf.Clamp(resetTimer, 0, castResetTime);
		}
		
		//Starts casting if player is able to do so
		if (!player.IsAttacking() && !player.casting && Input.GetMouseButton(1) && !castNotAllowed && resetTimer >= castResetTime && player.inputAllowed){
			StartCoroutine(CastFireBall());
		}
		UpdateMagicBar();//Updates the graphic of the spell
	}
	
	private IEnumerator CastFireBall(){
		player.CastSpellProcs();//Add spell procs if needed
		
		castNotAllowed = true;//Sets the flag that castings are not allowed
		
		//Sets flags
		player.casting = true;
		player.model.GetComponent<Animator>().SetBool("Casting", true);
		//Spawns the spell
		Instantiate (fireball, player.transform.position + Vector3.up * 0.5f, player.transform.rotation);
		//Spawns particle around the fireball to give an effect
		Instantiate (fireballParticles, player.playerBones.rightHand.transform.position, player.transform.rotation);
		
		resetTimer = 0f;//Reset the resetTimer
		float timer = 1;//Sets a timer that counts to 0
		
		//Waits for the animation
		while (timer >= 0){
			timer -= Time.deltaTime;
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
}
