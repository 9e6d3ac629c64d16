/*
 * Lets the player open a dialog message with E while standing in this object's trigger, and close
 * it with E again. Trigger enter and exit track whether the player is inside and toggle the HUD's
 * press-E prompt. Opening pauses the game through Time.timeScale, and closing restores it.
 */
using UnityEngine;

public class MessageBox : MonoBehaviour {

    public GameObject exclamation;

	// Use this for initialization
	void Start ()
    {
        player = FindObjectOfType<PlayerScript>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            // Update still runs while timeScale is 0, so E closes an open message wherever the
            // player is, while opening needs the player inside the trigger.
            if (messageUp)
            {
                CloseMessage();
            }
            else if (playerInCollider)
            {
                DiplayMessage();
            }
        }
	}

    void DiplayMessage()
    {
        // The exclamation marker is removed the first time the message is read.
        if (exclamation != null)
        {
            Destroy(exclamation);
        }

        msgGameObject = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, (GameObject)Resources.Load("Message"));
        msgGameObject.GetComponentInChildren<UILabel>().text = text;
        // Projects a point 3 units forward of this object to the screen, then shifts it so the
        // screen centre is the origin for the message's local position.
        Vector3 pos = Camera.main.WorldToScreenPoint(transform.position + Vector3.forward * 3);
        pos = new Vector3(pos.x - Screen.width / 2, pos.y - Screen.height / 2, 0);
        msgGameObject.transform.localPosition = pos;
        messageUp = true;

        Time.timeScale = 0f;
    }

    void CloseMessage()
    {

        Destroy(msgGameObject);
        messageUp = false;
        Time.timeScale = 1.0f;
    }

    private bool playerInCollider;
    private bool messageUp;
    [TextArea]
    public string text;
    private GameObject msgGameObject;
    private PlayerScript player;

    void OnTriggerEnter(Collider collider)
    {
        // The flags make repeated enter or exit events from the same state do nothing.
        if (playerInCollider) return;

        if (collider.GetComponent<PlayerScript>() != null)
        {
            playerInCollider = true;
            player.hudObjects.pressE.SetActive(true);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (!playerInCollider) return;

        if (collider.GetComponent<PlayerScript>() != null)
        {
            playerInCollider = false;
            player.hudObjects.pressE.SetActive(false);
        }
    }
}
