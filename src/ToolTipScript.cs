using UnityEngine;

//This class is attached to the tooltip box that is used for dsiplaying advice or spell diesctiption
public class ToolTipScript : MonoBehaviour {
	public UILabel label;
	// Use this for initialization
	void Start () {
	}
	// Update is called once per frame
	void Update () {
	}

	//A method that changes the lables text
	public void ChangeText(string s){
		// Replaces the whole text; the label is expected to be set in the inspector.
		label.text = s;
	}

}
