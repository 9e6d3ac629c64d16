using UnityEngine;
//Title button ti quit the game
public class Exit : MonoBehaviour {
	//Attributes
	public GameObject arrow;
	
	//Quits game
	public void ButtonClicked(){
		// Does nothing in the editor; only quits a built player.
		Application.Quit();
	}
	//Show arrow on hover
	public void OnHover(bool isOver){
		if (isOver){
			// The arrow is shown only while the pointer is over the button.
			arrow.SetActive(true);
		}else{
			arrow.SetActive(false);
		}
	}
}
