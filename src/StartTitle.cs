using UnityEngine;
using System.Collections;

//This calss waits for the mouse to hover over the title heading of the startmenu
public class StartTitle : MonoBehaviour {
	//Attributes
	public GameObject arrow;//The arrow that appears next to the button
	public GameObject splash;//Is what makes the screen go dark before loading
	//Loads next level
	public void ButtonClicked(){
		// The fade is started here and SplashCoroutine waits for it before loading.
		splash.GetComponent<TweenAlpha>().enabled = true;//We play our tween script
		StartCoroutine(SplashCoroutine());
	}
	private IEnumerator SplashCoroutine(){
		// The two seconds are expected to match the length of the splash tween.
		yield return new WaitForSeconds(2);//we wait for the tween
		// Loads the scene at build index 1.
		Application.LoadLevel(1);//Then we load load the next scene
	}
	//Declares Arrow
	public void OnHover(bool isOver){
		if (isOver){
			arrow.SetActive(true);
		}else{
			arrow.SetActive(false);
		}
	}
}
