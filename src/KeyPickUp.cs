/*
 * A spinning key that reacts when the player enters its trigger. It adds one key, frees and plays
 * its particle effect, plays a sound and removes itself.
 */
using UnityEngine;

public class KeyPickUp : MonoBehaviour {

    public GameObject keyGameObject;
    public GameObject keyParticles;
    public AudioClip sound;

    private PlayerScript player;

	// Use this for initialization
	void Start ()
    {
        player = FindObjectOfType<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Spins 20 degrees per second about the y axis.
        keyGameObject.transform.eulerAngles += new Vector3(0, 1, 0) * Time.deltaTime * 20;
	}

    void OnTriggerEnter(Collider collider)
    {
        if (player.gameObject == collider.gameObject)
        {

            PickUpKey();
        }
    }

    void PickUpKey ()
    {
        player.AddKeys(1);
        keyParticles.SetActive(true);            
        // Unparenting lets the particles outlive the key object destroyed below; they are removed
        // 5 seconds later.
        keyParticles.transform.parent = null;
        Destroy(keyParticles, 5);
        // Playing through the player's audio source lets the sound finish after this object is
        // gone.
        player.soundEffectSource.PlayOneShot(sound);
        Destroy(gameObject);

    }
}
