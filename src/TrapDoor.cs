using UnityEngine;
using System.Collections;
//This script is attached to the floors, so the game will end once
//the player enters it.
public class TrapDoor : MonoBehaviour {
	//Attributes
	public GameObject hinge;
	public GameObject pointer;
	private bool open;
	private bool enterDoorAllowed;//Flag so we won0t immediatly pass through the trapdoor
	
	public int distanceToOpen = 3;
	public int distanceFromEnemies = 7;
	private PlayerScript player;
	
	void Start () {
		player = FindObjectOfType<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update () {
		// Once open, the door never closes again; only entering is checked.
		if (open){
			// GetKey is held, not pressed; the flag is cleared so StartNextLevel starts only once
			// while the key is down.
			if (enterDoorAllowed && Input.GetKey(KeyCode.E)){
				enterDoorAllowed = false;
				//We check if there is a tutorial playing
				if (FindObjectOfType<TutorialScript>() != null){
					//Tell the tutorial we are entering the next room
					FindObjectOfType<TutorialScript>().NextLevel();
				}
				StartCoroutine(StartNextLevel());
			}
		}else{
		
			//Dont open it if the trapdoor isn't visible
			if (!GetComponentInChildren<Renderer>().isVisible){return;}
			
			//If enimies are close we don't open the trapdoor
			Unit[] units = FindObjectsOfType<Unit>();
			foreach(Unit u in units){
				// Only spotted, living non-player units near the door stop it from opening.
				if (!u.spotted){continue;}
				if (u.dead){continue;}
				if (u.GetType() == typeof(PlayerScript)){continue;}
				if (Vector3.Distance(transform.position, u.transform.position) < distanceFromEnemies){return;}
			}
			//If the player is too far away we don't open up
			if (Vector3.Distance(FindObjectOfType<PlayerScript>().transform.position, transform.position) > distanceToOpen){return;}
			//Opens door
			StartCoroutine(OpenCoroutine());
		}
		return;
	}
	//Rotates the hinge so the trapdoor appears to be open
	private IEnumerator OpenCoroutine(){
		open = true;
		float rotationAngle = 0f;
		// Turns at 100 degrees a second, so it takes about 0.9 seconds and can go slightly past
		// -90.
		while (rotationAngle > -90){
			// The angle is set as an absolute Euler value, not added to the hinge's starting
			// rotation.
			rotationAngle += Time.deltaTime * 100 * -1;
			hinge.transform.eulerAngles = new Vector3(rotationAngle, 0, 0);
			yield return new WaitForEndOfFrame();
		}
	}
	
	//Chages room
	private IEnumerator StartNextLevel(){
		//We proc the armor script of unique level bounses
		if (player.gameObject.GetComponent<DemonArmor>() != null){
			player.GetComponent<DemonArmor>().StartNewLevel();
		}
		//Make the player fall down, play and animation and disable inputs
		player.inputAllowed = false;
		// Drops the player two units so they appear to fall through the opening.
		player.transform.Translate(Vector3.down * 2);
		player.model.GetComponent<Animator>().SetBool("Falling", true);
		player.inputAllowed = false;
		//Stops the danger arrows from poinitng at the trapdoors
		player.StopCoroutine("DangerMeterCoroutine");
		//Deactivates the pcoint to locations
		PointToLocation[] points = FindObjectsOfType<PointToLocation>();
		foreach (PointToLocation point in points){
			point.EndScene();
		}
		//Loads next level
		if (FindObjectOfType<LevelManager>() != null){
			FindObjectOfType<LevelManager>().NextLevel();
			// The one-second wait gives the fall animation time before the scene changes.
			yield return new WaitForSeconds(1);
			// After stage scene 5 the sequence wraps back to scene 2.
			if (FindObjectOfType<LevelManager>().stageSceneNumber == 5){
				FindObjectOfType<LevelManager>().stageSceneNumber = 2;
			}
			// Nothing loads when there is no LevelManager.
			Application.LoadLevel(FindObjectOfType<LevelManager>().stageSceneNumber);
		}
	}
	#region Check Player Collison
	//Checks if the player collides with the item and sets a pick up flag that allows
	//the player to pick it up
	void OnTriggerEnter(Collider collider){
		// Only the player's collider sets the entry flag.
		if (player.gameObject == collider.gameObject){
			enterDoorAllowed = true;
		}
	}
	void OnTriggerExit(Collider collider){
		if (player.gameObject == collider.gameObject){
			enterDoorAllowed = false;
		}
	}
	#endregion 
}
