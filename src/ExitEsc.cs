using UnityEngine;

/// <summary>
/// Quits the application when Escape is pressed; in the editor Application.Quit does nothing.
/// </summary>
public class ExitEsc : MonoBehaviour {

	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
	}
}
