/*
 * Sets up the tutorial scene: ensures a player exists and points the camera at it. After 1 second
 * it stops and recentres the player, 3 seconds later enables the splash tweens, and 2 seconds
 * after that allows input. NextLevel removes the player and loads the next scene index after one
 * second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class TutorialScript : MonoBehaviour
{
    public LayerMask environmentLayer;
    public TweenAlpha splashBG;
    public TweenAlpha splash;

    void Awake()
    {
        Application.runInBackground = true; //do not pause game when out of focus
        if (FindObjectOfType<PlayerScript>() == null)
        {
            //spawn player
            Instantiate(Resources.Load("TutorialPlayer"), Vector3.down * 5, Quaternion.Euler(0, 0, 0));
        }
        // Runs in Awake, after any needed spawn, so the camera has its target before Start begins.
        FindObjectOfType<CameraFollow>().target = FindObjectOfType<PlayerScript>().gameObject;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);
        //stop player from moving
        Rigidbody r = FindObjectOfType<PlayerScript>().GetComponent<Rigidbody>();
        r.velocity = Vector3.zero;
        r.angularVelocity = r.velocity;
        FindObjectOfType<PlayerScript>().transform.position = Vector3.zero;
        FindObjectOfType<PlayerScript>().NewLevelUpdate();
        yield return new WaitForSeconds(3f);
        splashBG.enabled = true;
        splash.enabled = true;
        yield return new WaitForSeconds(2f);
        FindObjectOfType<PlayerScript>().inputAllowed = true;
    }

    public void NextLevel()
    {
        StartCoroutine(NextLevelCoroutine());
    }

    IEnumerator NextLevelCoroutine()
    {
        yield return new WaitForSeconds(1);
        // Destroyed immediately instead of at frame end, so the player is gone before the next
        // scene is loaded.
        DestroyImmediate(FindObjectOfType<PlayerScript>().gameObject);
        Application.LoadLevel(Application.loadedLevel + 1);
    }
}
