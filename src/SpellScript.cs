using UnityEngine;

/// <summary>
/// Common base type for the spell components; holds no logic itself.
/// </summary>
public class SpellScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
