using UnityEngine;

//This script is used to make stuff in the room fade if they are too close to the player

public class SpaceWalls : MonoBehaviour {
	//Attributes
	public int maxDistance;
	/// <summary>
	/// Renderer.material gives this object its own material instance, so fading one wall does not
	/// fade others that share it.
	/// </summary>
	private Material mat;
	private Renderer _renderer;
	private PlayerScript player;
	
	void Start () {
		//Sets references
		_renderer = GetComponentInChildren<Renderer>();
		mat = _renderer.material;
		player = FindObjectOfType<PlayerScript>();
	
		//Makes the object invisible
		mat.color = new Color (mat.color.r, mat.color.g, mat.color.b, 0f);
	}
	
	void Update () {
		//Halts script if the object is not visible
		if (!_renderer.isVisible){return;}
		
		//halts script if the script is too far away from the player
		float dist = Vector3.Distance (player.transform.position, transform.position);
		// Past maxDistance the alpha is left at its last value, not reset to zero.
		if (dist > maxDistance){return;}
		
		
		//Sets the aplha in feference to the player's distance
		mat.color = new Color (mat.color.r, mat.color.g, mat.color.b, (maxDistance - dist)/maxDistance);
	}
}
