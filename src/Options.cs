using UnityEngine;

//This game doesn;t have any options right now, since we dont have any menus right now for them
public class Options : MonoBehaviour {
	//Attributes
	public GameObject arrow;
	
	/// <summary>
	/// Click is handled but does nothing; only the hover arrow reacts.
	/// </summary>
	public void ButtonClicked(){
	}
	
	public void OnHover(bool isOver){
		if (isOver){
			arrow.SetActive(true);
		}else{
			arrow.SetActive(false);
		}
	}
}
